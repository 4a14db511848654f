/*
 * Harmony patches that replace game behaviour with random choices when the plugin's global switch
 * and the matching feature flag are on. When a flag is off, each prefix returns true and the
 * game's own method runs unchanged. Enemy materials, spawner picks, enemies at startup, nails,
 * damage multipliers and the level after the final rank screen are each drawn from pools held on
 * ULTRARandomizerPlugin. Enemy picks are filtered by the toggles in Fields.enemies. Replacement
 * objects are marked with either a "Random" name suffix or a DontRandomize component, so their own
 * Start prefixes let them through instead of replacing them again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HarmonyLib;
using ULTRARandomizer.MonoBehaviours;
using ULTRARandomizer.PluginConfiguratorCOnfig;

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(EnemySimplifier))]
    class EnemyPatches
    {
        /// <summary>
        /// Writes a random entry from ULTRARandomizerPlugin.materials into the by-ref newMaterial
        /// argument. Returning true then lets ChangeMaterialNew apply the substituted material
        /// instead of the one it was asked for.
        /// </summary>
        [HarmonyPatch("ChangeMaterialNew")]
        static bool Prefix(EnemySimplifier.MaterialState stateToTarget, ref Material newMaterial)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;

            if (!ULTRARandomizerPlugin.doMats)
                return true;
            newMaterial = ULTRARandomizerPlugin.materials[Random.Range(0, ULTRARandomizerPlugin.materials.Count)];
            return true;

        }
    }
    [HarmonyPatch(typeof(EnemySpawnRadius), "SpawnEnemy")]
    class SpawnEnemiesRandom
    {
        /// <summary>
        /// Takes over EnemySpawnRadius.SpawnEnemy. Up to three attempts each pick a random enabled
        /// enemy and a random ground point; the first hit spawns and returns false, so the original
        /// never runs. If all three raycasts miss, the original is still skipped. If no enemy
        /// toggle is checked, returning true hands the spawn back to the game.
        /// </summary>
        static bool Prefix(ref EnemySpawnRadius __instance,ref List<GameObject> ___spawnedObjects,
            ref List<EnemyIdentifier> ___currentEnemies ,ref float ___cooldown,ref GoreZone ___gz)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if (!ULTRARandomizerPlugin.RandomizeEnemies)
                return true;
            for (int i = 0; i < 3; i++)
            {
                // Only pairs whose BoolField is checked count. The dictionary is filled by the
                // enemy panel's Refresh button, so before that button is pressed this list is
                // empty and the original spawn runs.
                var enabledEnemies = Fields.enemies.Where(pair => pair.Key.value).ToList();
                if (enabledEnemies.Count == 0)
                {
                    
                    return true;
                }
                int index = Random.Range(0, enabledEnemies.Count);
                ULTRARandomizerPlugin.Log.LogInfo(enabledEnemies.Count);
                var chosenEnemy = enabledEnemies[index].Value;
                // Random horizontal direction: x and z in [-1, 1], y zero, scaled to unit length,
                // then pushed out by a random distance between minimumDistance and
                // maximumDistance. For example, direction (1,0,0) and distance 10 puts the ray
                // origin 10 units along x from the spawner.
                Vector3 vector = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)).normalized;
                RaycastHit raycastHit;
                // Casts 25 units straight down against the environment layer only, so the enemy
                // lands on the floor under the chosen point.
                if (Physics.Raycast(__instance.transform.position + vector * Random.Range(__instance.minimumDistance, __instance.maximumDistance), Vector3.down, out raycastHit, 25f, LayerMaskDefaults.Get(LMD.Environment)))
                {
                    ___cooldown = __instance.spawnCooldown;
                    // Spawned at the hit point with identity rotation, then reparented into the
                    // GoreZone with its world position kept.
                    GameObject gameObject = Object.Instantiate<GameObject>(chosenEnemy.gameObject, raycastHit.point, Quaternion.identity);
                    gameObject.transform.SetParent(___gz.transform, true);
                    ___spawnedObjects.Add(gameObject);
                    EnemyIdentifier enemyIdentifier = gameObject.GetComponentInChildren<EnemyIdentifier>();
                    if (enemyIdentifier)
                    {
                        // Marks the enemy so EnemyRandomPatches leaves it alone when its Start
                        // runs. The marker sits on the same GameObject as the EnemyIdentifier,
                        // which is where that prefix looks, and it is added before SetActive.
                        enemyIdentifier.gameObject.AddComponent<DontRandomize>();
                        ___currentEnemies.Add(enemyIdentifier);
                        if (__instance.spawnAsPuppets)
                        {
                            enemyIdentifier.puppet = true;
                        }
                    }
                    else
                    {
                        // A null entry is added when the prefab has no EnemyIdentifier, so each
                        // spawn adds exactly one entry to both spawnedObjects and currentEnemies.
                        ___currentEnemies.Add(null);
                    }
                    gameObject.SetActive(true);
                    return false;
                }
            }
            // Reached only when all three raycasts missed; the cooldown becomes 1 instead of
            // spawnCooldown.
            ___cooldown = 1f;
            return false;
        }
    }

    [HarmonyPatch(typeof(EnemyIdentifier))]
    class EnemyRandomPatches
    {
        [HarmonyPatch("Start")]
        static bool Prefix(ref EnemyIdentifier __instance)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;

            if (!ULTRARandomizerPlugin.RandomizeEnemies)
                return true;
            if (__instance.gameObject.name.EndsWith("Random"))
                return true;
            if(__instance.gameObject.GetComponent<DontRandomize>())
                return true;
            if (__instance.gameObject.scene.name == "6e981b1865c649749a610aafc471e198")
                return true;
            ULTRARandomizerPlugin.Log.LogInfo(__instance.gameObject.name);
            // With no toggles checked, including before Refresh has been pressed, the pick falls
            // back to every enemy in ULTRARandomizerPlugin.enemies.
            var enabledEnemies = Fields.enemies.Where(pair => pair.Key.value).ToList();
            SpawnableObject chosenEnemy;
            if (enabledEnemies.Count == 0)
            {
                int randomIndex = Random.Range(0, ULTRARandomizerPlugin.enemies.Count);
                ULTRARandomizerPlugin.Log.LogInfo(ULTRARandomizerPlugin.enemies.Count);
                chosenEnemy = ULTRARandomizerPlugin.enemies[randomIndex];
            }
            else
            {
                int randomIndex = Random.Range(0, enabledEnemies.Count);
                ULTRARandomizerPlugin.Log.LogInfo(enabledEnemies.Count);
                chosenEnemy = enabledEnemies[randomIndex].Value;
            }

            GameObject clone = Object.Instantiate(original: chosenEnemy.gameObject, position: __instance.transform.position, rotation: __instance.gameObject.transform.rotation);


            EnemyIdentifier id = clone.GetComponentInChildren<EnemyIdentifier>();

            // If the prefab has no EnemyIdentifier anywhere under it, one is added to the clone's
            // root. Otherwise the found one receives state from the replaced enemy through
            // CopyOverNecessaryStuff.
            if (!id)
                id = clone.AddComponent<EnemyIdentifier>();
            else
            {
                if (id)
                {
                    ULTRARandomizerPlugin.CopyOverNecessaryStuff(__instance, id);
                }
            }
            // Renaming the identifier renames its GameObject, which is the object whose name the
            // check above reads. Instantiate runs Awake at once but Start only later, so the
            // suffix is already in place when the clone's Start reaches this prefix, and the clone
            // is not replaced again.
            id.name += "Random";

            // Destroy takes effect at the end of the frame; returning false skips the original's
            // Start.
            Object.Destroy(__instance.gameObject);

            ULTRARandomizerPlugin.Log.LogInfo(id.name);
            return false;
        }
    }

    [HarmonyPatch(typeof(Nail))]
    class NailRandomPatches
    {
        [HarmonyPatch("Start")]
        static bool Prefix(ref Nail __instance)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;

            if (!Fields.ChangeNails.value)
                return true;
            if (__instance.gameObject.name.EndsWith("Random"))
                return true;
            if (__instance.gameObject.GetComponent<DontRandomize>())
                return true;
            ULTRARandomizerPlugin.Log.LogInfo(__instance.gameObject.name);

            Nail chosenNail;

            int randomIndex = Random.Range(0, ULTRARandomizerPlugin.nails.Count);
            ULTRARandomizerPlugin.Log.LogInfo(ULTRARandomizerPlugin.nails.Count);
            chosenNail = ULTRARandomizerPlugin.nails[randomIndex];

            GameObject clone = Object.Instantiate(original: chosenNail.gameObject, position: __instance.transform.position, rotation: __instance.gameObject.transform.rotation);


            Nail newNail = clone.GetComponent<Nail>();

            // The clone starts with the prefab's values, so the firing weapon, starting velocity,
            // nbc and weaponType are taken from the nail being replaced.
            newNail.sourceWeapon = __instance.sourceWeapon;
            newNail.originalVelocity = __instance.originalVelocity;
            newNail.nbc = __instance.nbc;
            newNail.weaponType = __instance.weaponType;

            // Velocity is carried over only when both the clone and the old nail have a Rigidbody;
            // otherwise the clone keeps the prefab's velocity.
            if (newNail.TryGetComponent<Rigidbody>(out var rb) && __instance.TryGetComponent<Rigidbody>(out var other))
            {
                rb.velocity = other.velocity;
            }
            // Sawblade prefabs get a ricochet check forced right away.
            if (newNail.sawblade)
            {
                newNail.ForceCheckSawbladeRicochet();
            }
            newNail.enemy = __instance.enemy;
            // As with enemies, the suffix stops the clone's own Start from replacing it again.
            newNail.name += "Random";

            Object.Destroy(__instance.gameObject);

            ULTRARandomizerPlugin.Log.LogInfo(newNail.name);
            return false;
        }
    }

    [HarmonyPatch(typeof(EnemyIdentifier), "DeliverDamage")]

    public class RandoDamageo
    {

        /// <summary>
        /// Rescales each hit's damage multiplier to a uniform random value between 0 and twice the
        /// original, so the average stays the same; a multiplier of 1.5 becomes anything from 0 to
        /// 3. Returning true lets DeliverDamage run with the new value.
        /// </summary>
        public static bool Prefix(ref EnemyIdentifier __instance, ref float multiplier)
        {
            if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
            if (!ULTRARandomizerPlugin.randomizeDamage)
                return true;

            multiplier = Random.Range(0f,multiplier * 2f);
            ULTRARandomizerPlugin.Log.LogInfo(multiplier);
            return true;
        }
    }

    [HarmonyPatch(typeof(FinalRank))]
    public class RandomLevelAfterPit
    {
        /// <summary>
        /// Both prefixes check only randomizeLevelOnExit, not globalEnabled. When it is set, they
        /// load a random scene and skip the game's own level change.
        /// </summary>
        [HarmonyPatch("LevelChange")]
        [HarmonyPrefix]
        public static bool GoToRandomLevelChange()
        {
            if (!ULTRARandomizerPlugin.randomizeLevelOnExit)
                return true;
            ULTRARandomizerPlugin.LoadRandomScene();
            return false;
        }

        [HarmonyPatch("RanklessNextLevel")]
        [HarmonyPrefix]
        public static bool GoToRandomLevelRankless()
        {
            if (!ULTRARandomizerPlugin.randomizeLevelOnExit)
                return true;
            ULTRARandomizerPlugin.LoadRandomScene();
            return false;
        }
    }

}
