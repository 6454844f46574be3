/*
 * Shows a slideshow of sprites on this object's SpriteRenderer, with the scene description shown
 * in a TextMeshPro field and spoken through the text-to-speech Speaker. Navigation wraps around in
 * both directions. Each shown slide picks a random clip from either its own list or the shared
 * defaults. When the description is spoken, the id of that speech lets the speech-complete handler
 * play the clip afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using TMPro;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model.Event;

[System.Serializable]
public class SlideElement
{
	public Sprite sprite;
	public List<AudioClip> audioClips;
	public bool defaultAudio = true;
	public bool privateAudio = false;

	/// <summary>
	/// Slides built from a sprite use the shared default sounds, and the parameterless form uses
	/// the slide's own clips.
	/// </summary>
	public SlideElement(Sprite sprite)
	{
		this.sprite = sprite;
		this.audioClips = new List<AudioClip>();
		defaultAudio = true;
		privateAudio = false;
	}

	public SlideElement()
	{
		this.sprite = null;
		this.audioClips = new List<AudioClip>();
		defaultAudio = false;
		privateAudio = true;
	}
}

public class Slides : MonoBehaviour
{
	public string backLevelName = string.Empty;
	public string levelName = string.Empty;
	public GameObject textObject = null;
    public bool soundsDefaultAll = false;
	public List<AudioClip> defaultSounds;
	public List<Sprite> defaultSprites;
	public List<SlideElement> slides;
	private SpriteRenderer sprite;
	private AudioClip currentPlayed;
	private string currentText;
	private int currentSlideIndex;
	private bool firstTime = true;
	private float StartSceneTime;
	private System.Guid uidSpeakerA;
	private bool startSceneFlag = true;

	void Start()
	{
		DalsadexGOHelper.Instance.Clear();
		this.firstTime = true;
		this.InitializeEvents();
		// Falls back to the active scene's name when the level name is missing or shorter than two
		// characters; the level name is the key for the description text.
		if (null == levelName || levelName.Length < 2) {
			levelName = SceneManager.GetActiveScene ().name;
		}

		if (null == textObject) {			
			textObject = DalsadexUtils.FindGameObject("Description");
		}
		if (null != textObject) {
			string text = TextUtils.Instance.getText (levelName);
			currentText = text;
			textObject.GetComponent<TextMeshProUGUI>().text = text;
		}
			
		sprite = GetComponent<SpriteRenderer>();
		if (null == slides) {
			slides = new List<SlideElement>();
		}

		// Default sprites are appended after any slides set in the inspector, and null entries are
		// skipped.
		foreach (Sprite oneSprite in defaultSprites) {
			if (null != oneSprite) {
				slides.Add(new SlideElement(oneSprite));
			}
		}

		if (slides.Count > 0) {
			// Starts at a random slide and shows it without sound, leaving the first sound to
			// Update.
			currentSlideIndex = Random.Range(0, slides.Count);
			this.ShowNewSlideFirstTime();
		}

		StartSceneTime = Time.time;
	}


	// Handle Subtitle Events
	void InitializeEvents()
	{
		// Add the necessery eventhandler (or use the Inspector):
		Speaker.OnSpeakComplete += speakCompleteMethod;
	}

	/// <summary>
	/// Speaker.OnSpeakComplete is static, so the handler is removed on destroy to stop it being
	/// called for a destroyed slideshow.
	/// </summary>
	void DestroyEvents()
	{
		// Remove the eventhandler (or use the Inspector):
		Speaker.OnSpeakComplete -= speakCompleteMethod;
	}

	private void OnDestroy()
	{
		this.DestroyEvents();
	}

	void Update()
	{
		if (null == textObject) {			
			textObject = DalsadexUtils.FindGameObject("Description");
			if (null != textObject) {
				string text = TextUtils.Instance.getText(levelName);
				currentText = text;
				textObject.GetComponent<TextMeshProUGUI>().text = text;
			}
		}

		if (this.firstTime) {
			// The first sound waits 0.3 seconds after Start, and PlaySoundOnSlide clears
			// firstTime, so this runs once per load.
			if (Time.time > StartSceneTime + 0.3f) {
				this.PlaySoundOnSlide();
			}
		}
	}

	public void NextSlide()
	{
		if (slides.Count > 0) {
			currentSlideIndex = (currentSlideIndex + 1) % slides.Count;
			this.ShowNewSlide();
		}
	}

	public void BackSlide()
	{
		if (slides.Count > 0) {
			// Adding Count keeps the operand non-negative, because C# % keeps the sign; with 3
			// slides, index 0 goes to 2.
			currentSlideIndex = (currentSlideIndex + slides.Count - 1) % slides.Count;
			this.ShowNewSlide();
		}
	}

	/// <summary>
	/// Resetting firstTime makes Update speak the description again.
	/// </summary>
	public void OnLevelWasLoaded()
	{
		this.firstTime = true;
	}

	public void QuitSlide()
	{
		DalsadexUtils.backScene();
	}

	public void ShowNewSlide()
	{
		if (null != sprite) {
			sprite.sprite = slides[currentSlideIndex].sprite;
			this.PlaySoundOnSlide();
		}
	}

	public void ShowNewSlideFirstTime()
	{
		if (null != sprite) {
			sprite.sprite = slides[currentSlideIndex].sprite;
		}
	}

	private void PlaySoundOnSlide()
	{
		if (currentSlideIndex < 0 || currentSlideIndex >= slides.Count) {
			return;
		}

		AudioClip resultA = null;
        AudioClip result = null;
        SlideElement element = slides[currentSlideIndex];
        // With soundsDefaultAll set, privateAudio decides the source; otherwise defaultAudio
        // decides. An empty list yields no clip.
        if (soundsDefaultAll) {
            if (element.privateAudio) {
                result = this.RandomClip(element.audioClips);
            } else {
				result = this.RandomClip(defaultSounds);
			}
		} else {
			if (element.defaultAudio) {
				result = this.RandomClip(defaultSounds);
			} else {
				result = this.RandomClip(element.audioClips);
			}
		}		
        

		if (currentPlayed != null) {
			DalsadexUtils.stopSound (currentPlayed);
		}
        currentPlayed = result;
		// Speaks the description on the first play, when no clip was chosen, or when
		// CheckTTS.TTS_active is false; otherwise the chosen clip plays at once.
		if (firstTime || currentPlayed == null || !CheckTTS.TTS_active) {
			SoundUtils.Instance.Silence ();
			AudioSource audio = DalsadexUtils.FindGameObject ("Main Camera").GetComponent<AudioSource> ();
			Voice resultVoice = Speaker.VoiceForCulture (TextUtils.Instance.getCurrentLanguage (), 0);
			uidSpeakerA = Speaker.Speak (currentText, audio, 
				Speaker.VoiceForCulture (TextUtils.Instance.getCurrentLanguage (), 0));
		} else {
			DalsadexUtils.playSound (currentPlayed);
		}
		firstTime = false;
	}

	/// <summary>
	/// Only the utterance started by PlaySoundOnSlide triggers the clip, and any other finished
	/// speech logs a warning.
	/// </summary>
	private void speakCompleteMethod(SpeakEventArgs e)
	{
		this.firstTime = false;
		if (e.Wrapper.Uid.Equals(uidSpeakerA))
		{
			if (currentPlayed != null) {
				DalsadexUtils.playSound (currentPlayed);
			}
		}
		else
			Debug.LogWarning("Unknown speaker: " + e);
	}

	private AudioClip RandomClip(List<AudioClip> list)
	{
		if (null == list || list.Count < 1) {
			return null;
		}
		int rand = Random.Range (0, list.Count);
		return list[rand];
	}
	private AudioClip SlideSpeachDescriptionAudioClip() {
		AudioClip result = null;
		if (null == levelName || levelName.Length < 1) {
			result = LanguagePackSingleton.findClip (TextUtils.Instance.getCurrentLanguage (),
			
				TextUtils.Instance.getFoundedKey (Application.loadedLevelName));
		} else {
			result = LanguagePackSingleton.findClip (TextUtils.Instance.getCurrentLanguage (), levelName);
		}

		return result;
	}
}
