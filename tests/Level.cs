// Test helper: starts the plug-in once per run as the loader does (example/ does the same),
// builds levels for the tests and acts in the menu and the cheats menu as a person would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PluginConfig.API;
using PluginConfig.API.Fields;
using ULTRARandomizer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

static class Level
{
    static Level()
    {
        PluginConfigurator.configFolder = Path.Combine(Path.GetTempPath(), "randomizer-tests-" + Guid.NewGuid());
        GameObject loader = new GameObject("BepInEx_Manager");
        Object.DontDestroyOnLoad(loader);
        loader.AddComponent<ULTRARandomizerPlugin>();
    }

    public static PluginConfigurator Menu => PluginConfigurator.configurators["com.valvania.randomizer"];

    public static T Field<T>(string guid) where T : ConfigField => (T)Menu.GetField(guid);

    /// <summary>Clicks the menu toggle when it is not already as wanted.</summary>
    public static void Set(string guid, bool on)
    {
        BoolField field = Field<BoolField>(guid);
        if (field.value != on)
        {
            field.Toggle();
        }
    }

    /// <summary>Leaves on only the refresh toggles of the given objects.</summary>
    public static void Only<T>(Dictionary<BoolField, T> toggles, params T[] on)
    {
        foreach (KeyValuePair<BoolField, T> pair in toggles.Where(p => p.Key.value != on.Contains(p.Value)))
        {
            pair.Key.Toggle();
        }
    }

    public static void Cheat(string identifier) => MonoSingleton<CheatsManager>.Instance.ToggleCheat(identifier);

    /// <summary>Loads a level holding what build makes, then steps frames.</summary>
    public static void Load(Action build, int frames = 1)
    {
        SceneManager.buildLevel = _ => build();
        SceneManager.LoadScene("Test level");
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }
    }

    public static T Add<T>(string name, Vector3 position = default) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = position;
        return gameObject.AddComponent<T>();
    }

    public static T Prefab<T>(string name) where T : Component, new() => GameObject.Prefab(name).AddComponent<T>();

    public static SpawnableObject Enemy(string name, EnemyType type = EnemyType.Filth)
    {
        EnemyIdentifier enemy = Prefab<EnemyIdentifier>(name);
        enemy.enemyType = type;
        return new SpawnableObject { name = name, objectName = name + " label", gameObject = enemy.gameObject, spawnableObjectType = SpawnableObject.SpawnableObjectDataType.Enemy };
    }

    public static IEnumerable<T> InScene<T>() where T : Component => Resources.FindObjectsOfTypeAll<T>().Where(c => c.gameObject.scene == SceneManager.GetActiveScene());

    public static object Private(object target, string field) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    public static void Private(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>A text pool of "pool n" texts, so a pooled text is seen at a glance.</summary>
    public static void Pool()
    {
        Random.InitState(7);
        ULTRARandomizerPlugin.lesTexts.Clear();
        ULTRARandomizerPlugin.lesTexts.AddRange(Enumerable.Range(0, 1000).Select(i => "pool " + i));
    }

    /// <summary>What act writes to the console.</summary>
    public static string Log(Action act)
    {
        TextWriter stdout = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        act();
        Console.SetOut(stdout);
        return log.ToString();
    }
}
