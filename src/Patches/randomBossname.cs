/*
 * Before a BossHealthBar's Awake, adds its boss name to the shared text pool, or the source's
 * FullName when that name is empty. It then replaces bossName with a random pool entry, and the
 * original Awake runs with the new name.
 */
using System;
using System.Linq;
using HarmonyLib; // Patching library.
using UnityEngine; // Object things.

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(BossHealthBar), "Awake")]
    public class randomBossname
    {
        public static bool Prefix(ref BossHealthBar __instance)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if (!ULTRARandomizerPlugin.RandomizeText)
                return true;
            if (__instance == null)
                return true;
            if (string.IsNullOrEmpty(__instance.bossName))
            {
                if (!ULTRARandomizerPlugin.lesTexts.Contains(__instance.source.FullName))
                {
                    ULTRARandomizerPlugin.lesTexts.Add(__instance.source.FullName);
                }

                
            }

            // Keep the bossName in the pool before changing it.
            else if (!ULTRARandomizerPlugin.lesTexts.Contains(__instance.bossName))
            {
                ULTRARandomizerPlugin.lesTexts.Add(__instance.bossName);
            }
            // Old boss name passed through , new boss name being random.
            __instance.bossName = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
            return true;
        }
    }
}
