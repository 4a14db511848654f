// The start: does the host's part and no more. Like the mod loader, it adds the plug-in to a game
// object kept across scene loads; like the game, it loads one level holding a few of its objects
// and steps a few frames.
using System;
using System.Linq;
using HarmonyLib;
using PluginConfig.API;
using TMPro;
using ULTRARandomizer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

foreach (string key in new[] { "soundtrack 0-1", "soundtrack 0-2", "soundtrack 1-1" })
{
    new SoundtrackSong { name = key, clips = { new AudioClip { name = key + " clean" } } };
}

GameObject manager = new GameObject("BepInEx_Manager");
Object.DontDestroyOnLoad(manager);
manager.AddComponent<ULTRARandomizerPlugin>();
Console.WriteLine("Menu built: " + string.Join(", ", PluginConfigurator.configurators.Keys));
Console.WriteLine("Methods patched: " + Harmony.GetAllPatchedMethods().Count());

SceneManager.buildLevel = level =>
{
    new GameObject("Cheats").AddComponent<CheatsManager>();
    new GameObject("Player").AddComponent<NewMovement>();
    new GameObject("Level title").AddComponent<TextMeshProUGUI>().text = level;
    new GameObject("Filth").AddComponent<EnemyIdentifier>().health = 10f;
};
SceneManager.LoadScene("Level 0-1");
for (int frame = 0; frame < 3; frame++)
{
    Engine.Step();
}
Console.WriteLine("Cheats registered: " + string.Join(", ", MonoSingleton<CheatsManager>.Instance.menu.Keys));
Console.WriteLine("Soundtrack clips loaded: " + ULTRARandomizerPlugin.cleanClips.Count);
