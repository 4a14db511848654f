/*
 * Stores the cheat's state locally and copies it into ULTRARandomizerPlugin.RandomizeProj, the
 * flag the Projectile Start prefix checks together with the global switch. Enable and Disable
 * assign the field first, so IsActive and the plugin flag match after either call. The cheat
 * starts off, per DefaultState, and Update does nothing.
 */
using System;
using Object = UnityEngine.Object;
using PluginConfig.API;
using PluginConfig.API.Fields;

namespace ULTRARandomizer.Cheats
{
    class RandomizeProjCheat : ICheat
    {
        private bool active = false;
        public string LongName => "Randomize Projectiles";
        public string Identifier => "UltraRandomizer.randomize_projectiles";
        public string ButtonEnabledOverride => "Projectiles Enabled";
        public string ButtonDisabledOverride => "Projectiles Disabled";
        public string Icon => "warning";
        public bool IsActive => active;
        public bool DefaultState => false;
        public StatePersistenceMode PersistenceMode => StatePersistenceMode.Persistent;
        public void Disable()
        {
            active = false;
            ULTRARandomizerPlugin.RandomizeProj = active;
        }

        public void Enable()
        {
            active = true;
            ULTRARandomizerPlugin.RandomizeProj = active;
        }

        public void Update()
        {

            return;
        }
    }
}
