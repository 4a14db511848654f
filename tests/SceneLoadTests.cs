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
        ULTRARandomizerPlugin.cleanClips.Clear();
        ULTRARandomizerPlugin.battleClips.Clear();
        ULTRARandomizerPlugin.bossClips.Clear();
        AudioClip first = new AudioClip(), second = new AudioClip();
        new SoundtrackSong { name = "soundtrack 0-1", clips = { first } };
        new SoundtrackSong { name = "soundtrack 1-1", clips = { second } };
        string log = Level.Log(() => Level.Load(() => { }, 3));
        Assert.Contains("Failed to load prefab with key: soundtrack 0-2", log);
        Assert.All(new[] { ULTRARandomizerPlugin.cleanClips, ULTRARandomizerPlugin.battleClips, ULTRARandomizerPlugin.bossClips },
            pool => Assert.Subset(pool.ToHashSet(), new[] { first, second }.ToHashSet()));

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
        Level.Load(() => Level.Add<CheatsManager>("Cheats"));
        (string id, Func<bool> flag)[] cheats =
        {
            ("UltraRandomizer.randomize_enemies", () => ULTRARandomizerPlugin.RandomizeEnemies),
            ("UltraRandomizer.randomize_beams", () => ULTRARandomizerPlugin.RandomizeBeams),
            ("UltraRandomizer.randomize_explosions", () => ULTRARandomizerPlugin.RandomizeExplosions),
            ("UltraRandomizer.randomize_projectiles", () => ULTRARandomizerPlugin.RandomizeProj)
        };
        Assert.Equal(4, MonoSingleton<CheatsManager>.Instance.menu.Count);
        foreach ((string id, Func<bool> flag) in cheats)
        {
            Assert.Equal("UltraRandomizer", MonoSingleton<CheatsManager>.Instance.menu[id].category);
            Level.Cheat(id);
            Assert.True(flag());
            Level.Cheat(id);
            Assert.False(flag());
        }
    }

    [Fact]
    public void ItemsOfTheSceneAreReplacedInPlaceKeepingTheirState()
    {
        ItemIdentifier prefab = Level.Prefab<ItemIdentifier>("Soap");
        ItemIdentifier item = null;
        UnityEvent pickUp = new UnityEvent();
        Level.Set("field.random.items", true);
        Level.Load(() =>
        {
            item = Level.Add<ItemIdentifier>("Skull", new Vector3(1f, 2f, 3f));
            item.pickedUp = item.infiniteSource = true;
            item.onPickUp = pickUp;
            item.itemType = 4;
        });
        Level.Set("field.random.items", false);
        Assert.False(item);
        Assert.True(prefab);
        ItemIdentifier copy = Assert.Single(Level.InScene<ItemIdentifier>());
        Assert.Equal(new Vector3(1f, 2f, 3f), copy.transform.position);
        Assert.True(copy.pickedUp && copy.infiniteSource);
        Assert.Same(pickUp, copy.onPickUp);
        Assert.Equal(4, copy.itemType);
    }

    [Fact]
    public void MaterialsChangeAtOnceAndOnLoadButNotParticlesOrLayer19()
    {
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
            hidden.gameObject.layer = 19;
            hidden.material = wallMaterial;
        };
        Level.Load(build);
        Level.Set("field.randomizemats", true);
        Assert.Same(wall.materials[0], wall.materials[1]);
        Assert.Same(wallMaterial, smoke.material);
        Assert.Same(wallMaterial, hidden.material);

        Material shown = wall.material;
        wall.gameObject.AddComponent<EnemySimplifier>().ChangeMaterialNew(EnemySimplifier.MaterialState.enraged, new Material());
        Assert.Same(shown, wall.material);

        Level.Load(build);
        Level.Set("field.randomizemats", false);
        Assert.Same(wall.materials[0], wall.materials[1]);
    }

    [Fact]
    public void MeshesChangeWhenToggledOnAndOnLoadAndStayWhenToggledOff()
    {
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
        Assert.NotNull(rock.mesh);
        Assert.Null(smoke.mesh);
        Assert.Null(hidden.mesh);
        Level.Load(build);
        Mesh mesh = rock.mesh;
        Assert.NotNull(mesh);
        Level.Set("field.randomizemeshes", false);
        Assert.Same(mesh, rock.mesh);
    }

    private static NewMovement Player(float min, float max)
    {
        Level.Field<FloatField>("field.miniumumhealth").Edit(min);
        Level.Field<FloatField>("field.maximumhealth").Edit(max);
        Level.Set("field.playerhealthrandom", true);
        NewMovement player = null;
        Level.Load(() => player = Level.Add<NewMovement>("Player"));
        return player;
    }

    private static void ResetPlayerHealth()
    {
        Level.Set("field.playerhealthrandom", false);
        Level.Field<FloatField>("field.miniumumhealth").Edit(0f);
        Level.Field<FloatField>("field.maximumhealth").Edit(100f);
    }

    [Fact]
    public void PlayerHealthIsRolledOnLoadAndRespawn()
    {
        NewMovement player = Player(10f, 20f);
        Assert.InRange(player.hp, 10, 19);
        Assert.Equal(player.hp, ULTRARandomizerPlugin.currentMaxHealth);
        player.Respawn();
        Assert.InRange(player.hp, 10, 19);
        Assert.Equal(player.hp, ULTRARandomizerPlugin.currentMaxHealth);
        ResetPlayerHealth();
    }

    [Fact]
    public void AHealBelowTheCapCountsOnceAndOneAboveStopsAtIt()
    {
        NewMovement player = Player(60f, 61f);
        player.hp = 50;
        player.GetHealth(5);
        Assert.Equal(55, player.hp);
        player.GetHealth(20);
        Assert.Equal(60, player.hp);
        ResetPlayerHealth();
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
        Assert.InRange(enemy.Health, 0.0099f, 49.99f);
    }

    [Fact]
    public void ImagesGetRandomSpritesWhenToggledAndOnLoad()
    {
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
        Level.Pool();
        Level.Set("field.randomizetext", true);
        Assert.StartsWith("pool ", title.text);
        Assert.StartsWith("pool ", label.text);
        Assert.Contains("title", ULTRARandomizerPlugin.lesTexts);
        Level.Load(build);
        Level.Set("field.randomizetext", false);
        Assert.StartsWith("pool ", title.text);
        Assert.StartsWith("pool ", label.text);
        Assert.Equal("kept", kept.text);
        Object.Destroy(kept.gameObject);
    }

    [Fact]
    public void TextsGetCollectedFontsWhenToggledAndOnLoad()
    {
        Random.InitState(13);
        TMP_FontAsset tmpFont = new TMP_FontAsset();
        Font font = new Font();
        ULTRARandomizerPlugin.fontsAssets.AddRange(Enumerable.Range(0, 100).Select(_ => new TMP_FontAsset()));
        ULTRARandomizerPlugin.fonts.AddRange(Enumerable.Range(0, 100).Select(_ => new Font()));
        TextMeshProUGUI title = null;
        Text label = null;
        Action build = () =>
        {
            title = Level.Add<TextMeshProUGUI>("Title");
            title.font = tmpFont;
            label = Level.Add<Text>("Label");
            label.font = font;
        };
        Level.Load(build);
        Level.Set("field.randomizefonts", true);
        Assert.Contains(title.font, ULTRARandomizerPlugin.fontsAssets.Where(asset => asset != tmpFont));
        Assert.Contains(label.font, ULTRARandomizerPlugin.fonts.Where(asset => asset != font));
        Level.Load(build);
        Level.Set("field.randomizefonts", false);
        Assert.NotSame(tmpFont, title.font);
        Assert.NotSame(font, label.font);
    }

    [Fact]
    public void AudioSourcesGetRandomClipsOnLoadAndWhenPlayed()
    {
        new AudioClip();
        AudioSource speaker = null;
        Level.Set("field.randomizesounds", true);
        Level.Load(() => speaker = Level.Add<AudioSource>("Speaker"));
        Assert.NotNull(speaker.clip);
        AudioClip own = new AudioClip();
        speaker.clip = own;
        speaker.Play();
        Level.Set("field.randomizesounds", false);
        Assert.NotSame(own, speaker.clip);
        Assert.Contains(speaker.clip, ULTRARandomizerPlugin.Clips);
    }
}
