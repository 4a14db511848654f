using System;
using System.Linq;
using HarmonyLib; // Patching library.
using UnityEngine; // Object things.
using TMPro;

namespace ULTRARandomizer.Patches
{
    /// <summary>
    /// Targets the DisplayInfo overload taking a SpawnableObject, so both title and body are set
    /// after it.
    /// </summary>
    [HarmonyPatch(typeof(EnemyInfoPage), "DisplayInfo", new Type[] { typeof(SpawnableObject) })]
    public class RandomInfo
    {
        public static void Postfix(ref TMP_Text ___enemyPageContent, ref TMP_Text ___enemyPageTitle, ref EnemyInfoPage __instance, SpawnableObject source)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return;
            if (!ULTRARandomizerPlugin.RandomizeText)
                return;
            // The real description is pooled before both page fields are overwritten.
            if (!ULTRARandomizerPlugin.lesTexts.Contains(source.description))
            {
                ULTRARandomizerPlugin.lesTexts.Add(source.description);
            }

            TMP_Text storage = ___enemyPageContent;
            // Title and body are drawn separately and may be the same text.
            storage.text = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
            TMP_Text whoToSpy = ___enemyPageTitle;
            whoToSpy.text = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];


        }

    }
}
