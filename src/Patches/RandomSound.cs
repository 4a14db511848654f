/*
 * Before each parameterless AudioSource.Play, assigns a random clip from the plugin's clip list.
 * The original Play then runs with that clip, so each sound played this way is replaced while
 * sound randomizing is on.
 */
using System;
using System.Linq;
using HarmonyLib; // Patching library.
using UnityEngine; // Object things.

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(AudioSource), "Play",new Type[] {})]
    public class RandomSound
    {
        private static bool Prefix(ref AudioSource __instance)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if (!ULTRARandomizerPlugin.RandomizeSounds)
                return true;
            __instance.clip = ULTRARandomizerPlugin.Clips[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.Clips.Count)];
            return true;
        }
    }
}
