/*
 * Takes over SubtitleController.DisplaySubtitle while text randomizing is on. The incoming caption
 * joins the shared text pool, and a random entry from that pool is shown in its place. The prefix
 * builds the subtitle itself and links it into the controller's chain through the private
 * previous-subtitle field. It returns false, so the original method does not display a second
 * subtitle.
 */
using System;
using System.Linq;
using HarmonyLib; // Patching library.
using UnityEngine; // Object things.
using UnityEngine.SceneManagement;
using ULTRARandomizer;
using ULTRARandomizer.MonoBehaviours;
using TMPro;

namespace ULTRARandomizer.Patches
{
    [HarmonyPatch(typeof(SubtitleController) , "DisplaySubtitle" , new Type[] { typeof(string) , typeof(AudioSource) , typeof(bool)})]
    public class RandoSubtitle
    {
        public static bool Prefix(ref Transform ___container , ref Subtitle ___subtitleLine , ref Subtitle ___previousSubtitle ,
          ref SubtitleController __instance,   string caption, AudioSource audioSource = null, bool ignoreSetting = false)
        {
        if (!ULTRARandomizerPlugin.globalEnabled)
                return true;
        if (!ULTRARandomizerPlugin.RandomizeText)
                return true;
          
            ULTRARandomizerPlugin.Log.LogInfo(caption);
            if(!ULTRARandomizerPlugin.lesTexts.Contains(caption))
            {
                ULTRARandomizerPlugin.lesTexts.Add(caption);
            }

                  // The pool holds at least the caption just added, so Range(0, Count) never
                  // indexes an empty list. With one entry, the caption shows unchanged.
                  caption = ULTRARandomizerPlugin.lesTexts[UnityEngine.Random.Range(0, ULTRARandomizerPlugin.lesTexts.Count)];
            ULTRARandomizerPlugin.Log.LogInfo(caption);
            Subtitle subtitle = UnityEngine.Object.Instantiate <Subtitle>(___subtitleLine, ___container, true);

            subtitle.GetComponentInChildren<TMP_Text>().text = caption;

                  if (audioSource != null)
            {
                subtitle.distanceCheckObject = audioSource;
            }
            subtitle.gameObject.SetActive(true);
            // With no previous subtitle, the new one starts the chain; otherwise it is queued
            // after the last one. Either way, it becomes the new tail.
            if (!___previousSubtitle)
            {
                subtitle.ContinueChain();
            }
            else
            {
                ___previousSubtitle.nextInChain = subtitle;
            }
            ___previousSubtitle = subtitle;


            return false;
        }
    }
}
