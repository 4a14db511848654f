/*
 * Builds the mod's settings menu with PluginConfig and keeps ULTRARandomizerPlugin's static flags
 * in step with it. SetFields creates the root toggles, the enemy panel and the chaos panel, copies
 * each field's current value into the plugin, then subscribes handlers that copy new values over
 * as the user edits them. The enemy, beam, projectile and explosion panels start empty. Their
 * refresh buttons add one toggle per object found in the plugin's lists, and the patches read
 * those toggles through the public dictionaries that map each toggle to its object.
 */
using HarmonyLib;
using PluginConfig.API;
using PluginConfig.API.Decorators;
using PluginConfig.API.Fields;
using PluginConfig.API.Functionals;
using System.Collections.Generic;
using ULTRARandomizer.MonoBehaviours;
using UnityEngine;
using static System.Net.Mime.MediaTypeNames;

namespace ULTRARandomizer.PluginConfiguratorCOnfig
{
    public class Fields
    {
        /// <summary>
        /// Keys are the per-object toggles and values the objects they enable; the enemy patches
        /// keep only pairs whose toggle is checked.
        /// </summary>
        public static Dictionary<BoolField, SpawnableObject> enemies = new Dictionary<BoolField, SpawnableObject>();
        public static Dictionary<BoolField, RevolverBeam> beams = new Dictionary<BoolField, RevolverBeam>();
        public static Dictionary<BoolField, Projectile> projectiles = new Dictionary<BoolField, Projectile>();
        public static Dictionary<BoolField, ExplosionController> explosions = new Dictionary<BoolField, ExplosionController>();
        private static BoolField randomizeMats;
        private static BoolField randomizeMeshes;

        private static BoolField randomizeText;

        private static BoolField randomizeSounds;

        private static BoolField randomizeFonts;
        private static BoolField doPlayerHealth;
        private static BoolField DoChangeEnemyHealth;
        public static BoolField dontKillYourself;

        public static BoolField ChangeMusic;

        public static BoolField ChangeItems;

        public static BoolField ChangeNails;

        public static BoolField RandomizeWeapons;



        private static PluginConfigurator configurator;

        private static ConfigPanel configPanel;

        private static ConfigPanel BeamsPanel;
        private static ConfigPanel ProjPanel;
        private static ConfigPanel ExplosionPanel;


        /// <summary>
        /// Creates every field, then copies initial values into the plugin before subscribing
        /// handlers, so the plugin's flags match the saved menu even if nothing is ever changed.
        /// </summary>
        public static void SetFields()
        {
            configurator = PluginConfigurator.Create("Randomizer", "com.valvania.randomizer");
            BoolField enabled = new BoolField(configurator.rootPanel, "enabled", "field.enabled", true);
            configPanel = new ConfigPanel(configurator.rootPanel, "enemy Randomizer", "panel.randomizer");
            ConfigHeader header = new ConfigHeader(configPanel, "if an enemy doesnt appear try loading in a level",24);

            DoChangeEnemyHealth = new BoolField(configurator.rootPanel, "randomize Enemy Health", "field.enemyhealthrandom", false);

            // Must run before SetCorrectValues and SetCorrectVoids, since those read and subscribe
            // to fields such as randomizeText that only AddChaosCategory creates.
            AddChaosCategory(new ConfigPanel(configurator.rootPanel, "C H A O S", "panel.chaos"));

            doPlayerHealth = new BoolField(configurator.rootPanel, "randomize Player Health", "field.playerhealthrandom", false);

            // Health bounds are stored on ULTRARandomizerPlugin.min and max as entered, with
            // defaults 0 and 100.
            FloatField min = new FloatField(configurator.rootPanel, "minimum health", "field.miniumumhealth", 0f);

            FloatField max = new FloatField(configurator.rootPanel, "maximum health", "field.maximumhealth", 100f);

            BoolField randomLevelOnExit = new BoolField(configurator.rootPanel, "randomize level on exit", "field.levelrandomize", false);

            ButtonField randomLevelButton = new ButtonField(configurator.rootPanel, "go to random level", "button.randomlevel");

            ButtonField refresh = new ButtonField(configPanel, "Refresh", "button.refresh");
            // The enemy refresh button sits inside the enemy panel, next to the toggles it
            // creates.
            refresh.onClick += Refresh_onClick;
            randomLevelButton.onClick += RandomizeLevel_onClick;

            ULTRARandomizerPlugin.min = min.value;
            ULTRARandomizerPlugin.globalEnabled = enabled.value;
            ULTRARandomizerPlugin.max = max.value;
            ULTRARandomizerPlugin.randomizeLevelOnExit = randomLevelOnExit.value;
            enabled.onValueChange += GlobalEnabled_onValueChange;

            min.onValueChange += MinHealth_onValueChange;

            max.onValueChange += MaxHealth_onValueChange;
            randomLevelOnExit.onValueChange += RandomizeLevelOnExit_onValueChange;
            SetCorrectValues();
            SetCorrectVoids();
        }

        private static void RandomizeLevelOnExit_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.randomizeLevelOnExit = data.value;

        }

        /// <summary>
        /// Loads a random scene as soon as the button is pressed, regardless of the enabled toggle.
        /// </summary>
        private static void RandomizeLevel_onClick()
        {
            ULTRARandomizerPlugin.LoadRandomScene();
        }

        private static void GlobalEnabled_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.globalEnabled = data.value;
        }

        private static void SetCorrectVoids()
        {
            DoChangeEnemyHealth.onValueChange += DoChangeEnemyHealth_onValueChange;
            doPlayerHealth.onValueChange += DoPlayerHealth_onValueChange;
            randomizeFonts.onValueChange += RandomizeFonts_onValueChange;
            randomizeSounds.onValueChange += RandomizeSounds_onValueChange;
            randomizeMats.onValueChange += RandomizeMats_onValueChange;
            randomizeMeshes.onValueChange += RandomizeMeshes_onValueChange;
            randomizeText.onValueChange += RandomizeText_onValueChange;
        }

        /// <summary>
        /// One-off copy of the same seven toggles that the handlers subscribed in SetCorrectVoids
        /// keep in step afterwards.
        /// </summary>
        private static void SetCorrectValues()
        {
            ULTRARandomizerPlugin.DoChangeEnemyHealth = DoChangeEnemyHealth.value;
            ULTRARandomizerPlugin.doPlayerHealth = doPlayerHealth.value;
            ULTRARandomizerPlugin.randomizeFonts = randomizeFonts.value;
            ULTRARandomizerPlugin.RandomizeSounds = randomizeSounds.value;
            ULTRARandomizerPlugin.RandomizeText = randomizeText.value;
            ULTRARandomizerPlugin.doMats = randomizeMats.value;
            ULTRARandomizerPlugin.doMeshes = randomizeMeshes.value;
        }

        private static void MaxHealth_onValueChange(FloatField.FloatValueChangeEvent data)
        {
            ULTRARandomizerPlugin.max = data.value;
        }

        private static void MinHealth_onValueChange(FloatField.FloatValueChangeEvent data)
        {
            ULTRARandomizerPlugin.min = data.value;
        }

        /// <summary>
        /// Fills the chaos panel. It creates the text, mesh, material, sound and font toggles,
        /// whose handlers SetFields subscribes later, plus sub-panels with refresh buttons for
        /// beams, explosions and projectiles. It also creates public toggles with no handler, whose
        /// value other code reads directly, as NailRandomPatches does with ChangeNails. The images
        /// toggle is the only one wired up here.
        /// </summary>
        public static void AddChaosCategory(ConfigPanel panel)
        {
            randomizeText = new BoolField(panel, "randomize Text", "field.randomizetext", false);
            randomizeMeshes = new BoolField(panel, "randomize meshes", "field.randomizemeshes", false);
            randomizeMats = new BoolField(panel, "randomize materials", "field.randomizemats", false);
            randomizeSounds = new BoolField(panel, "randomize sounds", "field.randomizesounds", false);

            BeamsPanel = new ConfigPanel(panel, "beam randomizer", "panel.beamrandomizer");
            ButtonField refreshBeams = new ButtonField(BeamsPanel, "refresh", "button.beams.refresh");
            refreshBeams.onClick += RefreshBeams_onClick;

            ExplosionPanel = new ConfigPanel(panel, "explosion randomizer", "panel.explosionrandomizer");
            ButtonField refreshExp = new ButtonField(ExplosionPanel, "refresh", "button.explosions.refresh");
            refreshExp.onClick += RefreshExplosions_onClick;
            
            
            randomizeFonts = new BoolField(panel, "randomize Fonts", "field.randomizefonts", false);

            ProjPanel = new ConfigPanel(panel, "projectile randomizer", "panel.projectilerandomizer");

            ButtonField refreshProj = new ButtonField(ProjPanel, "refresh", "button.proj.refresh");
            refreshProj.onClick += RefreshProjs_onClick;

            dontKillYourself = new BoolField(panel, "dont kill yourself (basically wont change deco proj", "field.nokys", true);

            BoolField randomImages = new BoolField(panel, "randomize images", "field.random.images", false);

            ChangeMusic = new BoolField(panel, "randomize music", "field.random.music", false);

            ChangeItems = new BoolField(panel, "randomize items", "field.random.items", false);

            ChangeNails = new BoolField(panel, "randomize nails", "field.random.nails", false);

            RandomizeWeapons = new BoolField(panel, "randomize Weapons", "fields.random.weapons", false);

            ULTRARandomizerPlugin.RandomizeImages = randomImages.value;

            randomImages.onValueChange += RandomizeImages_onValueChange;
        }

        /// <summary>
        /// Re-applies images on every change, whether the toggle was turned on or off.
        /// </summary>
        private static void RandomizeImages_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.RandomizeImages = data.value;
            ULTRARandomizerPlugin.ChangeImages();
        }

        private static void RefreshExplosions_onClick()
        {
            // Adds a toggle only for explosions not yet in the dictionary, so a second press adds
            // only newly found ones; new toggles start checked.
            foreach (var explosion in ULTRARandomizerPlugin.explosions)
            {
                if (!explosions.ContainsValue(explosion))
                {
                    var label = explosion.gameObject.name;
                    // The toggle's index follows the object's name in the guid, so two explosions
                    // with the same name get their own guids.
                    var enabler = new BoolField(ExplosionPanel, label, "field.explosion" + explosion.name + "." + explosions.Count, true, false);

                    explosions.Add(enabler, explosion);
                }
            }
        }

        private static void RefreshProjs_onClick()
        {
            // Same scheme as explosions, for projectiles; their toggles go into ProjPanel.
            foreach (var projectile in ULTRARandomizerPlugin.projectiles)
            {
                if (!projectiles.ContainsValue(projectile))
                {
                    var label = projectile.gameObject.name;
                    var enabler = new BoolField(ProjPanel, label, "field.proj" + projectile.name + "." + projectiles.Count, true, false);

                    projectiles.Add(enabler, projectile);
                }
            }
        }

        private static void RefreshBeams_onClick()
        {
            // Same scheme again, for beams in BeamsPanel.
            foreach (var beam in ULTRARandomizerPlugin.Beams)
            {
                if (!beams.ContainsValue(beam))
                {
                    var label = beam.gameObject.name;
                    var enabler = new BoolField(BeamsPanel, label, "field.beam" + beam.name + "." + beams.Count, true, false);

                    beams.Add(enabler, beam);
                }
            }
        }

        /// <summary>
        /// Same scheme as the other refresh buttons, for enemies: the label comes from objectName
        /// and the guid from the object name and the toggle's index.
        /// </summary>
        private static void Refresh_onClick()
        {
            // With three enemies in the plugin list on the first press, their toggles get suffixes
            // .0, .1 and .2; a fourth enemy found later gets .3 on the next press.
            foreach (var enemy in ULTRARandomizerPlugin.enemies)
            {
                if (!enemies.ContainsValue(enemy))
                {
                    var label = enemy.objectName;
                    var enabler = new BoolField(configPanel, label, "field.enemy" + enemy.name + "." + enemies.Count, true, false);

                    enemies.Add(enabler, enemy);
                }
            }
        }

        private static void RandomizeProj_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.RandomizeProj = data.value;
        }

        private static void DoChangeEnemyHealth_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.DoChangeEnemyHealth = data.value;
        }

        private static void DoPlayerHealth_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.doPlayerHealth = data.value;
        }

        /// <summary>
        /// Fonts are applied through ChangeText, which runs on every change of this toggle, on or
        /// off.
        /// </summary>
        private static void RandomizeFonts_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.randomizeFonts = data.value;
            ULTRARandomizerPlugin.ChangeText();
        }

        private static void RandomizeExplosions_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.RandomizeExplosions = data.value;
        }

        private static void RandomizeBeams_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.RandomizeBeams = data.value;
        }

        private static void RandomizeSounds_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.RandomizeSounds = data.value;
        }

        /// <summary>
        /// Turning meshes on re-randomizes right away, with ChangeMeshes running before doMeshes is
        /// set; turning them off only clears the flag.
        /// </summary>
        private static void RandomizeMeshes_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            if (data.value)
            {
                ULTRARandomizerPlugin.ChangeMeshes();
            }
            ULTRARandomizerPlugin.doMeshes = data.value;

        }

        /// <summary>
        /// Same order as meshes: ChangeMats runs before doMats is updated, and turning off only
        /// clears the flag.
        /// </summary>
        private static void RandomizeMats_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            if (data.value)
            {
                ULTRARandomizerPlugin.ChangeMats();
            }
            ULTRARandomizerPlugin.doMats = data.value;
        }

        /// <summary>
        /// Here the flag is set first, and ChangeText runs only when the toggle turns on.
        /// </summary>
        private static void RandomizeText_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.RandomizeText = data.value;
            if (data.value)
            {
                ULTRARandomizerPlugin.ChangeText();
            }
        }

        private static void EnemiesRandomBool_onValueChange(BoolField.BoolValueChangeEvent data)
        {
            ULTRARandomizerPlugin.RandomizeEnemies = data.value;
        }
    }
}
