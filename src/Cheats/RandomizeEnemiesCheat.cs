/*
 * Writes the cheat's state into ULTRARandomizerPlugin.RandomizeEnemies, the flag the
 * UnlockBestiary Start prefix checks before it replaces the "Main" object with a random enemy.
 * Enable and Disable each log a message, set the local field and then copy it to the plugin, so
 * IsActive and the flag match afterward. The cheat starts off, and Update is empty.
 */
using System;
using Object = UnityEngine.Object;
using PluginConfig.API;
using PluginConfig.API.Fields;

namespace ULTRARandomizer.Cheats
{
    class RandomizeEnemiesCheat : ICheat
    {
        private bool active = false;
        public string LongName => "RandomizeEnemies";
        public string Identifier => "UltraRandomizer.randomize_enemies";
        public string ButtonEnabledOverride => "Enemies Enabled";
        public string ButtonDisabledOverride => "Enemies Disabled";
        public string Icon => "warning";
        public bool IsActive => active;
        public bool DefaultState => false;
        public StatePersistenceMode PersistenceMode => StatePersistenceMode.Persistent;
        public void Disable()
        {
            UnityEngine.Debug.Log("disables");
            active = false;
            ULTRARandomizerPlugin.RandomizeEnemies = active;
        }

        public void Enable()
        {
            UnityEngine.Debug.Log("enabled");
            active = true;
            ULTRARandomizerPlugin.RandomizeEnemies = active;
        }

        public void Update()
        {

            return;
        }
    }
}
