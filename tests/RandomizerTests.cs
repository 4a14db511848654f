/*
 * Checks how the randomizer replaces enemies, beams, explosions, projectiles and nails, how the
 * refresh buttons build menu toggles for the objects they find, and random damage. Most tests make
 * prefabs, load a level without stepping, and call WithCheat. WithCheat refreshes the panel, keeps
 * the wanted toggles, and steps with the cheat on so the objects' start can replace them. The
 * asserts then compare each replacement with the destroyed original: a name ending in "Random",
 * position, parent and copied fields.
 */
using System.Collections.Generic;
using System.Linq;
using PluginConfig.API.Fields;
using PluginConfig.API.Functionals;
using ULTRARandomizer;
using ULTRARandomizer.MonoBehaviours;
using ULTRARandomizer.PluginConfiguratorCOnfig;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

namespace Tests;

public class RandomizerTests
{
    /// <summary>
    /// Clicks a panel's refresh button in the menu, found by its guid.
    /// </summary>
    private static void Refresh(string button) => Level.Field<ButtonField>(button).Click();

    /// <summary>Refreshes a panel, leaves on only the toggles of the given objects, and steps two
    /// frames with the cheat on: what the first made is still there after the second.</summary>
    private static void WithCheat<T>(string cheat, string refresh, Dictionary<BoolField, T> toggles, params T[] on)
    {
        Refresh(refresh);
        // Only with objects keeps exactly their toggles on. Only with none, as below, turns every
        // toggle of the panel off, so the next test starts with all off.
        Level.Only(toggles, on);
        Level.Cheat("UltraRandomizer.randomize_" + cheat);
        Engine.Step();
        // Snapshot after the first frame; Unity's bool conversion on a component is false once it
        // is destroyed.
        Component[] made = Level.InScene<Component>().ToArray();
        Engine.Step();
        Level.Cheat("UltraRandomizer.randomize_" + cheat);
        Level.Only(toggles);
        Assert.All(made, component => Assert.True(component));
    }

    [Fact]
    public void RefreshAddsOneToggleForEachNewcomer()
    {
        SpawnableObject stray = Level.Enemy("Stray");
        // Two prefabs share the name "Blast", yet exactly one toggle must map to the first of
        // them.
        ExplosionController blast = Level.Prefab<ExplosionController>("Blast");
        Level.Prefab<ExplosionController>("Blast");
        Level.Load(() => { });
        Refresh("button.refresh");
        Refresh("button.explosions.refresh");
        // Each toggle is the same object the menu returns for its guid, so the toggles are
        // registered in the menu.
        Assert.All(Fields.explosions.Keys, toggle => Assert.Same(toggle, Level.Field<BoolField>(toggle.guid)));
        // Enemy toggles show the spawnable's objectName, explosion toggles the prefab name, and a
        // new toggle starts on.
        Assert.Equal("Stray label", Fields.enemies.Single(pair => pair.Value == stray).Key.displayName);
        Assert.Equal("Blast", Fields.explosions.Single(pair => pair.Value == blast).Key.displayName);
        Assert.True(Fields.enemies.Single(pair => pair.Value == stray).Key.value);

        // A second refresh with no new objects adds nothing; one new enemy after a reload adds
        // exactly one toggle.
        int count = Fields.enemies.Count;
        Refresh("button.refresh");
        Assert.Equal(count, Fields.enemies.Count);
        Level.Enemy("Late");
        Level.Load(() => { });
        Refresh("button.refresh");
        Assert.Equal(count + 1, Fields.enemies.Count);
        // Turns every toggle off, because Only with no objects keeps none.
        Level.Only(Fields.enemies);
        Level.Only(Fields.explosions);
    }

    [Fact]
    public void EnemyStartReplacesItWithAnEnabledEnemyCarryingItsState()
    {
        // The spawnable's object becomes a new root, with the idol body, holding Idol and a
        // Machine with dontDie set, as its child.
        SpawnableObject idol = Level.Enemy("Idol", EnemyType.Idol);
        idol.gameObject.AddComponent<Idol>();
        idol.gameObject.AddComponent<Machine>().dontDie = true;
        GameObject body = idol.gameObject;
        idol.gameObject = GameObject.Prefab("Idol root");
        body.transform.parent = idol.gameObject.transform;
        EnemyIdentifier original = null, guarded = null;
        Transform wave = null;
        Level.Load(() =>
        {
            Level.Add<CheatsManager>("Cheats");
            wave = Level.Add<ActivateNextWave>("Wave").transform;
            Transform group = new GameObject("Group").transform;
            group.parent = wave;
            guarded = Level.Add<EnemyIdentifier>("Guarded");
            guarded.gameObject.AddComponent<DontRandomize>();
            original = Level.Add<EnemyIdentifier>("Old idol", new Vector3(4f, 0f, 2f));
            original.transform.parent = group;
            original.enemyType = EnemyType.Idol;
            // isBoss, puppet and the idol's target are the state the copy must carry; the target
            // carries DontRandomize and must survive untouched.
            original.isBoss = original.puppet = true;
            original.gameObject.AddComponent<Idol>().target = guarded;
        }, 0);
        WithCheat("enemies", "button.refresh", Fields.enemies, idol);

        Assert.False(original);
        Assert.True(guarded);
        EnemyIdentifier copy = Level.InScene<EnemyIdentifier>().Single(e => e != guarded);
        Assert.Equal("IdolRandom", copy.name);
        Assert.Equal(new Vector3(4f, 0f, 2f), copy.transform.position);
        // The copy hangs under the wave itself, not under the group that held the original.
        Assert.Same(wave, copy.transform.parent);
        Assert.True(copy.puppet);
        // The prefab's dontDie is not kept, a boss bar is added for the boss, and the copied idol
        // blesses its target.
        Assert.False(copy.GetComponent<Machine>().dontDie);
        Assert.NotNull(copy.GetComponent<BossHealthBar>());
        Assert.Same(guarded, copy.GetComponent<Idol>().target);
        Assert.True(guarded.blessed);
    }

    [Fact]
    public void AnIdolReplacedByAnotherEnemyUnblessesItsTargetAndGabrielIsSandified()
    {
        EnemyIdentifier target = Level.Add<EnemyIdentifier>("Target"), idol = Level.Add<EnemyIdentifier>("Idol"), gabriel = Level.Add<EnemyIdentifier>("Gabriel");
        target.Bless();
        idol.enemyType = EnemyType.Idol;
        idol.gameObject.AddComponent<Idol>().target = target;
        gabriel.enemyType = EnemyType.GabrielSecond;
        // State flows from the idol to Gabriel: the idol's target loses its blessing, and the
        // Gabriel gets sandified.
        ULTRARandomizerPlugin.CopyOverNecessaryStuff(idol, gabriel);
        Assert.False(target.blessed);
        Assert.True(gabriel.sandified);
    }

    [Fact]
    public void SpawnerSpawnsAnEnabledEnemyOnGroundInRangeOrWaitsAndChangeSpawnedSwapsIt()
    {
        SpawnableObject stray = Level.Enemy("Stray");
        EnemySpawnRadius spawner = null;
        Level.Load(() =>
        {
            Level.Add<CheatsManager>("Cheats");
            Transform zone = Level.Add<GoreZone>("Gore").transform;
            GameObject own = Level.Prefab<EnemyIdentifier>("Own").gameObject;
            GameObject spawnerObject = new GameObject("Spawner");
            spawnerObject.transform.position = new Vector3(0f, 5f, 0f);
            spawnerObject.transform.parent = zone;
            spawner = spawnerObject.AddComponent<EnemySpawnRadius>();
            spawner.spawnables = new[] { own };
            spawner.minimumDistance = 1f;
            spawner.maximumDistance = 2f;
            spawner.spawnCooldown = 3f;
        });
        Refresh("button.refresh");
        Level.Only(Fields.enemies, stray);
        // Three spawns: with the cheat off, with the plugin disabled, and with both on. Only the
        // last gives the enabled Stray.
        spawner.SpawnEnemy();
        Level.Cheat("UltraRandomizer.randomize_enemies");
        Level.Set("field.enabled", false);
        spawner.SpawnEnemy();
        Level.Set("field.enabled", true);
        spawner.SpawnEnemy();
        List<GameObject> spawned = (List<GameObject>)Level.Private(spawner, "spawnedObjects");
        List<EnemyIdentifier> current = (List<EnemyIdentifier>)Level.Private(spawner, "currentEnemies");
        GameObject enemy = spawned[2];
        Assert.Equal(new[] { "Own(Clone)", "Own(Clone)", "Stray(Clone)" }, spawned.Select(s => s.name));
        Vector3 position = enemy.transform.position;
        Assert.Equal(0f, position.y);
        // The spawner stands at the origin in x and z, so the squared ground distance must lie
        // between 1² and 2², with a small margin.
        Assert.InRange(position.x * position.x + position.z * position.z, 0.99f, 4.01f);
        Assert.Same(spawner.transform.parent, enemy.transform.parent);
        // The spawned enemy carries DontRandomize, is listed among the current enemies, and sets
        // the cooldown to the spawner's 3.
        Assert.NotNull(enemy.GetComponent<DontRandomize>());
        Assert.Contains(enemy.GetComponent<EnemyIdentifier>(), current);
        Assert.Equal(3f, Level.Private(spawner, "cooldown"));

        // At height 30 no enemy is spawned, and the cooldown drops to 1 instead.
        spawner.transform.position = new Vector3(0f, 30f, 0f);
        spawner.SpawnEnemy();
        Assert.Equal(3, spawned.Count);
        Assert.Equal(1f, Level.Private(spawner, "cooldown"));

        // With every toggle off and the cheat still on, the spawner falls back to its own prefab.
        Level.Only(Fields.enemies);
        spawner.SpawnEnemy();
        Level.Cheat("UltraRandomizer.randomize_enemies");
        Assert.Equal("Own(Clone)", spawned[3].name);

        EnemyIdentifier original = current[0], swap = Level.Add<EnemyIdentifier>("Swap");
        // ChangeSpawned appends the swap to the current enemies and drops the original.
        ULTRARandomizerPlugin.ChangeSpawned(spawner, swap, original);
        Assert.Equal(swap, current.Last());
        Assert.DoesNotContain(original, current);
    }

    [Fact]
    public void BestiaryMainIsSwappedForAnEnemyWithABossBar()
    {
        SpawnableObject stray = Level.Enemy("Stray");
        UnlockBestiary main = null, other = null;
        Level.Load(() =>
        {
            Level.Add<CheatsManager>("Cheats");
            main = Level.Add<UnlockBestiary>("Main");
            other = Level.Add<UnlockBestiary>("Other");
        }, 0);
        WithCheat("enemies", "button.refresh", Fields.enemies, stray);
        // Only the object named Main is replaced, by an enemy at the fixed position below with a
        // boss bar; Other stays.
        Assert.False(main);
        Assert.True(other);
        EnemyIdentifier enemy = Assert.Single(Level.InScene<EnemyIdentifier>());
        Assert.Equal("Stray(Clone)Random", enemy.name);
        Assert.Equal(new Vector3(0.3906f, -9.6951f, 651.7464f), enemy.transform.position);
        Assert.NotNull(enemy.GetComponent<BossHealthBar>());
    }

    [Fact]
    public void BeamStartIsReplacedByAnEnabledBeamCarryingItsAim()
    {
        RevolverBeam rail = Level.Prefab<RevolverBeam>("Rail");
        RevolverBeam beam = null;
        Transform target = null;
        Level.Load(() =>
        {
            Level.Add<CheatsManager>("Cheats");
            target = new GameObject("Target").transform;
            beam = Level.Add<RevolverBeam>("Beam", new Vector3(1f, 1f, 1f));
            beam.target = target;
            beam.beamType = 2;
        }, 0);
        WithCheat("beams", "button.beams.refresh", Fields.beams, rail);
        Assert.False(beam);
        RevolverBeam copy = Assert.Single(Level.InScene<RevolverBeam>());
        Assert.Equal("Rail(Clone)Random", copy.name);
        Assert.Equal(new Vector3(1f, 1f, 1f), copy.transform.position);
        Assert.Same(target, copy.target);
        // The target and beamType 2 come from the replaced beam, not from the prefab.
        Assert.Equal(2, copy.beamType);
    }

    [Fact]
    public void ExplosionStartIsReplacedButNeverByAFireExplosion()
    {
        // Seed 22 and ten "Fire" prefabs among twenty; the chosen copy's name must contain no
        // "fire" in any case.
        Random.InitState(22);
        for (int i = 0; i < 20; i++)
        {
            Level.Prefab<ExplosionController>((i < 10 ? "Fire " : "") + "explosion " + i);
        }
        ExplosionController boom = null;
        Level.Load(() =>
        {
            Level.Add<CheatsManager>("Cheats");
            boom = Level.Add<ExplosionController>("Boom", new Vector3(0f, 3f, 0f));
        }, 0);
        WithCheat("explosions", "button.explosions.refresh", Fields.explosions);
        Assert.False(boom);
        ExplosionController copy = Assert.Single(Level.InScene<ExplosionController>());
        Assert.DoesNotContain("fire", copy.name.ToLower());
        Assert.Equal(new Vector3(0f, 3f, 0f), copy.transform.position);
    }

    [Fact]
    public void ProjectileStartIsReplacedKeepingAimOwnershipAndTargetButSparesDeco()
    {
        Projectile orb = Level.Prefab<Projectile>("Orb");
        // The prefab gets a target of its own, so the assert can tell the copy took the shot's
        // target instead.
        orb.target = new GameObject("Prefab target").transform;
        Projectile shot = null, deco = null;
        Transform player = null;
        Level.Load(() =>
        {
            Level.Add<CheatsManager>("Cheats");
            player = new GameObject("Player").transform;
            shot = Level.Add<Projectile>("Shot", new Vector3(2f, 2f, 2f));
            shot.target = player;
            shot.transform.forward = new Vector3(1f, 0f, 0f);
            shot.friendly = shot.playerBullet = true;
            shot.turnSpeed = 7f;
            deco = Level.Add<Projectile>("Decorative shot");
        }, 0);
        WithCheat("projectiles", "button.proj.refresh", Fields.projectiles, orb);
        Assert.False(shot);
        Assert.True(deco);
        Projectile copy = Level.InScene<Projectile>().Single(p => p != deco);
        Assert.Equal("Orb(Clone)Random", copy.name);
        Assert.Same(player, copy.target);
        Assert.True(copy.friendly && copy.playerBullet);
        Assert.Equal(7f, copy.turnSpeed);
        // The copy keeps the shot's forward direction, compared to three decimals.
        Assert.Equal(1f, copy.transform.forward.x, 3);
    }

    [Fact]
    public void NailStartIsReplacedKeepingItsStateAndVelocity()
    {
        Nail prefab = Level.Prefab<Nail>("Saw"), nail = null;
        prefab.weaponType = "sawlauncher";
        prefab.gameObject.AddComponent<Rigidbody>();
        // Nails use a menu field, not a cheat. Load steps one frame, so the copy exists right
        // after it and must outlive one more frame.
        Level.Set("field.random.nails", true);
        Random.InitState(1);
        Level.Load(() =>
        {
            nail = Level.Add<Nail>("Nail", new Vector3(5f, 1f, 0f));
            nail.weaponType = "nailgun";
            nail.originalVelocity = new Vector3(0f, 0f, 9f);
            nail.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 8f);
        });
        Nail copy = Assert.Single(Level.InScene<Nail>());
        Engine.Step();
        Level.Set("field.random.nails", false);
        Assert.False(nail);
        Assert.True(copy);
        Assert.Equal("Saw(Clone)Random", copy.name);
        Assert.Equal(new Vector3(5f, 1f, 0f), copy.transform.position);
        // The weapon type and both velocities come from the replaced nail, not from the prefab's
        // "sawlauncher".
        Assert.Equal("nailgun", copy.weaponType);
        Assert.Equal(new Vector3(0f, 0f, 9f), copy.originalVelocity);
        Assert.Equal(new Vector3(0f, 0f, 8f), copy.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void RandomDamageDrawsTheMultiplierUpToTwiceIt()
    {
        EnemyIdentifier enemy = Level.Add<EnemyIdentifier>("Target");
        enemy.health = 10f;
        // With randomizing off, a hit of 1 takes exactly 1, so health goes from 10 to 9.
        enemy.DeliverDamage(1f);
        Assert.Equal(9f, enemy.health);
        ULTRARandomizerPlugin.randomizeDamage = true;
        enemy.DeliverDamage(1f);
        ULTRARandomizerPlugin.randomizeDamage = false;
        // A random hit must take between 0 and 2, leaving health between 7 and 9, and must not
        // take exactly the base 1.
        Assert.InRange(enemy.health, 7f, 9f);
        Assert.NotEqual(8f, enemy.health);
    }
}
