/*
 * Replaces the bestiary unlock object named "Main" with a random enemy while enemy randomizing is
 * on. The prefix filters the configured enemy list by its toggles and falls back to the plugin's
 * full enemy list when no toggle is on. It spawns the pick at a fixed world position with the
 * prefab's own rotation, gives it a boss health bar and destroys the original before the
 * original's Start runs.
 */
using System;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using TMPro;
namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(UnlockBestiary) , "Start")]
    public class DestroyBenjamin
    {
        public static bool Prefix(ref UnlockBestiary __instance)
        {
            if (!ULTRARandomizerPlugin.RandomizeEnemies)
                return true;
            if (__instance.gameObject.name != "Main")
                return true;

            if (__instance.gameObject.name.EndsWith("Random"))
                return true;


            // Each pair maps a toggle field to an enemy, and only pairs whose toggle is on are
            // kept.
            var filteredEnemies = PluginConfiguratorCOnfig.Fields.enemies
    .Where(pair => pair.Key.value)
    .ToList();

            SpawnableObject chosenEnemy;


            if (filteredEnemies.Count == 0)
            {
       
                var randomIndex2 = UnityEngine.Random.Range(0, ULTRARandomizerPlugin.enemies.Count);
                ULTRARandomizerPlugin.Log.LogInfo(ULTRARandomizerPlugin.enemies.Count);
                chosenEnemy= ULTRARandomizerPlugin.enemies[randomIndex2];
            }
            else 
            {
                var randomIndex = UnityEngine.Random.Range(0, filteredEnemies.Count);
                ULTRARandomizerPlugin.Log.LogInfo(filteredEnemies.Count);
                chosenEnemy = filteredEnemies[randomIndex].Value;
            }

        
            Vector3 pos = new Vector3(0.3906f, -9.6951f, 651.7464f);

            var instantiatedEnemy = UnityEngine.Object.Instantiate(chosenEnemy.gameObject, pos, chosenEnemy.gameObject.transform.rotation);
            instantiatedEnemy.name += "Random";
            UnityEngine.Object.Destroy(__instance.gameObject);
            instantiatedEnemy.AddComponent<BossHealthBar>();
            // Returning false skips the original Start on the destroyed object.
            return false;
        }
    }
}
