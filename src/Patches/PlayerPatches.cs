/*
 * After each respawn, when both the global and health switches are on, draws a new hp between min
 * and max. That value is also stored as currentMaxHealth, the cap that CheckPatch later enforces
 * on healing.
 */
using System;
using HarmonyLib; // Patching library.
using UnityEngine; // Object things.

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(NewMovement) , "Respawn")]
    public class PlayerPatches
    {
        static void Postfix()
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return;
            if (!ULTRARandomizerPlugin.doPlayerHealth)
                return;
            MonoSingleton<NewMovement>.Instance.hp = (int)UnityEngine.Random.Range(ULTRARandomizerPlugin.min , ULTRARandomizerPlugin.max);
            ULTRARandomizerPlugin.currentMaxHealth = MonoSingleton<NewMovement>.Instance.hp;
        }
    }
}
