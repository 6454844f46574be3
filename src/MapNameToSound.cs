/*
 * Maps sound names to lists of clips and returns a random clip for a name.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapNameToSound : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // The map is static and is filled only while empty, so the first instance to start
        // supplies the entries for all later lookups. A repeated name makes Add throw.
        if (soundsMap.Count == 0)
        {
            foreach (Name2SoundElement element in this.sounds)
            {
                soundsMap.Add(element.Name, element);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns null when the name is unknown or has no clips.
    /// </summary>
    public static AudioClip getAudio(string name)
    {
        if (null == soundsMap) {
            return null;
        }

        if (!soundsMap.ContainsKey(name)) {
            return null;
        }
            
        Name2SoundElement element = soundsMap[name];
        if (null == element.sounds || element.sounds.Count < 1) {
            return null;
        }

        return DalsadexUtils.randomList<AudioClip>(1, element.sounds, false) [0];
    }

    public List<Name2SoundElement> sounds;

    public static Dictionary<string, Name2SoundElement> soundsMap = new Dictionary<string, Name2SoundElement>();

}
