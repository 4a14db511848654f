/*
 * Checks the plug-in's patches on game components and settings. Each test switches a menu toggle
 * on, builds a level through Level.Load, calls the patched game methods directly, then switches
 * the toggle off before asserting, so a failing assert cannot leave it on. The text tests reseed
 * and refill the pool with Level.Pool, so every swapped text starts with "pool ". They also check
 * that the real texts reached ULTRARandomizerPlugin.lesTexts.
 */
using System.Linq;
using TMPro;
using ULTRARandomizer;
using UnityEngine;
using Xunit;

namespace Tests;

public class PatchTests
{
    /// <summary>
    /// Puts a TextMeshProUGUI on a child of the new component's object, so both the patched code
    /// and the asserts can find it with GetComponentInChildren.
    /// </summary>
    private static T Texted<T>(string name) where T : Component, new()
    {
        T component = Level.Add<T>(name);
        new GameObject(name + " text").AddComponent<TextMeshProUGUI>().transform.parent = component.transform;
        return component;
    }

    [Fact]
    public void GameTextsShowPooledTextsAndPoolTheRealOnes()
    {
        HudMessageReceiver hud = null;
        HudMessage message = null;
        StyleHUD style = null;
        CheatBinds binds = null;
        ScanningStuff scanner = null;
        EnemyInfoPage page = null;
        LevelNamePopup popup = null;
        Level.Set("field.randomizetext", true);
        Level.Load(() =>
        {
            Level.Add<CheatsManager>("Cheats");
            hud = Level.Add<HudMessageReceiver>("Hud");
            hud.text = hud.gameObject.AddComponent<TextMeshProUGUI>();
            message = Level.Add<HudMessage>("Message");
            style = Level.Add<StyleHUD>("Style");
            binds = Level.Add<CheatBinds>("Binds");
            scanner = Texted<ScanningStuff>("Scanner");
            // These text targets are private fields, so they are set by reflection to the texts
            // made here.
            Level.Private(scanner, "readingText", scanner.GetComponentInChildren<TMP_Text>());
            page = Level.Add<EnemyInfoPage>("Page");
            Level.Private(page, "enemyPageTitle", Level.Add<TextMeshProUGUI>("Title"));
            Level.Private(page, "enemyPageContent", Level.Add<TextMeshProUGUI>("Content"));
            popup = Texted<LevelNamePopup>("Popup");
            Level.Private(popup, "layerString", "LAYER 0");
            Level.Private(popup, "nameString", "0-1");
        });
        // Runs after the level is built, so anything the level's start added to lesTexts is
        // cleared. The pool then holds only "pool 0" to "pool 999", drawn with seed 7.
        Level.Pool();
        hud.ShowHudMessage("hud text");
        message.message = "press";
        message.message2 = "to jump";
        message.PlayMessage();
        // Toggled on and straight back off, so the beam cheat ends as it began; only the menu
        // item's shown name, read below, and the real name "Randomize Beams" in the pool matter
        // here.
        Level.Cheat("UltraRandomizer.randomize_beams");
        Level.Cheat("UltraRandomizer.randomize_beams");
        string styleName = style.GetLocalizedName("style.doublekill"), key = binds.ResolveCheatKey("UltraRandomizer.randomize_beams");
        scanner.ScanBook("book text", false, 1);
        page.DisplayInfo(new SpawnableObject { objectName = "Filth", description = "about filth" });
        popup.NameAppear();
        // The boss bar is made after Pool, so its bossName must be pooled, and the enemy type name
        // "GabrielSecond" must reach the pool.
        EnemyIdentifier boss = Level.Add<EnemyIdentifier>("Boss");
        boss.enemyType = EnemyType.GabrielSecond;
        BossHealthBar bar = boss.gameObject.AddComponent<BossHealthBar>();
        Level.Set("field.randomizetext", false);
        TMP_Text cheatName = MonoSingleton<CheatsManager>.Instance.menu["UltraRandomizer.randomize_beams"].item.longName;
        Assert.All(new[] { hud.text.text, message.message, message.message2, cheatName.text, styleName, key, scanner.GetComponentInChildren<TMP_Text>().text, bar.bossName }, text => Assert.StartsWith("pool ", text));
        Assert.All(new[] { "enemyPageTitle", "enemyPageContent" }, field => Assert.StartsWith("pool ", ((TMP_Text)Level.Private(page, field)).text));
        // The popup shows layer and name on separate lines, and each line must be pooled on its
        // own.
        Assert.All(popup.GetComponentInChildren<TMP_Text>().text.Split('\n'), line => Assert.StartsWith("pool ", line));
        // Assert.Subset checks that every original text listed here is now in lesTexts.
        Assert.Subset(ULTRARandomizerPlugin.lesTexts.ToHashSet(), new[] { "hud text", "press", "to jump", "Randomize Beams", "book text", "about filth", "LAYER 0", "GabrielSecond" }.ToHashSet());
    }

    [Fact]
    public void SubtitlesAddAPooledLineToTheChain()
    {
        SubtitleController controller = null;
        Subtitle template = null;
        AudioSource voice = null;
        Level.Set("field.randomizetext", true);
        Level.Load(() =>
        {
            controller = Level.Add<SubtitleController>("Subtitles");
            template = Texted<Subtitle>("Line");
            template.gameObject.SetActive(false);
            Level.Private(controller, "container", controller.transform);
            Level.Private(controller, "subtitleLine", template);
            voice = Level.Add<AudioSource>("Voice");
        });
        Level.Pool();
        controller.DisplaySubtitle("first", voice, false);
        controller.DisplaySubtitle("second", null, false);
        Level.Set("field.randomizetext", false);
        // Resources.FindObjectsOfTypeAll also returns the inactive template, so it is left out;
        // the two calls must have made exactly one line each.
        Subtitle[] lines = Level.InScene<Subtitle>().Where(line => line != template).ToArray();
        Assert.Equal(2, lines.Length);
        Assert.All(lines, line => Assert.StartsWith("pool ", line.GetComponentInChildren<TMP_Text>().text));
        Assert.All(lines, line => Assert.Same(controller.transform, line.transform.parent));
        // Only the first call passed a voice source; the second line is chained after the first,
        // and the controller remembers it as the last.
        Assert.Same(voice, lines[0].distanceCheckObject);
        Assert.Same(lines[1], lines[0].nextInChain);
        Assert.Same(lines[1], Level.Private(controller, "previousSubtitle"));
        Assert.Contains("second", ULTRARandomizerPlugin.lesTexts);
    }

    [Fact]
    public void MusicChangerAndManagerUseThePoolsAndAnEmptyPoolLeavesItsTheme()
    {
        // Four separate clips, so Assert.Same can tell which pool or theme each source ended with;
        // the boss pool stays empty for now.
        AudioClip clean = new AudioClip(), battle = new AudioClip(), boss = new AudioClip(), own = new AudioClip();
        ULTRARandomizerPlugin.cleanClips.Clear();
        ULTRARandomizerPlugin.battleClips.Clear();
        ULTRARandomizerPlugin.bossClips.Clear();
        ULTRARandomizerPlugin.cleanClips.Add(clean);
        ULTRARandomizerPlugin.battleClips.Add(battle);
        MusicManager music = null;
        MusicChanger changer = null;
        Level.Set("field.random.music", true);
        // Zero frames are stepped, so whatever the manager did while being built in the level is
        // what is checked, with its console output captured.
        string log = Level.Log(() => Level.Load(() =>
        {
            GameObject musicObject = new GameObject("Music");
            musicObject.SetActive(false);
            music = musicObject.AddComponent<MusicManager>();
            music.cleanTheme = musicObject.AddComponent<AudioSource>();
            music.battleTheme = musicObject.AddComponent<AudioSource>();
            music.bossTheme = musicObject.AddComponent<AudioSource>();
            music.bossTheme.clip = own;
            musicObject.SetActive(true);
            changer = Level.Add<MusicChanger>("Changer");
            changer.clean = changer.battle = changer.boss = own;
        }, 0));
        Assert.Same(clean, music.cleanTheme.clip);
        Assert.Same(battle, music.battleTheme.clip);
        // The empty boss pool leaves the boss theme on its own clip and logs the message asserted
        // next.
        Assert.Same(own, music.bossTheme.clip);
        Assert.Contains("AudioSource or AudioClip list is null or empty.", log);

        // Even though the changer asks for its own clip on every theme, the now-filled boss pool
        // supplies the boss clip.
        ULTRARandomizerPlugin.bossClips.Add(boss);
        changer.Change();
        Level.Set("field.random.music", false);
        Assert.Same(clean, music.cleanTheme.clip);
        Assert.Same(boss, music.bossTheme.clip);
    }

    [Fact]
    public void WeaponVariantsAreRandomWhileOn()
    {
        PrefsManager prefs = new PrefsManager();
        prefs.ints["weapon.rev0"] = 7;
        prefs.ints["difficulty"] = 3;
        Assert.Equal(7, prefs.GetInt("weapon.rev0"));
        // The stored 7 reads back unchanged before the toggle. With the toggle on, a weapon key
        // reads 0 to 2, and the difficulty key keeps its stored 3.
        Level.Set("fields.random.weapons", true);
        int variant = prefs.GetInt("weapon.rev0");
        int difficulty = prefs.GetInt("difficulty");
        Level.Set("fields.random.weapons", false);
        Assert.InRange(variant, 0, 2);
        Assert.Equal(3, difficulty);
    }
}
