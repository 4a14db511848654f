/*
 * After an enemy page is displayed, adds that enemy's description to the shared text pool when it
 * is absent. It then replaces the page's body and title with two random pool entries.
 */
using System;
using System.Linq;
using HarmonyLib; // Patching library.
using UnityEngine; // Object things.
using TMPro;

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(EnemyInfoPage), "DisplayInfo", new Type[] { typeof(SpawnableObject) })]
    public class RandomInfo
    {
        public static void Postfix(ref TMP_Text ___enemyPageContent, ref TMP_Text ___enemyPageTitle, ref EnemyInfoPage __instance, SpawnableObject source)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return;
            if (!ULTRARandomizerPlugin.RandomizeText)
                return;
            if (!ULTRARandomizerPlugin.lesTexts.Contains(source.description))
            {
                ULTRARandomizerPlugin.lesTexts.Add(source.description);
            }

            // The two draws are separate, so the title and body can be the same entry. The pool is
            // never empty here, because it holds the description at minimum.
            ___enemyPageContent.text = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
            ___enemyPageTitle.text = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];


        }

    }
}
