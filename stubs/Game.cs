// Stand-in for the host game's own types (global namespace, as in the game): each holds the fields
// the plug-in touches, and each method the plug-in patches or calls does the game's plain small
// job. Patched methods are NoInlining, so a patch is never bypassed. Not the game.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance { get; private set; }

    private void Awake()
    {
        Instance = (T)this;
    }
}

public class NewMovement : MonoSingleton<NewMovement>
{
    public int hp = 100;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetHealth(int health)
    {
        hp = Math.Min(100, hp + health);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Respawn()
    {
        hp = 100;
    }
}

public enum EnemyType
{
    Filth,
    GabrielSecond,
    Idol
}

public class EnemyIdentifier : MonoBehaviour
{
    public GameObject activateOnDeath;
    public UnityEvent onDeath;
    public bool sandified, puppet, usingDoor, madness, ignorePlayer, ignoredByEnemies, attackEnemies, dontCountAsKills;
    public Transform target;
    public EnemyType enemyType;
    public bool isBoss;
    public float health;
    public bool healthBuff;
    public float healthBuffModifier = 1f;
    public bool blessed;

    public float Health => healthBuff ? health * healthBuffModifier : health;

    public string FullName => enemyType.ToString();

    public void Bless()
    {
        blessed = true;
    }

    public void Unbless()
    {
        blessed = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DeliverDamage(float multiplier)
    {
        health -= multiplier;
    }
}

public class Idol : MonoBehaviour
{
    public EnemyIdentifier target;
}

public class ActivateNextWave : MonoBehaviour
{
}

public class Machine : MonoBehaviour
{
    public bool dontDie;
}

public class BossHealthBar : MonoBehaviour
{
    public string bossName;

    public EnemyIdentifier source => GetComponent<EnemyIdentifier>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        if (string.IsNullOrEmpty(bossName))
        {
            bossName = source.FullName;
        }
    }
}

public class GoreZone : MonoBehaviour
{
}

public class SpawnableObject : ScriptableObject
{
    public string objectName, description;
    public GameObject gameObject;
    public SpawnableObjectDataType spawnableObjectType;

    public enum SpawnableObjectDataType
    {
        Object,
        Enemy
    }
}

public enum LMD
{
    Environment
}

public static class LayerMaskDefaults
{
    public static int Get(LMD mask) => 1 << (int)mask;
}

public class EnemySpawnRadius : MonoBehaviour
{
    public GameObject[] spawnables;
    public float minimumDistance, maximumDistance, spawnCooldown;
    public bool spawnAsPuppets;
    private List<GameObject> spawnedObjects = new List<GameObject>();
    private List<EnemyIdentifier> currentEnemies = new List<EnemyIdentifier>();
    private float cooldown;
    private GoreZone gz;

    private void Awake()
    {
        gz = GetComponentInParent<GoreZone>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnEnemy()
    {
        GameObject spawned = Instantiate(spawnables[UnityEngine.Random.Range(0, spawnables.Length)], transform.position, Quaternion.identity);
        spawnedObjects.Add(spawned);
        currentEnemies.Add(spawned.GetComponentInChildren<EnemyIdentifier>());
        cooldown = spawnCooldown;
    }
}

public class EnemySimplifier : MonoBehaviour
{
    public enum MaterialState
    {
        normal,
        enraged
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ChangeMaterialNew(MaterialState stateToTarget, Material newMaterial)
    {
        GetComponent<Renderer>().material = newMaterial;
    }
}

public class UnlockBestiary : MonoBehaviour
{
    /// <summary>The game unlocks the enemy's bestiary entry here.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
    }
}

public class Nail : MonoBehaviour
{
    public GameObject sourceWeapon, nbc;
    public Vector3 originalVelocity;
    public string weaponType;
    public bool sawblade, enemy;

    public void ForceCheckSawbladeRicochet()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
    }
}

public class RevolverBeam : MonoBehaviour
{
    public Transform target;
    public Vector3 alternateStartPoint;
    public GameObject sourceWeapon;
    public EnemyType ignoreEnemyType;
    public string[] attributes;
    public int beamType;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
    }
}

public class ExplosionController : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
    }
}

public class Projectile : MonoBehaviour
{
    public EnemyType safeEnemyType;
    public string weaponType;
    public float turnSpeed, turningSpeedMultiplier = 1f;
    public GameObject sourceWeapon;
    public bool playerBullet, friendly;
    public List<EnemyIdentifier> alreadyHitEnemies = new List<EnemyIdentifier>();
    public Transform target;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
    }
}

public class ItemIdentifier : MonoBehaviour
{
    public bool pickedUp, infiniteSource;
    public UnityEvent onPickUp, onPutDown;
    public GameObject[] ipz;
    public int itemType;
}

public class MusicManager : MonoSingleton<MusicManager>
{
    public AudioSource cleanTheme, bossTheme, battleTheme;

    /// <summary>The game starts its themes here.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnEnable()
    {
    }
}

public class MusicChanger : MonoBehaviour
{
    public AudioClip clean, battle, boss;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Change()
    {
        MusicManager manager = MonoSingleton<MusicManager>.Instance;
        manager.cleanTheme.clip = clean;
        manager.battleTheme.clip = battle;
        manager.bossTheme.clip = boss;
    }
}

public class SoundtrackSong : ScriptableObject
{
    public List<AudioClip> clips = new List<AudioClip>();
}

public enum StatePersistenceMode
{
    Persistent
}

public interface ICheat
{
    string LongName { get; }
    string Identifier { get; }
    string ButtonEnabledOverride { get; }
    string ButtonDisabledOverride { get; }
    string Icon { get; }
    bool IsActive { get; }
    bool DefaultState { get; }
    StatePersistenceMode PersistenceMode { get; }
    void Enable();
    void Disable();
    void Update();
}

public class CheatMenuItem : MonoBehaviour
{
    public TMP_Text longName;
}

public class CheatsManager : MonoSingleton<CheatsManager>
{
    /// <summary>The cheats menu, by identifier: each cheat, its category and its menu item.</summary>
    public readonly Dictionary<string, (ICheat cheat, string category, CheatMenuItem item)> menu = new Dictionary<string, (ICheat, string, CheatMenuItem)>();

    public void RegisterCheat(ICheat cheat, string category)
    {
        CheatMenuItem item = new GameObject(cheat.Identifier).AddComponent<CheatMenuItem>();
        item.longName = item.gameObject.AddComponent<TextMeshProUGUI>();
        menu[cheat.Identifier] = (cheat, category, item);
        UpdateCheatState(item, cheat);
    }

    /// <summary>A press on the cheat's button in the cheats menu.</summary>
    public void ToggleCheat(string identifier)
    {
        (ICheat cheat, string _, CheatMenuItem item) = menu[identifier];
        if (cheat.IsActive)
        {
            cheat.Disable();
        }
        else
        {
            cheat.Enable();
        }
        UpdateCheatState(item, cheat);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCheatState(CheatMenuItem item, ICheat cheat)
    {
        item.longName.text = cheat.LongName;
    }
}

public class CheatBinds : MonoBehaviour
{
    public readonly Dictionary<string, string> binds = new Dictionary<string, string>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string ResolveCheatKey(string cheatIdentifier) => binds.TryGetValue(cheatIdentifier, out string key) ? key : null;
}

public class HudMessageReceiver : MonoBehaviour
{
    public TMP_Text text;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowHudMessage(string newmessage)
    {
        text.text = newmessage;
    }
}

public class HudMessage : MonoBehaviour
{
    public string message, message2;

    /// <summary>The game shows message and message2 on the HUD here.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayMessage()
    {
    }
}

public class StyleHUD : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetLocalizedName(string id) => id;
}

public class Subtitle : MonoBehaviour
{
    public AudioSource distanceCheckObject;
    public Subtitle nextInChain;

    /// <summary>The game shows this line, then the next in the chain.</summary>
    public void ContinueChain()
    {
    }
}

public class SubtitleController : MonoBehaviour
{
    private Transform container;
    private Subtitle subtitleLine;
    private Subtitle previousSubtitle;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DisplaySubtitle(string caption, AudioSource audioSource, bool ignoreSetting)
    {
        Subtitle line = Instantiate(subtitleLine, container, true);
        line.GetComponentInChildren<TMP_Text>().text = caption;
        line.gameObject.SetActive(true);
    }
}

public class ScanningStuff : MonoBehaviour
{
    private TMP_Text readingText;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ScanBook(string text, bool noScan, int instanceId)
    {
        readingText.text = text;
    }
}

public class EnemyInfoPage : MonoBehaviour
{
    private TMP_Text enemyPageTitle, enemyPageContent;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DisplayInfo(SpawnableObject source)
    {
        enemyPageTitle.text = source.objectName;
        enemyPageContent.text = source.description;
    }
}

public class LevelNamePopup : MonoBehaviour
{
    private string layerString, nameString;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void NameAppear()
    {
        GetComponentInChildren<TMP_Text>().text = layerString + "\n" + nameString;
    }
}

public class FinalRank : MonoBehaviour
{
    public string targetLevelName;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LevelChange()
    {
        SceneHelper.LoadScene(targetLevelName);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RanklessNextLevel()
    {
        SceneHelper.LoadScene(targetLevelName);
    }
}

public static class SceneHelper
{
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}

public static class GetMissionName
{
    /// <summary>Mission n is "Level n"; 666 and 667 are P-1 and P-2.</summary>
    public static string GetSceneName(int missionNum) => missionNum >= 666 ? "Level P-" + (missionNum - 665) : "Level " + missionNum;
}

public class OptionsManager : MonoSingleton<OptionsManager>
{
    public void ChangeLevelAbrupt(string scene)
    {
        SceneHelper.LoadScene(scene);
    }
}

public class PrefsManager
{
    public readonly Dictionary<string, int> ints = new Dictionary<string, int>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
}
