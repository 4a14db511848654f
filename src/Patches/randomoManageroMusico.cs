/*
 * Before MusicManager.OnEnable runs, and while music changing is on, gives its clean, boss and
 * battle audio sources one random clip each from the matching plugin clip list. Each assignment is
 * independent. A missing source or an empty list leaves that source's clip untouched and logs a
 * warning instead.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;
using ULTRARandomizer;

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(MusicManager))]
    public class randomoManageroMusico
    {
        [HarmonyPatch("OnEnable")]
        [HarmonyPrefix]
        public static bool RandomizeThemes(ref MusicManager __instance)
        {
            if (!PluginConfiguratorCOnfig.Fields.ChangeMusic.value)
                return true;

            AddAndRandomizeClips(__instance);
            return true;
        }

        private static void AddAndRandomizeClips(MusicManager instance)
        {
            RandomizeAudioClip(instance.cleanTheme, ULTRARandomizerPlugin.cleanClips);
            RandomizeAudioClip(instance.bossTheme, ULTRARandomizerPlugin.bossClips);
            RandomizeAudioClip(instance.battleTheme, ULTRARandomizerPlugin.battleClips);
        }

        private static void RandomizeAudioClip(AudioSource audioSource, List<AudioClip> clips)
        {
            if (!PluginConfiguratorCOnfig.Fields.ChangeMusic.value)
                return;
            // Checking Count first keeps Range(0, 0) from indexing an empty list. With three
            // clips, the index is 0, 1 or 2.
            if (audioSource != null && clips.Count > 0)
            {
                audioSource.clip = clips[Random.Range(0, clips.Count)];
            }
            else
            {
                Debug.LogWarning("AudioSource or AudioClip list is null or empty.");
            }
        }
    }
}
