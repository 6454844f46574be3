/*
 * Loads the translation JSON from Resources and keeps the sentences of the language named in
 * PlayerPrefs "langname" in one lazily created TextUtils instance. Lookups trim a key until a
 * known prefix matches. TextLanguage uses this to show the current scene's text in its
 * TextMeshProUGUI and to play the matching voice clip from LanguagePackSingleton. It hides the
 * scene info on a click or tap that comes more than two seconds after the text appeared.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class TSentence
{
	public string Name;
	public string Text;
	public TSentence ()
	{
	}
	
	public TSentence (string name, string text)
	{		
		Name = name;
		Text = text;
	}
}

public class TLanguage
{
	public string Lang;
	public TSentence[] Scene;
}

/// <summary>
/// Json.NET fills these types from JSON shaped as Langs, each with a Lang name and a Scene array of
/// Name and Text pairs.
/// </summary>
public class TTranslations
{
	public TLanguage[] Langs;
}

public class TextUtils
{
    Dictionary<string, string> translations = new Dictionary<string, string>();

    private TextUtils()
    {
        inittexts();
    }

    public void Init()
    {
        inittexts();
    }

    void inittexts()
    {
        TTranslations langs = new TTranslations();
        TextAsset asset = (TextAsset)Resources.Load("Translations/Translations", typeof(TextAsset));
        string jsonString = asset.text;
        langs = Newtonsoft.Json.JsonConvert.DeserializeObject<TTranslations>(jsonString);
        // Clearing before refilling means Init after a language change drops the old language. A
        // Name repeated within the chosen language makes Add throw.
        translations.Clear();
        if (langs != null)
        {
            foreach (TLanguage l in langs.Langs)
            {
                if (l.Lang == getCurrentLanguage())
                {
                    foreach (TSentence s in l.Scene)
                    {
                        translations.Add(s.Name, s.Text);

                    }
                }
            }
        }
    }

    public string getFoundedKey(string key)
    {
        string foundKey = key;
        // Drops the last character until a key matches or one character is left. "scene_game_5b"
        // finds "scene_game_5" when only that key is defined, while a key with no match returns
        // its first character.
        while (foundKey != null && foundKey.Length > 1 && !translations.ContainsKey(foundKey))
        {
            foundKey = foundKey.Substring(0, foundKey.Length - 1);
        }
        return foundKey;
    }

    public string getText(string key)
    {
        string text = string.Empty;
        string foundKey = getFoundedKey(key);
        if (translations.ContainsKey(foundKey))
        {
            translations.TryGetValue(foundKey, out text);
        }
        else
        {
            // A miss returns the language and the original key, e.g. "en: quiz", so a missing
            // translation shows on screen.
            return getCurrentLanguage() + ": " + key;
        }
        return text;
    }

    public string getCurrentLanguage()
    {
        return PlayerPrefs.GetString("langname");
    }
    
    static TextUtils instance = null;
    public static TextUtils Instance
    {
        get
        {
            // The constructor is private, so every caller shares this one dictionary. Init must
            // run again after the language changes, as LanguageClick and showGui do.
            if (instance == null)
            {
                instance = new TextUtils();
            }
            return instance;
        }
    }
}




public class TextLanguage : MonoBehaviour
 {

    float finishTime;
    GameObject complexTextObject;

    void showGui()
    {
        Debug.Log("TextLanguage: showGui()");
        if (complexTextObject != null)
        {
            complexTextObject.SetActive(true);
        }

        TextMeshProUGUI gui = GetComponent<TextMeshProUGUI>();
        if (gui == null)
        {
            return;
        }
        gui.text = string.Empty;
		gui.enabled = true;

        // Marks when the text appeared; Update ignores clicks and taps until two seconds after
        // this.
        finishTime = Time.time;

        TextUtils.Instance.Init();

        gui.text = string.Empty;

        // Clip and text both use the scene name trimmed to a known key, so a scene without its own
        // entry reuses the text and clip of its longest matching prefix.
        AudioClip clip = LanguagePackSingleton.findClip(TextUtils.Instance.getCurrentLanguage(), TextUtils.Instance.getFoundedKey(Application.loadedLevelName));
        if (clip != null)
        {
            Camera.main.GetComponent<AudioSource>().PlayOneShot(clip);
        }
        
        gui.text = TextUtils.Instance.getText(Application.loadedLevelName);
    }

    public void initGui()
    {
        complexTextObject = DalsadexUtils.GO("InfoAboutScene(Clone)");
        if (complexTextObject == null)
        {
            complexTextObject = DalsadexUtils.GO("InfoAboutSceneHi(Clone)");
        }
        showGui();
    }

    void Start()
    {
        initGui();        
    }

    public void RefreshTime()
    {
        showGui();
    }

    void HideBiale()
    {
        // Stops whatever the camera's AudioSource is playing, cutting the voice clip, before
        // hiding the info object if one was found.
        Camera.main.GetComponent<AudioSource>().Stop();
        if (complexTextObject != null)
        {
            AboutSceneInfo.SetShowState(false);
            showinfo.hideInfo();
        }
    }

    void ClearHints()
    {
        GameObject finger = GameObject.Find("palec");
        if (finger != null)
        {
            ShowHint hint = finger.GetComponent<ShowHint>();
            if (hint != null)
            {
                hint.SetState(ShowHintState.WAIT_FOR_HINT);
            }
        }
    }
	
    void Update()
    {        
        // Runs before the enabled check, so while this component exists the ShowHint found here is
        // put back in WAIT_FOR_HINT each frame. Its idle timer then never reaches WAIT_HINT_TIME.
        ClearHints();
        TextMeshProUGUI gui = GetComponent<TextMeshProUGUI>();
        if(gui == null || !gui.enabled)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (finishTime < Time.time - 2.0f)
            {
                HideBiale();
            }
        }
        if (Input.touchCount > 0)
        {
            if (finishTime < Time.time - 2.0f)
            {
                foreach (Touch t in Input.touches)
                {
                    if (t.phase == TouchPhase.Began)
                    {
                        HideBiale();
                    }
                }
            }
        }
    }
}
