/*
 * Tests startup and scene-level switches of the randomizer plugin: the config menu and Harmony
 * patches set up at start, reloading the static option flags from saved config fields, the global
 * off switch, and random level selection from a button and on level exit. Options are changed
 * through Level.Set and Level.Field by guid and put back at the end of each test, because all
 * tests share one plugin instance and its static state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using PluginConfig.API;
using PluginConfig.API.Fields;
using PluginConfig.API.Functionals;
using TMPro;
using ULTRARandomizer;
using ULTRARandomizer.PluginConfiguratorCOnfig;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

namespace Tests;

public class StartTests
{
    [Fact]
    public void StartBuildsTheMenuWithEachPanelUnderItsOwnGuidAndAppliesEveryPatch()
    {
        Assert.Equal("Randomizer", Level.Menu.rootPanel.displayName);
        // The set holds the declaring type of each prefix and postfix currently applied through
        // Harmony.
        HashSet<Type> applied = Harmony.GetAllPatchedMethods().Select(Harmony.GetPatchInfo)
            .SelectMany(info => info.Prefixes.Concat(info.Postfixes)).Select(patch => patch.PatchMethod.DeclaringType).ToHashSet();
        Type[] declared = typeof(ULTRARandomizerPlugin).Assembly.GetTypes().Where(t => t.IsDefined(typeof(HarmonyPatch))).ToArray();
        // The plugin assembly declares 26 patch classes, and each one must have at least one patch
        // applied.
        Assert.Equal(26, declared.Length);
        Assert.All(declared, patchClass => Assert.Contains(patchClass, applied));
        Assert.Equal("beam randomizer", Level.Field<ConfigPanel>("panel.beamrandomizer").displayName);
        Assert.Equal("explosion randomizer", Level.Field<ConfigPanel>("panel.explosionrandomizer").displayName);
    }

    [Fact]
    public void SavedSettingsSeedTheFlagsAtTheNextStart()
    {
        // Toggle guids and flag names are paired by index, so both arrays must keep the same
        // order.
        string[] toggles = { "field.enabled", "field.levelrandomize", "field.enemyhealthrandom", "field.playerhealthrandom", "field.randomizetext", "field.randomizemeshes", "field.randomizemats", "field.randomizesounds", "field.randomizefonts", "field.random.images" };
        FieldInfo[] flags = new[] { "globalEnabled", "randomizeLevelOnExit", "DoChangeEnemyHealth", "doPlayerHealth", "RandomizeText", "doMeshes", "doMats", "RandomizeSounds", "randomizeFonts", "RandomizeImages" }
            .Select(typeof(ULTRARandomizerPlugin).GetField).ToArray();
        Level.Load(() => { });
        // Each saved toggle is flipped away from its starting value, so restoring defaults would
        // fail the check.
        Array.ForEach(toggles, guid => Level.Field<BoolField>(guid).Toggle());
        Level.Field<FloatField>("field.miniumumhealth").Edit(5f);
        Level.Field<FloatField>("field.maximumhealth").Edit(50f);
        bool[] saved = toggles.Select(guid => Level.Field<BoolField>(guid).value).ToArray();
        // The static flags are flipped and the limits set to 1, so only Fields.SetFields reading
        // the config can give back the saved values.
        Array.ForEach(flags, flag => flag.SetValue(null, !(bool)flag.GetValue(null)));
        ULTRARandomizerPlugin.min = ULTRARandomizerPlugin.max = 1f;

        Fields.SetFields();

        Assert.Equal(saved, flags.Select(flag => (bool)flag.GetValue(null)));
        Assert.Equal(5f, ULTRARandomizerPlugin.min);
        Assert.Equal(50f, ULTRARandomizerPlugin.max);
        // Toggling again and editing the limits back to 0 and 100 returns the shared config to its
        // starting state.
        Array.ForEach(toggles, guid => Level.Field<BoolField>(guid).Toggle());
        Level.Field<FloatField>("field.miniumumhealth").Edit(0f);
        Level.Field<FloatField>("field.maximumhealth").Edit(100f);
    }

    [Fact]
    public void DisabledLeavesSceneLoadsAndPatchesAlone()
    {
        Level.Pool();
        Level.Set("field.randomizetext", true);
        Level.Set("field.random.images", true);
        // With the global switch off, the text and image options switched on above must have no
        // effect.
        Level.Set("field.enabled", false);
        TextMeshProUGUI title = null;
        HudMessageReceiver hud = null;
        Image icon = null;
        new Sprite();
        Level.Load(() =>
        {
            Level.Add<CheatsManager>("Cheats");
            title = Level.Add<TextMeshProUGUI>("Title");
            title.text = "Title";
            hud = Level.Add<HudMessageReceiver>("Hud");
            hud.text = title;
            icon = Level.Add<Image>("Icon");
        });
        // No cheats are registered, the text and sprite stay as built, and the HUD message shows
        // as written.
        Assert.Empty(MonoSingleton<CheatsManager>.Instance.menu);
        Assert.Equal("Title", title.text);
        Assert.Null(icon.sprite);
        hud.ShowHudMessage("Hello");
        Assert.Equal("Hello", title.text);
        // The global switch goes back on before the other two options are switched off.
        Level.Set("field.enabled", true);
        Level.Set("field.random.images", false);
        Level.Set("field.randomizetext", false);
    }

    [Fact]
    public void GoToRandomLevelLoadsAMissionAPOrASecretMission()
    {
        // Seed 15 and a hundred clicks give a spread of picks; the pattern allows Level 1 to 28,
        // P-1, P-2 and the secret levels 0, 1, 2, 4, 5 and 7.
        Random.InitState(15);
        HashSet<string> seen = new HashSet<string>();
        Level.Load(() => Level.Add<OptionsManager>("Options"));
        for (int i = 0; i < 100; i++)
        {
            Level.Field<ButtonField>("button.randomlevel").Click();
            seen.Add(SceneManager.GetActiveScene().name);
        }
        Assert.All(seen, name => Assert.Matches(@"^Level ([1-9]|1\d|2[0-8]|P-[12]|[012457]-S)$", name));
        // With this seed, a prime level, a secret level and a plain mission must each come up at
        // least once.
        Assert.Contains(seen, name => name.StartsWith("Level P-"));
        Assert.Contains(seen, name => name.EndsWith("-S"));
        Assert.Contains(seen, name => !name.Contains('-'));
    }

    [Fact]
    public void RandomLevelOnExitReplacesTheNextLevel()
    {
        FinalRank rank = null;
        Level.Load(() =>
        {
            rank = Level.Add<FinalRank>("Rank");
            rank.targetLevelName = "Level 0-2";
            Level.Add<OptionsManager>("Options");
        });
        rank.LevelChange();
        // With the option off, LevelChange goes to the rank's target level.
        Assert.Equal("Level 0-2", SceneManager.GetActiveScene().name);
        Level.Set("field.levelrandomize", true);
        rank.LevelChange();
        // With the option on, both LevelChange and RanklessNextLevel go to a random level instead
        // of the target.
        Assert.Matches("^Level (\\d+|P-.|.-S)$", SceneManager.GetActiveScene().name);
        rank.RanklessNextLevel();
        Assert.Matches("^Level (\\d+|P-.|.-S)$", SceneManager.GetActiveScene().name);
        Level.Set("field.levelrandomize", false);
    }
}
