/*
 * Swaps a GameObject's sound clips for language-specific versions and plays one of them at random.
 * Start rebuilds the list once, and the static playSound reads whatever list the component holds
 * at that moment, so a call before Start plays untranslated clips.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxriTix
{
    public class DalsadexObjectSound : MonoBehaviour
    {
        public List<AudioClip> sounds = new List<AudioClip>();
        public string currentLang = "en";
    
        public void Start()
        {
            string lang = TextUtils.Instance.getCurrentLanguage();
            List<AudioClip> newAudioClips = new List<AudioClip>();
            // Null entries are skipped and dropped from the rebuilt list, and each clip falls back
            // to itself when no translation loads.
            foreach(AudioClip audioClip in this.sounds)
            {
                if (audioClip == null)
                {
                    continue;
                }
                AudioClip translatedClip = DalsadexObjectSound.findClip(lang, audioClip.name);
                if (translatedClip != null)
                {
                    newAudioClips.Add(translatedClip);
                }
                else
                {
                    newAudioClips.Add(audioClip);
                }
            }
            this.sounds = newAudioClips;
        }
        
        private static AudioClip findClip(string language, string clipName)
        {
            // For example, language "fr" and clip "bark" load "Translations/fr/bark"; the as cast
            // yields null when nothing loads as an AudioClip.
            return Resources.Load("Translations/" + language + "/" + clipName, typeof(AudioClip)) as AudioClip;
        }

        public static void playSound(GameObject gameobject)
        {
            if (gameobject == null)
            {
                return;
            }
            DalsadexObjectSound soundObject = gameobject.GetComponent<DalsadexObjectSound>();
            if (soundObject == null || soundObject.sounds.Count == 0)
            {
                return;
            }

            System.Random r = new System.Random();
            // Next excludes its upper bound, so the index runs 0 to Count-1; the Count check above
            // keeps that range non-empty.
            int soundIndex = r.Next(0, soundObject.sounds.Count);
            
            AudioClip audioClip = soundObject.sounds[soundIndex];
            DalsadexUtils.playSound(audioClip);
        }
    }
}
