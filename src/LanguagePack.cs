/*
 * Loads audio clips per language from Resources and keeps them in a static dictionary keyed as
 * language_clip, so each pair is loaded at most once. It also declares a serializable
 * scene-name/clip pair and an empty MonoBehaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LanguagePackSingleton
{
    public static Dictionary<string, AudioClip> audiopack;

    static string getResourceName(string language, string clipName)
    {
        return language + "_" + clipName;
    }

	public static AudioClip findClip(string language, string clipName)
	{
        if (audiopack == null)
        {
            audiopack = new Dictionary<string, AudioClip>();
        }

        if (!audiopack.ContainsKey(getResourceName(language, clipName)))
        {
            // Looks under Translations/<language>/<clipName> in Resources. The result is cached
            // even when it is null, so a missing clip returns null on later calls without another
            // load.
            AudioClip clip = Resources.Load("Translations/" + language + "/" + clipName, typeof(AudioClip)) as AudioClip;
            audiopack.Add(getResourceName(language, clipName), clip);
            return clip;
        }
        else
        {
            AudioClip clip = null;
            audiopack.TryGetValue(getResourceName(language, clipName), out clip);
            return clip;
        }
	}
}

[System.Serializable]
public class LanguagePackPair
{
    [SerializeField]
    public string sceneName;
    [SerializeField]
    public AudioClip audioClip;    
}

public class LanguagePack : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
