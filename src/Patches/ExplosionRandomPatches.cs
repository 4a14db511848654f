/*
 * Swaps each ExplosionController, at its Start, for a random explosion from the toggled config
 * pool, or from the plugin's full explosion list when no toggle is on. The copy is placed at the
 * original's position with the prefab's own rotation. The original object is then destroyed, and
 * its Start is skipped.
 */
using System;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using TMPro;
using PluginConfig.API.Fields;

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(ExplosionController))]
    internal class ExplosionRandomPatches
    {
        [HarmonyPatch("Start")]
        static bool Prefix(ref ExplosionController __instance)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if(!ULTRARandomizerPlugin.RandomizeExplosions)
                return true;
            // The copy gets a "Random" suffix below, so its own Start passes through this prefix
            // and stops here, which prevents endless replacement.
            if (__instance.gameObject.name.EndsWith("Random"))
                return true;


            var filteredExplo = PluginConfiguratorCOnfig.Fields.explosions
    .Where(pair => pair.Key.value)
    .ToList();

            ExplosionController chosenExplosion;


            // With no toggle on, Range(0, Count) picks from the full list. Its upper bound is
            // exclusive, so a Count of 5 yields an index from 0 to 4.
            if (filteredExplo.Count == 0)
            {
                var randomIndex2 = UnityEngine.Random.Range(0, ULTRARandomizerPlugin.explosions.Count);
                ULTRARandomizerPlugin.Log.LogInfo(ULTRARandomizerPlugin.explosions.Count);
                chosenExplosion =ULTRARandomizerPlugin.explosions[randomIndex2];
            }
            else
            {
                var randomIndex = UnityEngine.Random.Range(0, filteredExplo.Count);
                ULTRARandomizerPlugin.Log.LogInfo(filteredExplo.Count);
                chosenExplosion = filteredExplo[randomIndex].Value;
            }

            var instantiatedExplosion = UnityEngine.Object.Instantiate(chosenExplosion , __instance.transform.position, chosenExplosion.transform.rotation);
            instantiatedExplosion.name += "Random";
            UnityEngine.Object.Destroy(__instance.gameObject);
            return false;
        }
    }
}
