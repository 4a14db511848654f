using System;
using System.Linq;
using HarmonyLib; // Patching library.
using UnityEngine; // Object things.
using UnityEngine.SceneManagement;
using ULTRARandomizer;
using ULTRARandomizer.MonoBehaviours;

namespace ULTRARandomizer.Patches
{
    /// <summary>
    /// Every PrefsManager.GetInt call passes through here, so the key filter must stay narrow.
    /// </summary>
    [HarmonyPatch(typeof(PrefsManager), "GetInt")]
    public class randomWeapons
    {
        public static bool Prefix(ref int __result, string key)
        {
            // Check if weapon randomizing is enabled in the settings.
            if (!PluginConfiguratorCOnfig.Fields.RandomizeWeapons.value)
                return true;
            // Any key containing "weapon." is answered with 0, 1 or 2, since the int upper bound
            // is exclusive.
            if (key.Contains("weapon."))
            {
                // Randomly select a weapon variant.
                __result = UnityEngine.Random.Range(0, 3);
                return false; // Skip the original method.
            }

            return true;
        }
    }
}
