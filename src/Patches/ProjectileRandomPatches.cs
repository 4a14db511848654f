/*
 * Replaces each Projectile at its Start with a random projectile prefab, chosen from the toggled
 * config pool or, when no toggle is on, from the plugin's full list. The copy takes the original's
 * position, rotation and facing and inherits its ownership and targeting fields. The original is
 * then destroyed, and its Start is skipped.
 */
using System;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using TMPro;
using PluginConfig.API.Fields;

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(Projectile))]
    internal class ProjectileRandomPatches
    {
        [HarmonyPatch("Start")]
        static bool Prefix(ref Projectile __instance)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if (!ULTRARandomizerPlugin.RandomizeProj)
                return true;
            // With the dontKillYourself option on, any projectile whose lower-cased name contains
            // "deco" keeps its normal behavior.
            if (__instance.gameObject.name.ToLower().Contains("deco") && ULTRARandomizer.PluginConfiguratorCOnfig.Fields.dontKillYourself.value)
                return true;

            // Replacements carry a "Random" suffix, so their own Start returns here instead of
            // being swapped again.
            if (__instance.gameObject.name.EndsWith("Random"))
                return true;

            var filteredProjectiles = PluginConfiguratorCOnfig.Fields.projectiles
    .Where(pair => pair.Key.value)
    .ToList();

            Projectile chosenProjectile;

            if (filteredProjectiles.Count == 0)
            {
                var randomIndex2 = UnityEngine.Random.Range(0, ULTRARandomizerPlugin.projectiles.Count);
                ULTRARandomizerPlugin.Log.LogInfo(ULTRARandomizerPlugin.projectiles.Count);
                chosenProjectile = ULTRARandomizerPlugin.projectiles[randomIndex2];
            }
            else
            {
                var randomIndex = UnityEngine.Random.Range(0, filteredProjectiles.Count);
                ULTRARandomizerPlugin.Log.LogInfo(filteredProjectiles.Count);
                chosenProjectile = filteredProjectiles[randomIndex].Value;
            }
            var instantiatedProjectile = UnityEngine.Object.Instantiate(chosenProjectile , __instance.transform.position , __instance.transform.rotation);
            instantiatedProjectile.transform.forward = __instance.transform.forward;
            instantiatedProjectile.name += "Random";
            // These assignments carry over who fired the shot, which enemy type it spares, its
            // turn rates, its target and the enemies it has already hit. A swapped shot therefore
            // keeps the original's side and aim.
            instantiatedProjectile.safeEnemyType = __instance.safeEnemyType;
            instantiatedProjectile.weaponType = __instance.weaponType;
            instantiatedProjectile.turnSpeed = __instance.turnSpeed;
            instantiatedProjectile.turningSpeedMultiplier = __instance.turningSpeedMultiplier;
            instantiatedProjectile.sourceWeapon = __instance.sourceWeapon;
            instantiatedProjectile.playerBullet = __instance.playerBullet;
            instantiatedProjectile.friendly = __instance.friendly;
            instantiatedProjectile.alreadyHitEnemies = __instance.alreadyHitEnemies;
            instantiatedProjectile.target = __instance.target;
            UnityEngine.Object.Destroy(__instance.gameObject);
            return false;
        }
    }
}
