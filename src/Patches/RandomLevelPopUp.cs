/*
 * Before LevelNamePopup.NameAppear shows the layer and level names, replaces both private strings
 * with random entries from the shared text pool. It then adds the original names to that pool. It
 * returns true, so the original method displays the substituted names.
 */
using System;
using System.Linq;
using HarmonyLib; // Patching library.
using UnityEngine; // Object things.

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(LevelNamePopup), "NameAppear")]
    public class RandomLevelPopUP
    {
        public static bool Prefix(ref string ___layerString, ref string ___nameString, ref LevelNamePopup __instance)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if(!ULTRARandomizerPlugin.RandomizeText)
                return true;
            
            // The original layer title and level name are saved before overwriting so they can join
            // the shared text pool.
            string originalLayer = ___layerString;
            string originalName = ___nameString;
            // The draw happens before the originals are added, so the pool must already hold at
            // least one entry. With an empty pool, Range(0, 0) returns 0 and the indexer throws.
            ___nameString = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
            ___layerString = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
             
            if (!ULTRARandomizerPlugin.lesTexts.Contains(originalLayer))
            {
                ULTRARandomizerPlugin.lesTexts.Add(originalLayer);
            }
            if (!ULTRARandomizerPlugin.lesTexts.Contains(originalName))
            {
                ULTRARandomizerPlugin.lesTexts.Add(originalName);
            }
            originalLayer = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
            originalName = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];

            return true;


        }

       

    }
}
