/*
 * Lets the player cycle through the configured languages by click or touch, storing the choice in
 * PlayerPrefs as an index ("lang") and a name ("langname"). Start turns the saved name back into
 * its index. Each change reloads TextUtils and refreshes the Options texts on the Canvas, the
 * language label and the flag image.
 */
using UnityEngine;

[System.Serializable]
public class languagechoice : MonoBehaviour

{
	
	[SerializeField]
	public Sprite[] langsprite;
	[SerializeField]
	public string[] langname;

	[SerializeField]
	public AudioClip sound;

	private bool flagUpdated;
	// Use this for initialization
	void Start () {
		flagUpdated = false;
		string langN = PlayerPrefs.GetString("langname", "en");
		int i = 0;
		bool found = false;
		// A saved name missing from langname resets to the first language; if none was saved, the
		// name defaults to "en".
		foreach (string need in langname) {
			if (langN == langname [i]) {
				found = true;
				break;
			}
			i++;
		}
		if (found) {
			PlayerPrefs.SetInt ("lang", i);
			PlayerPrefs.SetString("langname", langname [i]);
			PlayerPrefs.Save ();
		} else {
			PlayerPrefs.SetInt ("lang", 0);
			PlayerPrefs.SetString("langname", langname [0]);
			PlayerPrefs.Save ();
		}
		this.UpdateFlag ();
		this.UpdateLanguageShortcutText();
	}

	void Update () {			
		// Retries each frame until the Flag image is found.
		if (!flagUpdated) {
			UpdateFlag ();
		}
	}
		
	public void OnTouchExit()
	{
		changeLanguage ();
	}

	public void OnMouseDown() {
		changeLanguage ();
	}

	public void UpdateFlag()
	{
		// Taking the index modulo the sprite count keeps it within the flag array.
		int lang = PlayerPrefs.GetInt ("lang", 1) % langsprite.Length;
		GameObject go = DalsadexUtils.FindGameObject ("Flag");
		if (null != go) {
			UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
			if (null != image) {
				image.sprite =  langsprite [lang];
				flagUpdated = true;
			}
		}
	}

	void changeLanguage () {
		DalsadexUtils.playSound (sound);
		int lang = PlayerPrefs.GetInt ("lang");
		// Wraps to the first language after the last one; with 3 flags, index 2 becomes 0.
		// langname must have at least as many entries as langsprite.
		int newLang = (lang + 1) % langsprite.Length;

		PlayerPrefs.SetInt ("lang", newLang);
		PlayerPrefs.SetString("langname", langname [newLang]);
		PlayerPrefs.Save ();

		TextUtils.Instance.Init ();
		GameObject go = DalsadexUtils.FindGameObject ("Canvas");
		if (null != go) {
			Options option = go.GetComponent<Options> ();
			if (null != option) {
				option.UpdateTexts();
			}
		}

		this.UpdateLanguageShortcutText ();

		UpdateFlag ();
	}

	void UpdateLanguageShortcutText() {
		int lang = PlayerPrefs.GetInt ("lang");
		Debug.Log ("UpdateLanguageText()  langid: " + lang);
		PlayerPrefs.SetString("langname", langname [lang]);
		PlayerPrefs.Save ();
		GameObject go = GameObject.Find("Text_language");
		if (go != null)
			GameObject.Find ("Text_language").GetComponent<TMPro.TextMeshProUGUI> ().text = langname [lang].ToString ();
	}
}
