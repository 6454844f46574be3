/*
 * Lazily created singleton that wraps the text-to-speech Speaker. It silences speech or speaks
 * text, optionally translated from a tag, using the voice for a language code through the Main
 * Camera's AudioSource.
 */
using UnityEngine;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model.Event;

public class SoundUtils
{
	private static SoundUtils _instance = null;
	private static AudioSource _audioSource;

	public static SoundUtils Instance {			
		get { 
			if (_instance == null) {
				_instance = new SoundUtils();
			}
			return _instance;
		}
	}


	public void Silence()
	{
		Speaker.Silence();
	}

	/// <summary>
	/// Returns Guid.Empty when the text or language is null; otherwise returns the Speaker's id for
	/// the utterance, which callers can match in OnSpeakComplete.
	/// </summary>
	public System.Guid SpeachText(string textToSpeach, string lanugageCode)
	{

		if(null == textToSpeach || null == lanugageCode) {
			return System.Guid.Empty;
		}
		AudioSource audio = DalsadexUtils.FindGameObject ("Main Camera").GetComponent<AudioSource> ();
		Voice resultVoice = Speaker.VoiceForCulture (lanugageCode, 0);
		return Speaker.Speak(textToSpeach, audio, 
			Speaker.VoiceForCulture(lanugageCode, 0));
	}

	public System.Guid SpeachText(string textToSpeach)
	{
		return SpeachText(textToSpeach, TextUtils.Instance.getCurrentLanguage());
	}

	/// <summary>
	/// The MuteOther variants silence current speech before starting the new one.
	/// </summary>
	public System.Guid SpeachTextMuteOther(string textToSpeach)
	{
		SoundUtils.Instance.Silence();
		return SpeachText(textToSpeach);
	}

	public System.Guid TranslateTagAndSpeach(string tag)
	{
		if(null == tag) {
			return System.Guid.Empty;
		}
		string textToSpeach = TextUtils.Instance.getText(tag);

		return SpeachText(textToSpeach, TextUtils.Instance.getCurrentLanguage());
	}

	public System.Guid TranslateTagAndSpeachMuteOther(string tag)
	{
		SoundUtils.Instance.Silence();
		return TranslateTagAndSpeach(tag);
	}

}
