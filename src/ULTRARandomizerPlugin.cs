/*
 * A BepInEx plugin that, on each scene load while globally enabled, shuffles parts of the game:
 * music themes, pickup items, materials, meshes, player and enemy health, UI sprites, text, fonts
 * and audio clips. Candidate pools come from Resources.FindObjectsOfTypeAll, so they include
 * loaded assets and inactive objects, not only what is in the scene; some pools are rebuilt on
 * each load while others keep growing across loads. Awake wires configuration, Harmony patches and
 * the sceneLoaded handler, and the handler does all the per-scene work in a fixed order. Static
 * helpers transfer state onto cloned enemies and beams, swap an enemy inside a spawner's private
 * list, and pick a random level with weighted odds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using TMPro;
using ULTRARandomizer.Cheats;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Image = UnityEngine.UI.Image;

namespace ULTRARandomizer;

/// <summary>
/// BepInEx registers the plugin under MyGUID, and the same GUID names the Harmony instance created
/// below.
/// </summary>
[BepInPlugin(MyGUID, PluginName, VersionString)]
public class ULTRARandomizerPlugin : BaseUnityPlugin
{
    private const string MyGUID = "com.ralrivel.ULTRARandomizer";
    private const string PluginName = "ULTRARandomizer";
    private const string VersionString = "1.0.0";

    /// <summary>
    /// Grows with every material found each time ChangeMats runs; entries from earlier loads are
    /// kept and duplicates are not removed.
    /// </summary>
    public static List<Material> materials = new List<Material>();
    public static bool doMats = false;
    public static bool doMeshes = false;
    public static bool RandomizeText = false;
    public static bool RandomizeImages = false;
    public static bool RandomizeSounds = false;
    public static bool RandomizeBeams = false;
    public static bool RandomizeExplosions = false;
    public static bool randomizeFonts = false;
    public static bool randomizeLevelOnExit = false;
    public static bool doPlayerHealth = false;
    /// <summary>
    /// Bounds for the player's rolled hp; the float roll is truncated to int, so min 1 and max 1000
    /// give 1 to 1000.
    /// </summary>
    public static float min = 1f;
    public static float max = 1000f;
    public static bool DoChangeEnemyHealth = false;
    public static bool RandomizeEnemies = false;
    public static bool RandomizeProj = false;
    public static bool randomizeDamage = false;

    public static List<SpawnableObject> enemies = new List<SpawnableObject>();
    public static List<Nail> nails = new List<Nail>();
    public static List<RevolverBeam> Beams = new List<RevolverBeam>();
    public static List<ExplosionController> explosions = new List<ExplosionController>();
    public static List<AudioClip> Clips = new List<AudioClip>();
    public static List<Projectile> projectiles = new List<Projectile>();
    public static List<Font> fonts = new List<Font>();
    public static List<TMP_FontAsset> fontsAssets = new List<TMP_FontAsset>();

    /// <summary>
    /// Pool of every distinct text string seen so far, shared by TextMeshPro and legacy Text
    /// components.
    /// </summary>
    public static List<string> lesTexts = new List<string>();
    /// <summary>
    /// Sprite pool, appended on each load without removing duplicates, so sprites seen in many
    /// scenes are drawn more often.
    /// </summary>
    public static List<Sprite> lesImages = new List<Sprite>();
    /// <summary>
    /// The three theme pools are filled with the same clips by LoadSoundtrack, so each theme draws
    /// from one shared pool.
    /// </summary>
    public static List<AudioClip> cleanClips = new List<AudioClip>();
    public static List<AudioClip> bossClips = new List<AudioClip>();
    public static List<AudioClip> battleClips = new List<AudioClip>();
    /// <summary>
    /// Filled by GetAudio with clips whose names contain a digits-hyphen-digits run, skipping clips
    /// already present.
    /// </summary>
    public static List<AudioClip> targetClips = new List<AudioClip>();
    private static readonly Harmony Harmony = new Harmony(MyGUID);

    /// <summary>
    /// Replaced by the BepInEx logger in Awake; before that it points at a standalone log source.
    /// </summary>
    public static ManualLogSource Log = new ManualLogSource(PluginName);
    private List<string> FileNames = new List<string>();
    /// <summary>
    /// Gates all per-scene work in SceneManager_sceneLoaded; while false, loading a scene changes
    /// nothing.
    /// </summary>
    public static bool globalEnabled;
    /// <summary>
    /// Embedded text resource holding one Addressables key per line for LoadSoundtrack.
    /// </summary>
    private string resourceName = "ULTRARandomizer.Keys.Sounds.txt";
    private bool enableSecretMissions;
    private bool enableSanctums;
    public static int currentMaxHealth;

    /// <summary>
    /// Config fields are set before patches are applied, and the scene hook is added last, so the
    /// first randomized scene is the next one loaded after Awake.
    /// </summary>
    private void Awake()
    {
        PluginConfiguratorCOnfig.Fields.SetFields();
        Harmony.PatchAll();
        Log = base.Logger;
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;

    }



    /// <summary>
    /// Loads soundtrack assets one key at a time, waiting for each async load to finish before
    /// reading the next line; a failed key is logged and skipped, and a missing resource ends the
    /// coroutine immediately.
    /// </summary>
    IEnumerator LoadSoundtrack()
    {
        Assembly assembly = Assembly.GetExecutingAssembly();

        using (Stream stream = assembly.GetManifestResourceStream(resourceName))
        {
            if (stream == null)
            {
                Debug.LogError("Failed to load embedded resource: " + resourceName);
                yield break;
            }

            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Only leading spaces are stripped; trailing spaces or tabs remain part of the
                    // key.
                    string key = line.TrimStart(' ');

                    AsyncOperationHandle<SoundtrackSong> songHandle = Addressables.LoadAssetAsync<SoundtrackSong>(key);
                    yield return new WaitUntil(() => songHandle.IsDone);

                    if (songHandle.Status == AsyncOperationStatus.Succeeded)
                    {
                        // Each successful song adds all of its clips to every theme pool, so after
                        // the first success none of the three pools is empty.
                        cleanClips.AddRange(songHandle.Result.clips);
                        battleClips.AddRange(songHandle.Result.clips);
                        bossClips.AddRange(songHandle.Result.clips);

                    }
                    else
                    {
                        Debug.LogError("Failed to load prefab with key: " + key);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Carries gameplay state from a replaced enemy to its replacement so that waves, kill counts,
    /// idol links and boss bars keep working. The clone's parent set here is overridden below when
    /// the original belongs to a wave.
    /// </summary>
    public static void CopyOverNecessaryStuff(EnemyIdentifier originalEnemy, EnemyIdentifier clonedEnemy)
    {
        clonedEnemy.activateOnDeath = originalEnemy.activateOnDeath;
        clonedEnemy.onDeath = originalEnemy.onDeath;
        clonedEnemy.sandified = originalEnemy.sandified;
        clonedEnemy.puppet = originalEnemy.puppet;
        clonedEnemy.target = originalEnemy.target;
        clonedEnemy.usingDoor = originalEnemy.usingDoor;
        clonedEnemy.transform.parent = originalEnemy.transform.parent;
        clonedEnemy.madness = originalEnemy.madness;
        clonedEnemy.ignorePlayer = originalEnemy.ignorePlayer;
        clonedEnemy.ignoredByEnemies = originalEnemy.ignoredByEnemies;
        clonedEnemy.attackEnemies = originalEnemy.attackEnemies;
        clonedEnemy.dontCountAsKills = originalEnemy.dontCountAsKills;
        // A second-phase Gabriel replacement is always marked sandified, regardless of the
        // original's state.
        if (clonedEnemy.enemyType == EnemyType.GabrielSecond)
        {
            clonedEnemy.sandified = true;
        }

        // An idol replacing an idol inherits the blessed target and re-blesses it; an idol
        // replaced by anything else unblesses its target, since nothing else would lift the
        // blessing.
        if (originalEnemy.enemyType == EnemyType.Idol && clonedEnemy.enemyType == EnemyType.Idol)
        {
            Idol original = originalEnemy.GetComponent<Idol>();
            clonedEnemy.GetComponent<Idol>().target = original.target;
            clonedEnemy.GetComponent<Idol>().target.Bless();
        }
        else if (originalEnemy.enemyType == EnemyType.Idol && clonedEnemy.enemyType != EnemyType.Idol)
        {
            Idol original = originalEnemy.GetComponent<Idol>();
            original.target.Unbless();
        }

        // Kill-counted enemies are moved under the nearest ActivateNextWave so the wave still
        // tracks the replacement.
        if (!originalEnemy.dontCountAsKills)
        {
            if (originalEnemy.GetComponentInParent<ActivateNextWave>() != null)
            {
                clonedEnemy.transform.parent = originalEnemy.GetComponentInParent<ActivateNextWave>().transform;
            }
        }

        // Clears dontDie on the replacement's Machine, so it can be killed even if the prefab had
        // that flag set.
        if (clonedEnemy.GetComponent<Machine>())
        {
            clonedEnemy.GetComponent<Machine>().dontDie = false;
        }

        if (originalEnemy.isBoss || originalEnemy.GetComponent<BossHealthBar>())
        {
            clonedEnemy.gameObject.AddComponent<BossHealthBar>();
        }
    }

    /// <summary>
    /// Copies targeting, source weapon, attributes and beam type onto a replacement beam so that it
    /// hits and counts like the original.
    /// </summary>
    public static void CopyOverNecessaryStuffBeam(RevolverBeam originalBeam, RevolverBeam clonedBeam)
    {
        clonedBeam.target = originalBeam.target;
        clonedBeam.alternateStartPoint = originalBeam.alternateStartPoint;
        clonedBeam.sourceWeapon = originalBeam.sourceWeapon;
        clonedBeam.ignoreEnemyType = originalBeam.ignoreEnemyType;
        clonedBeam.attributes = originalBeam.attributes;
        clonedBeam.beamType = originalBeam.beamType;
    }

    /// <summary>
    /// The pattern is unanchored, so it matches anywhere in the name: "boss 2-1 loop" matches,
    /// "track12" does not.
    /// </summary>
    private bool IsNumberNumberFormat(string name)
    {
        string pattern = @"\d+-\d+";
        return Regex.IsMatch(name, pattern);
    }


    
    /// <summary>
    /// Replaces an enemy in a spawner's private currentEnemies list via reflection. It proceeds
    /// only when a private spawnedObjects field exists and does nothing if the original is not in
    /// the list.
    /// </summary>
    public static void ChangeSpawned(EnemySpawnRadius spawner, EnemyIdentifier newEnemy, EnemyIdentifier original)
    {
        FieldInfo objectListField = spawner.GetType().GetField("spawnedObjects", BindingFlags.NonPublic | BindingFlags.Instance);
        FieldInfo enemyListField = spawner.GetType().GetField("currentEnemies", BindingFlags.NonPublic | BindingFlags.Instance);

        if (objectListField!= null)
        {
            List<EnemyIdentifier> currentEnemies = (List<EnemyIdentifier>)enemyListField.GetValue(spawner);
            Log.LogInfo(currentEnemies.Count);
            if (currentEnemies.Contains(original))
            {
                // Adding before removing keeps the list length unchanged; the list is the same
                // object the spawner holds, so SetValue writes back that reference.
                currentEnemies.Add(newEnemy);
                currentEnemies.Remove(original);
                enemyListField.SetValue(spawner, currentEnemies);
                Log.LogInfo(enemyListField.GetValue(spawner));
            }
        }
    }
    /// <summary>
    /// Keeps only spawnables of Enemy type; Distinct is needed because the list accumulates on
    /// every scene load.
    /// </summary>
    private void GetEnemies()
    {
        enemies.AddRange(Resources.FindObjectsOfTypeAll<SpawnableObject>().ToList());
        enemies.RemoveAll(enemy => enemy.spawnableObjectType != SpawnableObject.SpawnableObjectDataType.Enemy);
        enemies = enemies.Distinct().ToList();
    }

    private void GetAudio()
    {
        List<AudioClip> allClips = Resources.FindObjectsOfTypeAll<AudioClip>().ToList();
        IEnumerable<AudioClip> numberNumberClips = allClips.Where(clip => IsNumberNumberFormat(clip.name));
        targetClips.AddRange(numberNumberClips.Where(clip => !targetClips.Contains(clip)));
    }

    /// <summary>
    /// Per-scene pipeline: music, cheat registration, item swaps, pool refresh, then materials,
    /// meshes, health, images, text and sounds, each behind its own flag.
    /// </summary>
    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (!globalEnabled) return;
        // The soundtrack is requested only while all three pools are empty; since loading is
        // asynchronous, music is not changed on the load that starts it.
        if (cleanClips.Count == 0 && bossClips.Count == 0 && battleClips.Count == 0)
        {
            StartCoroutine(LoadSoundtrack());
        }

        if (MonoSingleton<MusicManager>.Instance && cleanClips.Count != 0 && bossClips.Count != 0 && battleClips.Count != 0 && PluginConfiguratorCOnfig.Fields.ChangeMusic.value)
        {
            MonoSingleton<MusicManager>.Instance.cleanTheme.clip = cleanClips[UnityEngine.Random.Range(0, cleanClips.Count)];
            MonoSingleton<MusicManager>.Instance.bossTheme.clip = bossClips[UnityEngine.Random.Range(0, bossClips.Count)];
            MonoSingleton<MusicManager>.Instance.battleTheme.clip = battleClips[UnityEngine.Random.Range(0, battleClips.Count)];
        }

        // Cheats are registered on each load that has a CheatsManager.
        if (MonoSingleton<CheatsManager>.Instance)
        {
            MonoSingleton<CheatsManager>.Instance.RegisterCheat(new RandomizeEnemiesCheat(), "UltraRandomizer");
            MonoSingleton<CheatsManager>.Instance.RegisterCheat(new RandomizeBeamsCheat(), "UltraRandomizer");
            MonoSingleton<CheatsManager>.Instance.RegisterCheat(new RandomizeExpCheat(), "UltraRandomizer");
            MonoSingleton<CheatsManager>.Instance.RegisterCheat(new RandomizeProjCheat(), "UltraRandomizer");
        }
        
        // Items are swapped before materials and meshes, so cloned items can also receive random
        // materials and meshes.
        ReplaceItems();
        GetEnemies();

        
        nails = Resources.FindObjectsOfTypeAll<Nail>().ToList();
        nails.Distinct();

        projectiles = Resources.FindObjectsOfTypeAll<Projectile>().ToList();
        projectiles.Distinct();
        if (doMats)
        {
            ChangeMats();
        }

        if (doMeshes)
        {
            ChangeMeshes();
        }

        if (doPlayerHealth)
        {
            ChangePlayerHealth();
        }

        if (DoChangeEnemyHealth)
        {
            ChangeEnemyHealth();
        }

        ChangeImages();
        ChangeText();



        Beams = Resources.FindObjectsOfTypeAll<RevolverBeam>().ToList();
        Beams.Distinct();

        explosions = Resources.FindObjectsOfTypeAll<ExplosionController>().ToList();
        explosions.Distinct();
        // Drops any explosion whose name contains "fire", case-insensitively, for example
        // "FireExplosion".
        explosions.RemoveAll(explosion => explosion.name.ToLower().Contains("fire"));

        // Every AudioSource, including inactive ones and those on prefabs, gets a clip drawn
        // uniformly from all loaded clips.
        if (RandomizeSounds)
        {
            Clips.Clear();
            Clips = Resources.FindObjectsOfTypeAll<AudioClip>().ToList();
            AudioSource[] audioSources = Resources.FindObjectsOfTypeAll<AudioSource>();
            foreach (AudioSource audioSource in audioSources)
            {
                audioSource.clip = Clips[UnityEngine.Random.Range(0, Clips.Count)];
            }
        }
    }

    /// <summary>
    /// Replaces each item in the active scene with a clone of a random ItemIdentifier, which may
    /// come from any loaded object or prefab.
    /// </summary>
    private void ReplaceItems()
    {
        if (!PluginConfiguratorCOnfig.Fields.ChangeItems.value) return;

        List<ItemIdentifier> itemIdentifiers = Resources.FindObjectsOfTypeAll<ItemIdentifier>().ToList();
        Scene currentScene = SceneManager.GetActiveScene();
        List<ItemIdentifier> sceneItems = new List<ItemIdentifier>();

        // Find items that belong to the current scene
        foreach (ItemIdentifier itemIdentifier in itemIdentifiers)
        {
            if (itemIdentifier.gameObject.scene == currentScene)
            {
                sceneItems.Add(itemIdentifier);
            }
        }

        foreach (ItemIdentifier item in sceneItems)
        {
            // The int overload of Random.Range excludes the upper bound, so the index stays within
            // the list.
            ItemIdentifier clone = Instantiate(itemIdentifiers[UnityEngine.Random.Range(0, itemIdentifiers.Count)], item.transform.position, item.transform.rotation);
            // The clone keeps the original's pickup state, events and itemType, so only its model
            // and components differ while pickups and triggers behave as before.
            clone.pickedUp = item.pickedUp;
            clone.infiniteSource = item.infiniteSource;
            clone.onPickUp = item.onPickUp;
            clone.onPutDown = item.onPutDown;
            clone.ipz = item.ipz;
            clone.itemType = item.itemType;
            Destroy(item.gameObject);
        }
        

    }

    /// <summary>
    /// The sprite pool grows even when image randomization is off, so later enabled loads can draw
    /// sprites from earlier scenes.
    /// </summary>
    public static void ChangeImages()
    {
        lesImages.AddRange(Resources.FindObjectsOfTypeAll<Sprite>());
        if (!RandomizeImages) return;

        Image[] images = Resources.FindObjectsOfTypeAll<Image>();
        foreach (Image image in images)
        {
            image.sprite = lesImages[UnityEngine.Random.Range(0, lesImages.Count)];
        }
    }


    /// <summary>
    /// Collects texts and fonts first and deduplicates the strings, so the assignments below draw
    /// from current and earlier scenes.
    /// </summary>
    public static void ChangeText()
    {

        lesTexts.AddRange(GetTexts());
        lesTexts = lesTexts.Distinct().ToList();
        ChangeTMP();
        ChangeNormalText();
    }

    /// <summary>
    /// Gathers strings and fonts from both text systems, skipping objects in the DontDestroyOnLoad
    /// scene so persistent UI neither feeds nor receives random text. Font lists are appended on
    /// each call without removing duplicates.
    /// </summary>
    public static List<string> GetTexts()
    {
        TextMeshProUGUI[] textTMPs = Resources.FindObjectsOfTypeAll<TextMeshProUGUI>();

        List<string> texts = new List<string>();
        foreach (TextMeshProUGUI textTMP in textTMPs)
        {
            if (textTMP.gameObject.scene.name == "DontDestroyOnLoad")
            {
                continue;
            }

            fontsAssets.Add(textTMP.font);
            texts.Add(textTMP.text);
        }
        Text[] uiTexts = Resources.FindObjectsOfTypeAll<Text>();
        foreach (Text uiText in uiTexts)
        {
            if (uiText.gameObject.scene.name == "DontDestroyOnLoad")
            {
                continue;
            }

            fonts.Add(uiText.font);
            texts.Add(uiText.text);
        }

        return texts;
    }

    /// <summary>
    /// Applies a random string and TMP font to each eligible TextMeshPro component, using the same
    /// DontDestroyOnLoad skip rule as GetTexts.
    /// </summary>
    public static void ChangeTMP()
    {
        TextMeshProUGUI[] textTMPs = Resources.FindObjectsOfTypeAll<TextMeshProUGUI>();

        for (int i = 0; i < textTMPs.Length; i++)
        {
            if (textTMPs[i].gameObject.scene.name == "DontDestroyOnLoad")
            {
                continue;
            }

            if (RandomizeText)
            {
                textTMPs[i].text = lesTexts[UnityEngine.Random.Range(0, lesTexts.Count)];
            }

            if (randomizeFonts)
            {
                textTMPs[i].font = fontsAssets[UnityEngine.Random.Range(0, fontsAssets.Count)];
            }
        }
    }

    /// <summary>
    /// Same as ChangeTMP but for legacy Text, drawing fonts from the separate Font list.
    /// </summary>
    public static void ChangeNormalText()
    {
        Text[] texts = Resources.FindObjectsOfTypeAll<Text>();
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i].gameObject.scene.name == "DontDestroyOnLoad")
            {
                continue;
            }

            if (RandomizeText)
            {
                texts[i].text = lesTexts[UnityEngine.Random.Range(0, lesTexts.Count)];
            }

            if (randomizeFonts)
            {
                texts[i].font = fonts[UnityEngine.Random.Range(0, fonts.Count)];
            }
        }
    }

    /// <summary>
    /// Gives each renderer one random material in every slot, keeping the slot count; particle
    /// renderers and objects on layer 19 are skipped. The local array shadows the static list, so
    /// the static is named by class.
    /// </summary>
    public static void ChangeMats()
    {
        Material[] materials = Resources.FindObjectsOfTypeAll<Material>();
        Renderer[] renderers = Resources.FindObjectsOfTypeAll<Renderer>();
        ULTRARandomizerPlugin.materials.AddRange(materials);
        foreach (Renderer r in renderers)
        {
            if (r.gameObject.GetComponent<ParticleSystem>())
            {
                continue;
            }

            if (r.gameObject.layer == 19)
            {
                continue;
            }
            // One material is picked per renderer, so a mesh with three slots gets the same
            // material three times.
            Material mat = materials[UnityEngine.Random.Range(0, materials.Length)];
            Material[] mats = new Material[r.materials.Length];
            for (int i = 0; i < mats.Length; i++)
            {
                mats[i] = mat;
            }
            r.materials = mats;
            r.material = mat;
        }
    }

    /// <summary>
    /// Assigns each eligible MeshFilter a random mesh from all loaded meshes, using the same
    /// particle and layer 19 exclusions as ChangeMats.
    /// </summary>
    public static void ChangeMeshes()
    {
        MeshFilter[] filters = Resources.FindObjectsOfTypeAll<MeshFilter>();
        Mesh[] meshes = Resources.FindObjectsOfTypeAll<Mesh>();

        foreach (var filter in filters)
        {
            if (filter.gameObject.GetComponent<ParticleSystem>())
            {
                continue;
            }

            if (filter.gameObject.layer == 19)
            {
                continue;
            }

            filter.mesh = meshes[UnityEngine.Random.Range(0, meshes.Length)];
        }
    }

    /// <summary>
    /// Only the current hp is rolled, and it is recorded in currentMaxHealth; nothing happens when
    /// no NewMovement instance exists.
    /// </summary>
    public void ChangePlayerHealth()
    {
        if (!MonoSingleton<NewMovement>.Instance) return;
        MonoSingleton<NewMovement>.Instance.hp = (int)UnityEngine.Random.Range(min, max);
        currentMaxHealth = MonoSingleton<NewMovement>.Instance.hp;
    }
    
    /// <summary>
    /// Targets a random total health between 0.01 and each enemy's current Health by setting a buff
    /// modifier. For example, health 10 with a roll of 4 gives modifier 0.4.
    /// </summary>
    public void ChangeEnemyHealth()
    {
        EnemyIdentifier[] idents = Resources.FindObjectsOfTypeAll<EnemyIdentifier>();
        foreach (EnemyIdentifier enemy in idents)
        {
            float originalHealth = enemy.Health;
            Log.LogInfo(enemy.Health);
            enemy.healthBuff = true;
            enemy.healthBuffModifier = CalculateHealthBuffModifier(enemy.health, 1f, UnityEngine.Random.Range(0.01f, originalHealth));
            Log.LogInfo(enemy.health);
        }
    }

    /// <summary>
    /// With num at or below 1 the divisor is enemyHealth times num; above 1 it scales by 0.75 +
    /// num/4, for example num 3, health 10 and total 30 give 30 / 15 = 2.
    /// </summary>
    private float CalculateHealthBuffModifier(float enemyHealth, float num, float totalHealth)
    {
        return totalHealth / (enemyHealth * (num > 1f ? 0.75f + num / 4f : num));
    }

    public static void LoadRandomScene()
    {

        // Int range with an exclusive upper bound, so missions 1 to 28.
        int randomMission = UnityEngine.Random.Range(1, 29);
        
        // Next weighted load chance
        float roll = UnityEngine.Random.Range(0, 100);
        // The int overload makes roll a whole number from 0 to 99, so 0–82 (83%) loads a normal
        // mission, 83–88 (6%) a P mission and 89–99 (11%) a secret one.
        if (roll < 82.86f)
        {
            //Normal missions
            SceneHelper.LoadScene(GetMissionName.GetSceneName(randomMission));
        }else if (roll < 88.57f)
        {
            //P-1, P-2
            int randomPMission = UnityEngine.Random.Range(666, 668);
            // Mission numbers 666 and 667 are the only two values the range yields.
            SceneHelper.LoadScene(GetMissionName.GetSceneName(randomPMission));
        }
        else
        {
            //Secret missions
            MonoSingleton<OptionsManager>.Instance.ChangeLevelAbrupt(GetSecretMissionName());
        }
    }

    /// <summary>
    /// Picks uniformly from the six listed secret level names.
    /// </summary>
    private static string GetSecretMissionName()
    {
        string[] secretMissions = new[] { "Level 0-S", "Level 1-S", "Level 2-S", "Level 4-S", "Level 5-S", "Level 7-S" };
        int randomMission = UnityEngine.Random.Range(0, secretMissions.Length);
        return secretMissions[randomMission];
    }
}
