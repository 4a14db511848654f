/*
 * After ScanningStuff.ScanBook runs, adds the scanned book text to the shared text pool if it is
 * new. It then overwrites the displayed reading text with a random pool entry, which may be the
 * book's own text.
 */
using System;
using System.Linq;
using HarmonyLib; // Patching library.
using UnityEngine; // Object things.
using TMPro;
namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(ScanningStuff) , "ScanBook")]
    public class RandomBookText
    {
        public static void Postfix(ref TMP_Text ___readingText ,ref ScanningStuff __instance, string text , bool noScan ,int instanceId)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return;
            if (!ULTRARandomizerPlugin.RandomizeText)
                return;

            if (!ULTRARandomizerPlugin.lesTexts.Contains(text))
            {
                ULTRARandomizerPlugin.lesTexts.Add(text);
            }
            ___readingText.text = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];


        }

    }

}
