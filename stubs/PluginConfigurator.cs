// Replacement for the config-menu library (PluginConfig.API and its Fields, Decorators and
// Functionals): panels hold their entries, fields keep their values, save them under their guid
// in one file per configurator and read them back when created. Toggle, Edit and Click are the
// menu's actions, which the host calls as a person would in the menu.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PluginConfig.API
{
    public class PluginConfigurator
    {
        /// <summary>Host: the folder of the saved values.</summary>
        public static string configFolder = Path.Combine(AppContext.BaseDirectory, "config");

        /// <summary>Host: every configurator, by guid.</summary>
        public static readonly Dictionary<string, PluginConfigurator> configurators = new Dictionary<string, PluginConfigurator>();

        private readonly string guid;
        private readonly Dictionary<string, string> saved = new Dictionary<string, string>();
        internal readonly Dictionary<string, ConfigField> fields = new Dictionary<string, ConfigField>();

        private PluginConfigurator(string guid)
        {
            this.guid = guid;
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int split = line.IndexOf('=');
                    saved[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
        }

        public ConfigPanel rootPanel { get; private set; }

        private string FilePath => Path.Combine(configFolder, guid + ".cfg");

        public static PluginConfigurator Create(string displayName, string guid)
        {
            PluginConfigurator config = new PluginConfigurator(guid);
            config.rootPanel = new ConfigPanel(config, displayName);
            configurators[guid] = config;
            return config;
        }

        /// <summary>Host: the field or panel with this guid.</summary>
        public ConfigField GetField(string fieldGuid) => fields[fieldGuid];

        internal string Load(string fieldGuid) => saved.TryGetValue(fieldGuid, out string value) ? value : null;

        internal void Save(string fieldGuid, string value)
        {
            saved[fieldGuid] = value;
            Directory.CreateDirectory(configFolder);
            File.WriteAllLines(FilePath, saved.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public abstract class ConfigField
    {
        public readonly string displayName;
        public readonly string guid;
        internal readonly PluginConfigurator rootConfig;
        protected bool saveToConfig = true;

        internal ConfigField(PluginConfigurator rootConfig, string displayName, string guid)
        {
            this.rootConfig = rootConfig;
            this.displayName = displayName;
            this.guid = guid;
            if (guid != null)
            {
                rootConfig.fields[guid] = this;
            }
        }

        protected ConfigField(ConfigPanel parentPanel, string displayName, string guid) : this(parentPanel.rootConfig, displayName, guid)
        {
            parentPanel.entries.Add(this);
        }

        protected string SavedValue() => saveToConfig ? rootConfig.Load(guid) : null;

        protected void Store(string value)
        {
            if (saveToConfig)
            {
                rootConfig.Save(guid, value);
            }
        }
    }

    public class ConfigPanel : ConfigField
    {
        public readonly List<ConfigField> entries = new List<ConfigField>();

        internal ConfigPanel(PluginConfigurator rootConfig, string displayName) : base(rootConfig, displayName, null)
        {
        }

        public ConfigPanel(ConfigPanel parentPanel, string displayName, string guid) : base(parentPanel, displayName, guid)
        {
        }
    }
}

namespace PluginConfig.API.Decorators
{
    public class ConfigHeader : ConfigField
    {
        public ConfigHeader(ConfigPanel parentPanel, string text, int textSize) : base(parentPanel, text, null)
        {
        }
    }
}

namespace PluginConfig.API.Fields
{
    public class BoolField : ConfigField
    {
        public BoolField(ConfigPanel parentPanel, string displayName, string guid, bool defaultValue) : this(parentPanel, displayName, guid, defaultValue, true)
        {
        }

        public BoolField(ConfigPanel parentPanel, string displayName, string guid, bool defaultValue, bool saveToConfig) : base(parentPanel, displayName, guid)
        {
            this.saveToConfig = saveToConfig;
            string saved = SavedValue();
            value = saved == null ? defaultValue : bool.Parse(saved);
        }

        public delegate void BoolValueChangeEventDelegate(BoolValueChangeEvent data);

        public event BoolValueChangeEventDelegate onValueChange;

        public bool value { get; private set; }

        /// <summary>Host: a click on the toggle in the menu.</summary>
        public void Toggle()
        {
            BoolValueChangeEvent data = new BoolValueChangeEvent { value = !value };
            onValueChange?.Invoke(data);
            value = data.value;
            Store(value.ToString());
        }

        public class BoolValueChangeEvent
        {
            public bool value;
        }
    }

    public class FloatField : ConfigField
    {
        public FloatField(ConfigPanel parentPanel, string displayName, string guid, float defaultValue) : base(parentPanel, displayName, guid)
        {
            string saved = SavedValue();
            value = saved == null ? defaultValue : float.Parse(saved, CultureInfo.InvariantCulture);
        }

        public delegate void FloatValueChangeEventDelegate(FloatValueChangeEvent data);

        public event FloatValueChangeEventDelegate onValueChange;

        public float value { get; private set; }

        /// <summary>Host: a number typed into the field in the menu.</summary>
        public void Edit(float newValue)
        {
            FloatValueChangeEvent data = new FloatValueChangeEvent { value = newValue };
            onValueChange?.Invoke(data);
            value = data.value;
            Store(value.ToString(CultureInfo.InvariantCulture));
        }

        public class FloatValueChangeEvent
        {
            public float value;
        }
    }
}

namespace PluginConfig.API.Functionals
{
    public class ButtonField : ConfigField
    {
        public ButtonField(ConfigPanel parentPanel, string displayName, string guid) : base(parentPanel, displayName, guid)
        {
        }

        public delegate void OnClick();

        public event OnClick onClick;

        /// <summary>Host: a click on the button in the menu.</summary>
        public void Click()
        {
            onClick?.Invoke();
        }
    }
}
