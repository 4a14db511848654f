/*
 * Replaces each RevolverBeam at its Start with a random beam prefab from the toggled config pool,
 * or from the plugin's full beam list when no toggle is on. The copy gets the original's position
 * and rotation, and CopyOverNecessaryStuffBeam carries state over to it. The original is then
 * destroyed, and its Start is skipped.
 */
using System;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using TMPro;
using PluginConfig.API.Fields;

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(RevolverBeam) , "Start")]
    public class RandomBeam
    {
        private static bool Prefix(ref RevolverBeam __instance)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if (!ULTRARandomizerPlugin.RandomizeBeams)
                return true;
            // The "Random" suffix given below makes a copy's own Start return here, so each beam
            // is replaced only once.
            if (__instance.gameObject.name.EndsWith("Random"))
                return true;

            // Each pair links a toggle field to a beam, and only pairs with the toggle on stay.
            var filteredBeams = PluginConfiguratorCOnfig.Fields.beams
    .Where(pair => pair.Key.value)
    .ToList();

            RevolverBeam chosenBeam;

            if (filteredBeams.Count == 0)
            {
                var randomIndex2 = UnityEngine.Random.Range(0, ULTRARandomizerPlugin.Beams.Count);
                ULTRARandomizerPlugin.Log.LogInfo(ULTRARandomizerPlugin.Beams.Count);
                chosenBeam = ULTRARandomizerPlugin.Beams[randomIndex2];
            }
            else
            {
                var randomIndex = UnityEngine.Random.Range(0, filteredBeams.Count);
                ULTRARandomizerPlugin.Log.LogInfo(filteredBeams.Count);
                chosenBeam = filteredBeams[randomIndex].Value;
            }

            ULTRARandomizerPlugin.Log.LogInfo(ULTRARandomizerPlugin.enemies.Count);
            var instantiatedBeam = UnityEngine.Object.Instantiate(chosenBeam, __instance.transform.position, __instance.transform.rotation);
            instantiatedBeam.name += "Random";
            ULTRARandomizerPlugin.CopyOverNecessaryStuffBeam(__instance, instantiatedBeam);
            UnityEngine.Object.Destroy(__instance.gameObject);
            ULTRARandomizerPlugin.Log.LogInfo(instantiatedBeam.name);
            return false;
        }
    }
}
