/*
 * Tests that build small scenes and check that the plugin randomizes their contents: soundtrack
 * pools, cheat registration, items, materials, meshes, player and enemy health, sprites, texts,
 * fonts and audio clips. Each test builds its objects inside the callback passed to Level.Load and
 * switches plugin options through Level.Set by field guid. The tests share the plugin's static
 * pools and flags, so a test that switches an option on switches it off again, and the health test
 * puts the limits back to 0 and 100. Tests that depend on which item, material or font is picked
 * fix Unity's random seed first.
 */
using System;
using System.Linq;
using PluginConfig.API.Fields;
using TMPro;
using ULTRARandomizer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Tests;

public class SceneLoadTests
{
    [Fact]
    public void SoundtrackKeysFillThePoolsAndALaterLoadPlaysThem()
    {
        // The three pools are static and filled by earlier loads, so they are emptied here and can
        // afterwards hold only the two clips created below.
        ULTRARandomizerPlugin.cleanClips.Clear();
        ULTRARandomizerPlugin.battleClips.Clear();
        ULTRARandomizerPlugin.bossClips.Clear();
        AudioClip first = new AudioClip(), second = new AudioClip();
        // Only the keys "soundtrack 0-1" and "soundtrack 1-1" get a song, so the load must log the
        // missing keys, such as 0-2, and go on instead of stopping.
        new SoundtrackSong { name = "soundtrack 0-1", clips = { first } };
        new SoundtrackSong { name = "soundtrack 1-1", clips = { second } };
        string log = Level.Log(() => Level.Load(() => { }, 3));
        Assert.Contains("Failed to load prefab with key: soundtrack 0-2", log);
        // Assert.Subset passes when each pool holds nothing but the two registered clips, so the
        // clean, battle and boss pools are all drawn from the same set of songs.
        Assert.All(new[] { ULTRARandomizerPlugin.cleanClips, ULTRARandomizerPlugin.battleClips, ULTRARandomizerPlugin.bossClips },
            pool => Assert.Subset(pool.ToHashSet(), new[] { first, second }.ToHashSet()));

        // Music randomizing is on only around this second load, so the themes are filled in by the
        // load itself and not by toggling the option.
        Level.Set("field.random.music", true);
        MusicManager music = null;
        Level.Load(() =>
        {
            music = Level.Add<MusicManager>("Music");
            music.cleanTheme = music.gameObject.AddComponent<AudioSource>();
            music.battleTheme = music.gameObject.AddComponent<AudioSource>();
            music.bossTheme = music.gameObject.AddComponent<AudioSource>();
        });
        Level.Set("field.random.music", false);
        Assert.All(new[] { music.cleanTheme, music.battleTheme, music.bossTheme }, theme => Assert.Contains(theme.clip, new[] { first, second }));
    }

    [Fact]
    public void CheatsAreRegisteredAndToggleTheirFlags()
    {
        // Loading a scene that holds a CheatsManager is what registers the cheats.
        Level.Load(() => Level.Add<CheatsManager>("Cheats"));
        (string id, Func<bool> flag)[] cheats =
        {
            ("UltraRandomizer.randomize_enemies", () => ULTRARandomizerPlugin.RandomizeEnemies),
            ("UltraRandomizer.randomize_beams", () => ULTRARandomizerPlugin.RandomizeBeams),
            ("UltraRandomizer.randomize_explosions", () => ULTRARandomizerPlugin.RandomizeExplosions),
            ("UltraRandomizer.randomize_projectiles", () => ULTRARandomizerPlugin.RandomizeProj)
        };
        // Exactly four entries are expected, one for each id in the table above.
        Assert.Equal(4, MonoSingleton<CheatsManager>.Instance.menu.Count);
        foreach ((string id, Func<bool> flag) in cheats)
        {
            Assert.Equal("UltraRandomizer", MonoSingleton<CheatsManager>.Instance.menu[id].category);
            Level.Cheat(id);
            Assert.True(flag());
            // Each cheat is used twice, so its flag is checked both ways and is left off for later
            // tests.
            Level.Cheat(id);
            Assert.False(flag());
        }
    }

    [Fact]
    public void ItemsOfTheSceneAreReplacedInPlaceKeepingTheirState()
    {
        // The Soap prefab sits outside the scene but is a possible replacement; key and skull stay
        // null until the build callback runs.
        ItemIdentifier prefab = Level.Prefab<ItemIdentifier>("Soap"), key = null, skull = null;
        UnityEvent pickUp = new UnityEvent();
        Level.Set("field.random.items", true);
        // With seed 16 the key becomes a Soap clone and the skull a clone of the blue key, which
        // the asserts below rely on.
        Random.InitState(16);
        Level.Load(() =>
        {
            key = Level.Add<ItemIdentifier>("Blue key", new Vector3(1f, 2f, 3f));
            key.pickedUp = key.infiniteSource = true;
            key.onPickUp = pickUp;
            key.itemType = 4;
            skull = Level.Add<ItemIdentifier>("Red skull", new Vector3(5f, 0f, 5f));
        });
        Level.Set("field.random.items", false);
        // Unity's bool conversion of a destroyed object is false, so both originals must be gone,
        // while the Soap prefab survives because it is copied, not moved.
        Assert.False(key || skull);
        Assert.True(prefab);
        ItemIdentifier[] copies = Level.InScene<ItemIdentifier>().ToArray();
        Assert.Equal(new[] { "Soap(Clone)", "Blue key(Clone)" }, copies.Select(c => c.name));
        Assert.Equal(new Vector3(1f, 2f, 3f), copies[0].transform.position);
        // The flags, event and item type come from the key that was replaced, not from the Soap
        // prefab.
        Assert.True(copies[0].pickedUp && copies[0].infiniteSource);
        Assert.Same(pickUp, copies[0].onPickUp);
        Assert.Equal(4, copies[0].itemType);
        Assert.Equal(new Vector3(5f, 0f, 5f), copies[1].transform.position);
        // The second copy is a clone of the blue key, yet pickedUp is false because the state
        // comes from the skull it replaced.
        Assert.False(copies[1].pickedUp);
    }

    [Fact]
    public void MaterialsChangeAtOnceAndOnLoadButNotParticlesOrLayer19()
    {
        // A fixed seed and a hundred spare materials make it very unlikely that a random pick
        // hands back the material a renderer already had.
        Random.InitState(9);
        for (int i = 0; i < 100; i++)
        {
            new Material();
        }
        Material wallMaterial = new Material(), otherMaterial = new Material();
        Renderer wall = null, smoke = null, hidden = null;
        Action build = () =>
        {
            wall = Level.Add<Renderer>("Wall");
            wall.materials = new[] { wallMaterial, otherMaterial };
            smoke = Level.Add<Renderer>("Smoke");
            smoke.gameObject.AddComponent<ParticleSystem>();
            smoke.material = wallMaterial;
            hidden = Level.Add<Renderer>("Hidden");
            // Layer 19 and a ParticleSystem on the same object are the two cases the randomizer
            // must skip.
            hidden.gameObject.layer = 19;
            hidden.material = wallMaterial;
        };
        Level.Load(build);
        // Switching the option on changes the loaded scene at once, without a new load.
        Level.Set("field.randomizemats", true);
        // One material is picked per renderer and put into every slot, so both slots end up
        // holding the same object.
        Assert.Same(wall.materials[0], wall.materials[1]);
        Assert.Same(wallMaterial, smoke.material);
        Assert.Same(wallMaterial, hidden.material);

        Material shown = wall.material;
        // Under the option, a material change on an EnemySimplifier leaves the renderer with a
        // material other than the one passed in.
        wall.gameObject.AddComponent<EnemySimplifier>().ChangeMaterialNew(EnemySimplifier.MaterialState.enraged, shown);
        Assert.NotSame(shown, wall.material);

        // Every material is destroyed, and Engine.Step lets the destruction take effect before the
        // next load.
        Array.ForEach(Resources.FindObjectsOfTypeAll<Material>(), Object.Destroy);
        Engine.Step();
        // After the wipe this is the only material left, so the pool rebuilt on the next load can
        // only hand out this one, which is why the wall's second slot must be it.
        Material late = new Material();
        Level.Load(build);
        Level.Set("field.randomizemats", false);
        Assert.Same(late, wall.materials[1]);
    }

    [Fact]
    public void MeshesChangeWhenToggledOnAndOnLoadAndStayWhenToggledOff()
    {
        // Seed 8 and a hundred spare meshes give the randomizer a pool to pick from.
        Random.InitState(8);
        for (int i = 0; i < 100; i++)
        {
            new Mesh();
        }
        MeshFilter rock = null, smoke = null, hidden = null;
        Action build = () =>
        {
            rock = Level.Add<MeshFilter>("Rock");
            smoke = Level.Add<MeshFilter>("Smoke");
            smoke.gameObject.AddComponent<ParticleSystem>();
            hidden = Level.Add<MeshFilter>("Hidden");
            hidden.gameObject.layer = 19;
        };
        Level.Load(build);
        Level.Set("field.randomizemeshes", true);
        // Only the plain rock gets a mesh; the particle object and the layer 19 object keep none.
        Assert.NotNull(rock.mesh);
        Assert.Null(smoke.mesh);
        Assert.Null(hidden.mesh);
        // A load while the option is on gives the new rock a mesh too.
        Level.Load(build);
        Mesh mesh = rock.mesh;
        Assert.NotNull(mesh);
        Level.Set("field.randomizemeshes", false);
        // Switching the option off does not restore anything: the rock keeps its random mesh.
        Assert.Same(mesh, rock.mesh);
    }

    [Fact]
    public void PlayerHealthIsRolledOnLoadAndRespawnAndCapsHeals()
    {
        // Limits of 10 and 20 make the expected range easy to check.
        Level.Field<FloatField>("field.miniumumhealth").Edit(10f);
        Level.Field<FloatField>("field.maximumhealth").Edit(20f);
        Level.Set("field.playerhealthrandom", true);
        Level.Load(() => { });
        NewMovement player = null;
        Level.Load(() => player = Level.Add<NewMovement>("Player"));
        // The roll lands from 10 to 19, so the maximum of 20 itself is never expected, and the
        // result is stored as the current maximum.
        Assert.InRange(player.hp, 10, 19);
        Assert.Equal(player.hp, ULTRARandomizerPlugin.currentMaxHealth);
        // Respawning rolls again within the same limits and updates the stored maximum.
        player.Respawn();
        Assert.InRange(player.hp, 10, 19);
        Assert.Equal(player.hp, ULTRARandomizerPlugin.currentMaxHealth);
        player.hp = 5;
        player.GetHealth(2);
        // A heal of 2 from 5 stays under the cap and gives exactly 7.
        Assert.Equal(7, player.hp);
        player.GetHealth(20);
        // A heal of 20 is capped at the rolled maximum instead of the game's usual limit.
        Assert.Equal(ULTRARandomizerPlugin.currentMaxHealth, player.hp);
        Level.Set("field.playerhealthrandom", false);
        // The limits go back to 0 and 100 because later tests share these config fields.
        Level.Field<FloatField>("field.miniumumhealth").Edit(0f);
        Level.Field<FloatField>("field.maximumhealth").Edit(100f);
    }

    [Fact]
    public void EnemyHealthIsBuffedToBelowItsOwn()
    {
        EnemyIdentifier enemy = null;
        Level.Set("field.enemyhealthrandom", true);
        Level.Load(() =>
        {
            enemy = Level.Add<EnemyIdentifier>("Filth");
            enemy.health = 50f;
        });
        Level.Set("field.enemyhealthrandom", false);
        Assert.True(enemy.healthBuff);
        // Starting from 50, the buffed health must land above zero and below the enemy's own 50.
        Assert.InRange(enemy.Health, 0.0099f, 49.99f);
    }

    [Fact]
    public void ImagesGetRandomSpritesWhenToggledAndOnLoad()
    {
        // One sprite exists so the randomizer has something to assign.
        new Sprite();
        Image icon = null;
        Action build = () => icon = Level.Add<Image>("Icon");
        Level.Load(build);
        Level.Set("field.random.images", true);
        Assert.NotNull(icon.sprite);
        Level.Load(build);
        Level.Set("field.random.images", false);
        Assert.NotNull(icon.sprite);
    }

    [Fact]
    public void TextsOutsideDontDestroyOnLoadGetPooledTexts()
    {
        TextMeshProUGUI kept = Level.Add<TextMeshProUGUI>("Kept"), title = null;
        kept.text = "kept";
        // The kept text is marked DontDestroyOnLoad before the load, so the randomizer must leave
        // it alone.
        Object.DontDestroyOnLoad(kept);
        Text label = null;
        Action build = () =>
        {
            title = Level.Add<TextMeshProUGUI>("Title");
            title.text = "title";
            label = Level.Add<Text>("Label");
            label.text = "label";
        };
        Level.Load(build);
        // The asserts expect each new text to start with "pool ", so the pool filled here is where
        // replacement texts come from.
        Level.Pool();
        Level.Set("field.randomizetext", true);
        Assert.StartsWith("pool ", title.text);
        Assert.StartsWith("pool ", label.text);
        // The scene's own text is also collected into lesTexts while the scene is randomized.
        Assert.Contains("title", ULTRARandomizerPlugin.lesTexts);
        Level.Load(build);
        Level.Set("field.randomizetext", false);
        Assert.StartsWith("pool ", title.text);
        Assert.StartsWith("pool ", label.text);
        Assert.Equal("kept", kept.text);
        Object.Destroy(kept.gameObject);
    }

    [Fact]
    public void TextsGetFontsCollectedFromTheLevelWhenToggledAndOnLoad()
    {
        // The font pools are static, so they are emptied; with seed 3 the title and label each get
        // the other font collected from the same level.
        Random.InitState(3);
        ULTRARandomizerPlugin.fontsAssets.Clear();
        ULTRARandomizerPlugin.fonts.Clear();
        TMP_FontAsset tmpFont = new TMP_FontAsset(), otherTmpFont = new TMP_FontAsset();
        Font font = new Font(), otherFont = new Font();
        TextMeshProUGUI title = null;
        Text label = null;
        Action build = () =>
        {
            title = Level.Add<TextMeshProUGUI>("Title");
            title.font = tmpFont;
            Level.Add<TextMeshProUGUI>("Other title").font = otherTmpFont;
            label = Level.Add<Text>("Label");
            label.font = font;
            Level.Add<Text>("Other label").font = otherFont;
        };
        Level.Load(build);
        Level.Set("field.randomizefonts", true);
        Assert.Same(otherTmpFont, title.font);
        Assert.Same(otherFont, label.font);
        Level.Load(build);
        Level.Set("field.randomizefonts", false);
        // After a reload with the option on, the freshly built title and label no longer keep the
        // fonts they were built with.
        Assert.NotSame(tmpFont, title.font);
        Assert.NotSame(font, label.font);
    }

    [Fact]
    public void AudioSourcesGetRandomClipsOnLoadAndWhenPlayed()
    {
        // One clip exists so the load has a clip to hand out.
        new AudioClip();
        AudioSource speaker = null;
        Level.Set("field.randomizesounds", true);
        Level.Load(() => speaker = Level.Add<AudioSource>("Speaker"));
        Assert.NotNull(speaker.clip);
        AudioClip own = new AudioClip();
        speaker.clip = own;
        // Playing the source swaps the clip set just before for one from the plugin's Clips list.
        speaker.Play();
        Level.Set("field.randomizesounds", false);
        Assert.NotSame(own, speaker.clip);
        Assert.Contains(speaker.clip, ULTRARandomizerPlugin.Clips);
    }
}
