/*
 * Stores the cheat's state locally and copies it into ULTRARandomizerPlugin.RandomizeExplosions,
 * which the ExplosionController Start prefix reads alongside the global switch. Enable and Disable
 * assign the field before copying it, so IsActive and the plugin flag match after either call. The
 * cheat starts off, per DefaultState, and Update does nothing.
 */
using System;
using Object = UnityEngine.Object;
using PluginConfig.API;
using PluginConfig.API.Fields;

namespace ULTRARandomizer.Cheats
{
    class RandomizeExpCheat : ICheat
    {
        private bool active = false;
        public string LongName => "Randomize Explosions";
        public string Identifier => "UltraRandomizer.randomize_explosions";
        public string ButtonEnabledOverride => "Explosions Enabled";
        public string ButtonDisabledOverride => "Explosions Disabled";
        public string Icon => "warning";
        public bool IsActive => active;
        public bool DefaultState => false;
        public StatePersistenceMode PersistenceMode => StatePersistenceMode.Persistent;
        public void Disable()
        {
            active = false;
            ULTRARandomizerPlugin.RandomizeExplosions = active;
        }

        public void Enable()
        {
            active = true;
            ULTRARandomizerPlugin.RandomizeExplosions = active;
        }

        public void Update()
        {
            
            return;
        }
    }
}
