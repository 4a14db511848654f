/*
 * Wraps NewMovement.GetHealth so that healing respects the randomized health cap set at respawn.
 * The prefix stores hp in a static field before the original call runs, and the postfix reads that
 * field. The two must therefore run as a pair on the same call.
 */
using System;
using HarmonyLib; // Patching library.
using UnityEngine; // Object things.

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(NewMovement), "GetHealth")]
    public class CheckPatch
    {
        static int HealthBefore;

        private static bool Prefix(ref NewMovement __instance, int health)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if (!ULTRARandomizerPlugin.doPlayerHealth)
                return true;
            HealthBefore = __instance.hp;
            return true;
        }

        private static void Postfix(int health)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return;
            if(!ULTRARandomizerPlugin.doPlayerHealth)
                return;
            // For example, with a cap of 150 and hp of 100 beforehand, health 30 gives 130, which
            // is within the cap. With health 80 the sum of 180 is skipped here, and the clamp
            // below lowers any hp above 150.
            if (HealthBefore + health <= ULTRARandomizerPlugin.currentMaxHealth)
            {
                MonoSingleton<NewMovement>.Instance.hp = HealthBefore + health;
            }
            if (MonoSingleton<NewMovement>.Instance.hp > ULTRARandomizerPlugin.currentMaxHealth)
            {
                MonoSingleton<NewMovement>.Instance.hp = ULTRARandomizerPlugin.currentMaxHealth;
            }
        }
    }

}
