using System;
using System.Linq;
using HarmonyLib; // Patching library.
using UnityEngine;
using ULTRARandomizer;

namespace ULTRARandomizer.Patches
{
    /// <summary>
    /// Before MusicChanger.Change runs, its three clips are replaced with random picks.
    /// </summary>
    [HarmonyPatch(typeof(MusicChanger), "Change")]
    public class RandomMusic
    {
        public static bool Prefix(ref MusicChanger __instance)
        {
            

            if (!PluginConfiguratorCOnfig.Fields.ChangeMusic.value)
                return true;
            // Unlike the MusicManager patch, the lists are not checked here, so an empty clip list
            // makes the indexer throw.
            AudioClip stockClean = ULTRARandomizerPlugin.cleanClips[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.cleanClips.Count)];
            AudioClip stockBattle = ULTRARandomizerPlugin.battleClips[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.battleClips.Count)];
            AudioClip stockBoss = ULTRARandomizerPlugin.bossClips[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.bossClips.Count)];

            __instance.clean = stockClean;
            __instance.battle = stockBattle;
            __instance.boss = stockBoss;
            return true;
        }
    }
}
