using UnityEngine;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;


public class CheckTTS : MonoBehaviour
{
	public static bool TTS_active = true;

	// Use this for initialization
	void Start()
	{
		Voice voice = Speaker.VoiceForCulture(TextUtils.Instance.getCurrentLanguage(), 0);
		if (voice != null)
		{
			TTS_active = true;
			this.gameObject.SetActive(false);
		}
		else
		{
			TTS_active = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
	}
}
