/*
 * Mirrors the cheat's on/off state into the static ULTRARandomizerPlugin.RandomizeBeams flag,
 * which the RevolverBeam Start prefix reads before it swaps beams. Enable and Disable set the
 * local field first and then copy it, so IsActive and the plugin flag match after either call. The
 * cheat starts off, per DefaultState, and its Update does nothing.
 */
using System;
using Object = UnityEngine.Object;
using PluginConfig.API;
using PluginConfig.API.Fields;

namespace ULTRARandomizer.Cheats
{
    class RandomizeBeamsCheat : ICheat
    {
        private bool active = false;
        public string LongName => "Randomize Beams";
        public string Identifier => "UltraRandomizer.randomize_beams";
        public string ButtonEnabledOverride => "Beams Enabled";
        public string ButtonDisabledOverride => "Beams Disabled";
        public string Icon => "warning";
        public bool IsActive => active;
        public bool DefaultState => false;
        public StatePersistenceMode PersistenceMode => StatePersistenceMode.Persistent;
        public void Disable()
        {
            active = false;
            ULTRARandomizerPlugin.RandomizeBeams = active;
        }

        public void Enable()
        {
            active = true;
            ULTRARandomizerPlugin.RandomizeBeams = active;
        }

        public void Update()
        {
            
            return;
        }
    }
}
