/*
 * Drives the menu and option screens. On start it makes sure a language name is stored in
 * PlayerPrefs, then fills each known caption in the current scene with text from the shared
 * TextUtils instance. Button handlers play a click sound through the main camera's AudioSource,
 * then load a scene, quit, open a store page, or cycle the language or level. Language and level
 * are kept in PlayerPrefs as both an index and a name. TextUtils reads the name, so a language
 * change must reinitialize it before the captions are refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class Options : MonoBehaviour
{
    [SerializeField]
    public AudioClip audioClip;
    [SerializeField]
    public string BackSceneName = "scene_game_5";
    [SerializeField]
    public string[] langname;
    [SerializeField]
    public string[] levelname;
    public const string DEFAULT_LANGUAGE = "en";

    Dictionary<string, string> translations = new Dictionary<string, string>();
    private void AddText(string lang, string key, string text)
    {
        translations[lang + key] = text;
    }
    private string getText(string lang, string key)
    {
        if (translations.ContainsKey(lang + key))
        {
            return translations[lang + key];
        }
        else
        {
            return string.Empty;
        }
    }

    void Start()
    {
        DalsadexGOHelper.Instance.Clear();
        // Reading with a default and writing the value back stores "en" on the first run.
        // TextUtils reads langname without a default, so it finds a language name before
        // UpdateTexts asks for captions.
        string currentLang = PlayerPrefs.GetString("langname", DEFAULT_LANGUAGE);
        PlayerPrefs.SetString("langname", currentLang);
        PlayerPrefs.Save();
        UpdateTexts();
    }

    void Update()
    {

    }

    /// <summary>
    /// Finds the object by name and sets its legacy UI Text if present, otherwise its
    /// TextMeshProUGUI. A missing object, or one with neither component, is left unchanged.
    /// </summary>
    protected void UpdateTag(string goName, string textTag)
    {
       
        GameObject go = GameObject.Find(goName);
        if (go == null)
        {
            return;
        }

        Text s = go.GetComponent<Text>();

        if (s != null)
        {
            s.text = TextUtils.Instance.getText(textTag);
        }
        else
        {
            TextMeshProUGUI u = go.GetComponent<TextMeshProUGUI>();
            if (u != null)
            {
                u.text = TextUtils.Instance.getText(textTag);
            }
        }

    }

    /// <summary>
    /// Each helper does nothing when its object is absent, so one list serves every scene. The
    /// level caption is not in it; only LevelClick refreshes it.
    /// </summary>
    public void UpdateTexts()
    {
        UpdateTag("Text_animals", "Animals");
        UpdateTag("Text_vehicles", "Vehicles");
        UpdateTag("Text_fruits", "Fruits");
        UpdateTag("Text_instruments", "Instruments");
        UpdateBackText();
        UpdateQuizText();
        UpdateExitText();
        UpdateLanguageText();
        UpdateMenuText();
        UpdateOptionsText();
        UpdatePlayText();
        UpdateRateusMenuText();
        UpdateRateusButtonText();
        UpdateHelpusButtonText();
        UpdateOurAppsButtonText();
        UpdateMissingTTSText();
    }

    /// <summary>
    /// Like the helpers below it, this skips a missing object but expects a found one to carry the
    /// component it reads. That is TextMeshProUGUI here and legacy Text for the LanguageText,
    /// MenuText, Rateus and OurApps objects. With the other type, GetComponent returns null and the
    /// text assignment throws.
    /// </summary>
    private void UpdateMissingTTSText()
    {
        GameObject go = GameObject.Find("Text_tts");
        if (go != null)
        {
            GameObject.Find("Text_tts").GetComponent<TextMeshProUGUI>().text = TextUtils.Instance.getText("text_tts");
        }
    }

    private void UpdateLanguageText()
    {
        GameObject go = GameObject.Find("LanguageText");
        if (go != null)
        {
            Debug.Log("update text");
            GameObject.Find("LanguageText").GetComponent<Text>().text = TextUtils.Instance.getText("language");
        }
    }

    private void UpdateLevelText()
    {
        // The level defaults to 1, as in LevelClick and GetLevel. levelname needs more than nLevel
        // entries, and the same entry is both stored in PlayerPrefs and used as the translation
        // key.
        int nLevel = PlayerPrefs.GetInt("level", 1);
        PlayerPrefs.SetString("levelname", levelname[nLevel]);       

        GameObject go = GameObject.Find("LevelText");
        if (go != null)
        {
            GameObject.Find("LevelText").GetComponent<Text>().text = TextUtils.Instance.getText(levelname[nLevel]);
        }
    }

    private void UpdateBackText()
    {
        GameObject go = GameObject.Find("Text_back");
        if (go != null)
        {
            GameObject.Find("Text_back").GetComponent<TextMeshProUGUI>().text = TextUtils.Instance.getText("back");
        }
    }

    private void UpdateQuizText()
    {
        GameObject go = GameObject.Find("Text_quiz");
        if (go != null)
        {
            GameObject.Find("Text_quiz").GetComponent<TextMeshProUGUI>().text = TextUtils.Instance.getText("quiz");
        }
    }

    private void UpdateOptionsText()
    {
        GameObject go = GameObject.Find("Text_options");
        if (go != null)
        {
            GameObject.Find("Text_options").GetComponent<TextMeshProUGUI>().text = TextUtils.Instance.getText("options");
        }
    }

    private void UpdatePlayText()
    {
        GameObject go = GameObject.Find("Text_play");
        if (go != null)
        {
            GameObject.Find("Text_play").GetComponent<TextMeshProUGUI>().text = TextUtils.Instance.getText("play");
        }
    }

    private void UpdateExitText()
    {
        GameObject go = GameObject.Find("Text_exit");
        if (go != null)
        {
            GameObject.Find("Text_exit").GetComponent<TextMeshProUGUI>().text = TextUtils.Instance.getText("exit");
        }
    }

    private void UpdateMenuText()
    {
        GameObject go = GameObject.Find("MenuText");
        if (go != null)
        {
            GameObject.Find("MenuText").GetComponent<Text>().text = TextUtils.Instance.getText("menu");
        }
    }

    private void UpdateRateusMenuText()
    {
        GameObject go = GameObject.Find("RateusMenuText");
        if (go != null)
        {
            GameObject.Find("RateusMenuText").GetComponent<Text>().text = TextUtils.Instance.getText("rateus_menu");
        }
    }

    private void UpdateRateusButtonText()
    {
        GameObject go = GameObject.Find("RateusButtonText");
        if (go != null)
        {
            GameObject.Find("RateusButtonText").GetComponent<Text>().text = TextUtils.Instance.getText("help_rateus");
        }
    }

    private void UpdateHelpusButtonText()
    {
        GameObject go = GameObject.Find("RateusText");
        if (go != null)
        {
            GameObject.Find("RateusText").GetComponent<Text>().text = TextUtils.Instance.getText("helpus");
        }
    }

    private void UpdateOurAppsButtonText()
    {
        GameObject go = GameObject.Find("OurAppsText");
        if (go != null)
        {
            GameObject.Find("OurAppsText").GetComponent<Text>().text = TextUtils.Instance.getText("our_apps");
        }
    }

    public void LanguageClick()
    {
        playSound();
        // "lang" defaults to 0, so the first click moves to index 1. With three names, index 2
        // wraps to (2 + 1) % 3 = 0. The name is set before TextUtils.Init, because Init loads only
        // the language named in PlayerPrefs, and UpdateTexts then reads the new dictionary.
        int nNewLang = (PlayerPrefs.GetInt("lang") + 1) % langname.Length;
        PlayerPrefs.SetInt("lang", nNewLang);
        PlayerPrefs.SetString("langname", langname[nNewLang]);
        PlayerPrefs.Save();
        TextUtils.Instance.Init();
        UpdateTexts();
    }

    public void LevelClick()
    {
        playSound();
        // Starts from the same default level 1, so with three names the sequence is 1 → 2 → 0 → 1.
        // An empty levelname array makes the modulo divide by zero.
        int nNextLevelIndex = (PlayerPrefs.GetInt("level", 1) + 1) % levelname.Length;
        PlayerPrefs.SetInt("level", nNextLevelIndex);
        PlayerPrefs.SetString("levelname", levelname[nNextLevelIndex]);        
        PlayerPrefs.Save();
        UpdateLevelText();
    }

    public void playSound()
    {
        Debug.Log("play sound");
        // Camera.main needs an AudioSource. The Sleep then blocks the calling thread for 300 ms
        // after the clip starts, which delays the scene load or other action each handler runs
        // next.
        Camera.main.GetComponent<AudioSource>().PlayOneShot(audioClip);
        System.Threading.Thread.Sleep(300);
    }

    public void GoToStartGame()
    {
        playSound();
        SceneManager.LoadScene("scene_game_1");
       
    }

    public void PlayGame()
    {
        playSound();
        SceneManager.LoadScene("scene_menu");

    }

    public void GoToOptions()
    {
        playSound();
        SceneManager.LoadScene("scene_options");
    }

    
    public void GoToRateus()
    {
        playSound();
        SceneManager.LoadScene("scene_rateus");
    }

    public void GoToExit()
    {
        playSound();
        Application.Quit();
    }

    public void ClickURL()
    {
        DalsadexUtils.RemoveLongHelpUs();
        playSound();
        Application.OpenURL("market://details?id=com.example.app");
    }

    public static int GetLevel()
    {
        int level = PlayerPrefs.GetInt("level", 1);
        Debug.Log("getLevel: " + level);
        return level;
    }

    public void ClickBack()
    {
        playSound();        
        // Goes through DalsadexUtils.changeScene rather than SceneManager, to the scene named in
        // the inspector field ("scene_game_5" unless overridden).
        DalsadexUtils.changeScene(BackSceneName);
    }

    public void ClickOtherGames()
    {
        playSound();
        Application.OpenURL("market://search?q=pub:Example Studio");
    }
}
