/*
 * Opens the scene information display on click or touch. It activates the info panel, the option
 * panel and the scene text, initialises and speaks that text, and sets a static flag that hideInfo
 * clears.
 */
using UnityEngine;

public class showinfo : MonoBehaviour {
	private GameObject g_info;
	private GameObject sceneText;
	private GameObject g_option;
	public static bool active = false;
	// Use this for initialization
	void Start () {
		// GameObject.Find only returns active objects, so these must be active when Start runs;
		// the info panel is looked up under two clone names.
		sceneText = GameObject.Find ("SceneText");
		g_info = GameObject.Find ("InfoAboutScene(Clone)");
		if (null == g_info) {
			g_info = GameObject.Find ("InfoAboutSceneHi(Clone)");
		}
		g_option = GameObject.Find ("Option Panel");
	}

	// Update is called once per frame
	void Update () {

	}

	public void ShowTextInfo()
	{
		g_info.SetActive (true);
		g_option.SetActive (true);
		sceneText.SetActive (true);
		TextLanguage tl = (TextLanguage)sceneText.GetComponent ("TextLanguage");
		tl.initGui ();
		active = true;
		SpeachText ();
	}
		
	public void OnTouchExit() {
		if (null != sceneText) {
			ShowTextInfo ();
		} 
	}

	public void OnMouseDown() {
		if (null != sceneText) {
			ShowTextInfo ();
		} 
	}

	public static void hideInfo()
	{
		active = false;
	}

	private void SpeachText()
	{
		if (null == sceneText) {
			return;
		}
		// Looks up SceneText again and speaks its current text after silencing other speech.
		sceneText = GameObject.Find ("SceneText");
		TMPro.TextMeshProUGUI tg = sceneText.GetComponent<TMPro.TextMeshProUGUI> ();
		if (null == tg) {
			return;
		}
		SoundUtils.Instance.SpeachTextMuteOther (tg.text);
	}
}
