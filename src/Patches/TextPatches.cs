/*
 * Harmony patches that swap on-screen strings for random entries from the shared list
 * ULTRARandomizerPlugin.lesTexts whenever the global switch and RandomizeText are on. Patches that
 * see a game text first add it to the list if it is not already there. The pool therefore grows
 * with every distinct message shown, and later replacements can draw on it. The style-name and
 * cheat-key patches only draw from the pool and skip the original method.
 */
using System.Linq;
using UnityEngine;
using HarmonyLib;
using TMPro;

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(HudMessageReceiver),"ShowHudMessage")]
    public class RandomHudMessage
    {
        /// <summary>
        /// Runs after ShowHudMessage has filled the text box: it records that text, then overwrites
        /// it with a random pool entry, which may be the same text. For example, with two stored
        /// texts and a new third one, the pool grows to 3 and Random.Range(0, 3) picks index 0, 1
        /// or 2.
        /// </summary>
        public static void Postfix(ref HudMessageReceiver __instance)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return;
            if (!ULTRARandomizerPlugin.RandomizeText)
                return;

            ULTRARandomizerPlugin.Log.LogInfo("Prefix HudMessage");
            ULTRARandomizerPlugin.Log.LogInfo("Prefix HudMessage " + __instance.text.text);

            if (!ULTRARandomizerPlugin.lesTexts.Contains(__instance.text.text))
            {
                ULTRARandomizerPlugin.lesTexts.Add(__instance.text.text);
            }
            __instance.text.text = ULTRARandomizerPlugin.lesTexts[Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
        }
    }
    [HarmonyPatch(typeof(StyleHUD), "GetLocalizedName")]
    public class RandomStyleName
    {
        /// <summary>
        /// Sets the result and returns false, so every style name becomes a random pool entry and
        /// the localisation lookup never runs.
        /// </summary>
        public static bool Prefix(ref string __result)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if (!ULTRARandomizerPlugin.RandomizeText)
                return true;
            __result = ULTRARandomizerPlugin.lesTexts[Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
            return false;
        }
    }
    [HarmonyPatch(typeof(HudMessage),"PlayMessage")]
    public class RandomHudMessagePlay
    {
        /// <summary>
        /// Both message and message2 are collected and replaced before PlayMessage runs, so the
        /// original displays the random texts. Since message2 is handled after message, it can draw
        /// the message that was just stored.
        /// </summary>
        public static bool Prefix(ref HudMessage __instance)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if (!ULTRARandomizerPlugin.RandomizeText)
                return true;
            ULTRARandomizerPlugin.Log.LogInfo("Prefix HudMessage");
            ULTRARandomizerPlugin.Log.LogInfo("Prefix HudMessage " + __instance.message);

            if (!ULTRARandomizerPlugin.lesTexts.Contains(__instance.message))
            {
                ULTRARandomizerPlugin.lesTexts.Add(__instance.message);
            }
            __instance.message = ULTRARandomizerPlugin.lesTexts[Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];

            ULTRARandomizerPlugin.Log.LogInfo("Prefix HudMessage " + __instance.message2);

            if (!ULTRARandomizerPlugin.lesTexts.Contains(__instance.message2))
            {
                ULTRARandomizerPlugin.lesTexts.Add(__instance.message2);
            }
            __instance.message2 = ULTRARandomizerPlugin.lesTexts[Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];

            return true;
        }
    }

    [HarmonyPatch(typeof(CheatsManager), "UpdateCheatState", new[] {
        typeof(CheatMenuItem),
        typeof(ICheat)})]

    public class RandomCheatNames
    {
        // After the cheat menu item is updated, its long name is recorded and then replaced.
        public static void Postfix(CheatMenuItem item,ICheat cheat)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return ;
            if (!ULTRARandomizerPlugin.RandomizeText)
                return;

            if (!ULTRARandomizerPlugin.lesTexts.Contains(item.longName.text))
            {
                ULTRARandomizerPlugin.lesTexts.Add(item.longName.text);
            }
            item.longName.text = ULTRARandomizerPlugin.lesTexts[Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
        }
    }
    [HarmonyPatch(typeof(CheatBinds), "ResolveCheatKey")]
    public class RandomCheatNamesInfo
    {
        /// <summary>
        /// Returns a random pool entry in place of the key text for cheatIdentifier, skipping the
        /// lookup.
        /// </summary>
        public static bool Prefix(ref string __result,string cheatIdentifier)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if (!ULTRARandomizerPlugin.RandomizeText)
                return true;
            __result = ULTRARandomizerPlugin.lesTexts[Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
            return false;
        }
    }
}
