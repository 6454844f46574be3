/*
 * Tests the menu, options, rate, info, slide and prompt-timer behaviour. Each scene is registered
 * with Player as a builder that makes a tagged Main Camera with an AudioSource plus the screen's
 * objects. The test then loads it and advances frames or simulated time. The constructor clears
 * shared static state, selects English, and collects log messages and finished speech into
 * per-test lists. Played and the speech checks read those lists, so audio is verified by the log
 * lines it produces. Helpers build sprites, buttons, clips and the Options canvas, and Due turns a
 * saved millisecond timestamp into the time left until it falls due.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Demo;
using Crosstales.RTVoice.Demo.Util;
using IxriTix;
using PaperPlaneTools;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus and other screens: each scene is a Main Camera with an AudioSource
/// plus the screen's objects, run by Player.
/// </summary>
public class MenuTests : IDisposable
{
	/// <summary>
	/// Used twice: as every scene an Options button may load, and as keys that must have
	/// translations.
	/// </summary>
	static readonly string[] MenuScenes = { "scene_menu", "scene_options", "scene_rateus", "scene_game_1", "scene_game_2", "scene_game_3", "scene_game_5", "scene_helpus" };
	readonly List<string> log = new List<string>();
	readonly List<string> spoken = new List<string>();
	/// <summary>
	/// Kept in a field so Dispose removes the same delegate it added.
	/// </summary>
	readonly Application.LogCallback logged;
	/// <summary>
	/// 0.2 seconds at 1000 samples per second, so 200 samples.
	/// </summary>
	readonly AudioClip click = Clip("click", 0.2f);

	public MenuTests()
	{
		Player.Reset();
		KGAlgorithm.scenesNames.Clear();
		DalsadexGOHelper.Instance.Clear();
		// Clearing the pack makes the next clip lookup rebuild it; the translation test relies on
		// that.
		LanguagePackSingleton.audiopack = null;
		DalsadexIcon.nextScene = string.Empty;
		showinfo.active = false;
		CheckTTS.TTS_active = true;
		Language("en");
		logged = (message, stack, type) => log.Add(message);
		Application.logMessageReceived += logged;
		// Records the text of each utterance once it finishes.
		Speaker.OnSpeakComplete += e => spoken.Add(e.Wrapper.Text);
	}

	public void Dispose()
	{
		Application.logMessageReceived -= logged;
	}

	/// <summary>
	/// Init must follow the save: the translation test shows that changing the pref alone leaves
	/// the old language's texts in place.
	/// </summary>
	static void Language(string lang)
	{
		PlayerPrefs.SetString("langname", lang);
		TextUtils.Instance.Init();
	}

	/// <summary>Registers the scene: the Main Camera, then build.</summary>
	static void Scene(string name, Action build = null)
	{
		// The builder runs on every load, so each Start gets fresh objects.
		Player.AddScene(name, () =>
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioSource>();
			if (build != null) build();
		});
	}

	static void Start(string name)
	{
		Player.LoadScene(name);
		Player.Frame();
	}

	static string Active()
	{
		return SceneManager.GetActiveScene().name;
	}

	static AudioClip Clip(string name, float seconds)
	{
		// seconds times 1000 samples, mono, at 1000 Hz; 0.5 seconds gives 500 samples.
		return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
	}

	static Sprite Picture(string name)
	{
		return Sprite.Create(GameScene.Texture(name), new Rect(0, 0, 72, 72), new Vector2(0.5f, 0.5f), 72);
	}

	static GameObject Button(string name, float x)
	{
		GameObject go = GameScene.Sprite(name, x, 0);
		// Gives the sprite a 2D collider so there is a surface for Player.Tap to hit.
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	bool Played(string clip)
	{
		// Matches the exact log line for a clip played through the camera's AudioSource, e.g.
		// "AudioSource Main Camera plays click".
		return log.Contains("AudioSource Main Camera plays " + clip);
	}

	static string Shown(string name)
	{
		GameObject go = GameObject.Find(name);
		Text text = go.GetComponent<Text>();
		// Legacy Text is tried first, then TextMeshProUGUI; a name that finds no object throws.
		return text != null ? text.text : go.GetComponent<TextMeshProUGUI>().text;
	}

	static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		// Console.Out is restored in finally, so a throwing action still leaves the console as it
		// was.
		try { action(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	/// <summary>The "Canvas" with Options and the texts it names, legacy Text and TextMeshProUGUI.</summary>
	Options OptionsCanvas()
	{
		Options options = new GameObject("Canvas").AddComponent<Options>();
		options.audioClip = click;
		// Two languages and three level names; the level cycle in later tests follows the length
		// of levelname.
		options.langname = new[] { "en", "hi" };
		options.levelname = new[] { "hints_off", "hints_on", "hints_on" };
		foreach (string name in new[] { "Text_play", "Text_back", "Text_fruits", "Text_tts" })
			new GameObject(name).AddComponent<TextMeshProUGUI>();
		foreach (string name in new[] { "MenuText", "LevelText", "Text_animals", "RateusText" })
			new GameObject(name).AddComponent<Text>();
		return options;
	}

	// Options texts
	[Fact]
	public void OptionsStartDefaultsToEnglishAndShowsEveryText()
	{
		// With every pref deleted, no language is saved, so the check below shows English is
		// chosen as the default.
		PlayerPrefs.DeleteAll();
		Scene("scene_options", () => OptionsCanvas());
		Start("scene_options");

		Assert.Equal("en", PlayerPrefs.GetString("langname"));
		Assert.Equal("Play", Shown("Text_play"));
		Assert.Equal("Back", Shown("Text_back"));
		Assert.Equal("Fruits", Shown("Text_fruits"));
		Assert.Equal("Menu", Shown("MenuText"));
		Assert.Equal("Animals", Shown("Text_animals"));
		Assert.Equal("Help us", Shown("RateusText"));
	}

	// Options buttons
	[Fact]
	public void OptionsButtonsCycleLoadQuitAndOpenTheStore()
	{
		// Every scene gets an Options canvas, so after each button loads a new scene there is a
		// fresh Options to find.
		foreach (string name in MenuScenes) Scene(name, () => OptionsCanvas());
		Start("scene_options");
		Options options = UnityEngine.Object.FindObjectOfType<Options>();

		// One click moves from the default "en" to the next entry, "hi", and redraws the texts in
		// Hindi.
		options.LanguageClick();
		Assert.Equal("hi", PlayerPrefs.GetString("langname"));
		Assert.Equal("खेलें", Shown("Text_play"));
		options.LevelClick();
		Assert.Equal("संकेत चालू", Shown("LevelText"));
		Assert.True(Played("click"));

		string printed = Printed(() => { options.ClickURL(); options.ClickOtherGames(); });
		Assert.Contains("OpenURL market://details?id=com.example.app", printed);
		Assert.Contains("OpenURL market://search?q=pub:Example Studio", printed);
		// Opening the store pushes the help-us prompt about seven days out.
		Assert.InRange(Due(DalsadexUtils.NAME_IS_HELP_US).TotalDays, 6.99, 7);

		var buttons = new (Action<Options>, string)[] { (o => o.PlayGame(), "scene_menu"), (o => o.GoToOptions(), "scene_options"),
			(o => o.GoToRateus(), "scene_rateus"), (o => o.GoToStartGame(), "scene_game_1"), (o => { o.BackSceneName = "scene_rateus"; o.ClickBack(); }, "scene_rateus") };
		// Each press is followed by one frame, after which the named scene must be active.
		foreach ((Action<Options> press, string scene) in buttons)
		{
			press(UnityEngine.Object.FindObjectOfType<Options>());
			Player.Frame();
			Assert.Equal(scene, Active());
		}
		// Of all those loads, only the one to scene_game_1 is kept in the scene history.
		Assert.Equal(new List<string> { "scene_game_1" }, KGAlgorithm.scenesNames);

		UnityEngine.Object.FindObjectOfType<Options>().GoToExit();
		Assert.True(Player.Quit);
	}

	// Language flag
	[Fact]
	public void FlagTapCyclesTheLanguageFlagAndTexts()
	{
		// Starting in Hindi makes the first tap switch to English.
		Language("hi");
		Sprite english = Picture("en"), hindi = Picture("hi");
		Image flag = null;
		GameObject language = null;
		Scene("scene_options", () =>
		{
			OptionsCanvas();
			flag = new GameObject("Flag").AddComponent<Image>();
			new GameObject("Text_language").AddComponent<TextMeshProUGUI>();
			language = Button("Language", 3);
			languagechoice choice = language.AddComponent<languagechoice>();
			choice.langsprite = new[] { english, hindi };
			choice.langname = new[] { "en", "hi" };
			choice.sound = click;
		});
		Start("scene_options");
		// The saved index 1 is the position of "hi" in the flag's langname list.
		Assert.Equal(1, PlayerPrefs.GetInt("lang"));
		Assert.Same(hindi, flag.sprite);
		Assert.Equal("hi", Shown("Text_language"));

		Player.Tap(language);
		Assert.Equal("en", PlayerPrefs.GetString("langname"));
		Assert.Same(english, flag.sprite);
		Assert.Equal("en", Shown("Text_language"));
		Assert.Equal("Play", Shown("Text_play"));
		Assert.True(Played("click"));
	}

	// Level choice
	[Fact]
	public void LevelChoiceTapCyclesLevelSpriteAndSound()
	{
		// Level 1 shows the second sprite; one tap moves to level 2 and the third sprite and name.
		PlayerPrefs.SetInt("level", 1);
		Sprite[] sprites = { Picture("off"), Picture("on"), Picture("more") };
		GameObject hints = null;
		Scene("scene_options", () =>
		{
			hints = Button("Hints", 0);
			HintChoice choice = hints.AddComponent<HintChoice>();
			choice.choiceSprite = sprites;
			choice.levelName = new[] { "hints_off", "hints_on", "hints_more" };
			choice.sound = click;
		});
		Start("scene_options");
		Assert.Same(sprites[1], GameScene.Shown(hints));
		Assert.Equal("hints_on", PlayerPrefs.GetString("levelName"));

		Player.Tap(hints);
		Assert.Equal(2, PlayerPrefs.GetInt("level"));
		Assert.Same(sprites[2], GameScene.Shown(hints));
		Assert.Equal("hints_more", PlayerPrefs.GetString("levelName"));
		Assert.True(Played("click"));
	}

	[Fact]
	public void LanguageAndLevelCycleRoundFromTheirDefaults()
	{
		// An unknown language code, to check the fallback.
		PlayerPrefs.SetString("langname", "zz");
		Sprite[] sprites = { Picture("off"), Picture("on") };
		GameObject hints = null;
		Scene("scene_options", () =>
		{
			OptionsCanvas();
			hints = Button("Hints", 0);
			HintChoice hint = hints.AddComponent<HintChoice>();
			hint.choiceSprite = sprites;
			hint.levelName = new[] { "hints_off", "hints_on" };
			languagechoice choice = Button("Language", 3).AddComponent<languagechoice>();
			choice.langsprite = sprites;
			choice.langname = new[] { "en", "hi" };
		});
		// GetLevel gives 1 before the scene starts, while HintChoice later shows sprite 0 for the
		// same prefs.
		Assert.Equal(1, Options.GetLevel());
		Start("scene_options");
		// An unknown saved language falls back to the first; HintChoice reads an unset level as 0.
		Assert.Equal("en", PlayerPrefs.GetString("langname"));
		Assert.Equal(0, PlayerPrefs.GetInt("lang"));
		Assert.Same(sprites[0], GameScene.Shown(hints));

		Options options = UnityEngine.Object.FindObjectOfType<Options>();
		// With three level names the cycle runs 1, 2, 0, and landing on 0 stores "hints_off".
		options.LevelClick();
		Assert.Equal(2, PlayerPrefs.GetInt("level"));
		options.LevelClick();
		Assert.Equal(0, PlayerPrefs.GetInt("level"));
		Assert.Equal("hints_off", PlayerPrefs.GetString("levelname"));
		// HintChoice has only two names, so two taps go 0, 1, 0; likewise two language clicks go
		// en, hi, en.
		Player.Tap(hints);
		Player.Tap(hints);
		Assert.Equal(0, PlayerPrefs.GetInt("level"));
		options.LanguageClick();
		options.LanguageClick();
		Assert.Equal("en", PlayerPrefs.GetString("langname"));
		Assert.Equal("Play", Shown("Text_play"));
	}

	ButtonChangeScene MenuButtons(string name, string play, string options)
	{
		// Assigned only when the scene loads, so the returned value is null at first; tests find
		// the component with FindObjectOfType.
		ButtonChangeScene button = null;
		Scene(name, () =>
		{
			button = new GameObject("Buttons").AddComponent<ButtonChangeScene>();
			button.PlaySceneName = play;
			button.OptionSceneName = options;
			button.buttonClickSound = click;
		});
		return button;
	}

	// Menu buttons
	[Fact]
	public void MenuButtonPlaysTheClickAndLoadsOneSecondLater()
	{
		MenuButtons("scene_menu", "scene_game_1", "scene_options");
		Scene("scene_game_1");
		Start("scene_menu");
		ButtonChangeScene button = UnityEngine.Object.FindObjectOfType<ButtonChangeScene>();

		button.PlayGameScene();
		Assert.True(Played("click"));
		// The click plays at once and the load comes about one second later: still on the menu at
		// 0.9 seconds, switched by 1.1.
		Player.Wait(0.9f);
		Assert.Equal("scene_menu", Active());
		Player.Wait(0.2f);
		Assert.Equal("scene_game_1", Active());

		button.ExitGame();
		Assert.True(Player.Quit);
	}

	[Fact]
	public void MenuButtonIgnoresShortNamesAndGoesBack()
	{
		Scene("scene_menu");
		// "abc" and "back" are the short names: play and tutorial should do nothing, while "back"
		// returns to the previous scene and empties the history.
		MenuButtons("scene_options", "abc", "back");
		Start("scene_menu");
		DalsadexUtils.changeScene("scene_options");
		Player.Frame();
		ButtonChangeScene button = UnityEngine.Object.FindObjectOfType<ButtonChangeScene>();

		button.PlayGameScene();
		button.TutorialGameScene();
		Player.Wait(1.5f);
		Assert.Equal("scene_options", Active());

		button.OptionsScene();
		Player.Wait(1.1f);
		Assert.Equal("scene_menu", Active());
		Assert.Empty(KGAlgorithm.scenesNames);
	}

	// Scene icons
	[Fact]
	public void SceneIconTapPlaysTheSoundAndLoadsItsScene()
	{
		GameObject lion = null, bus = null;
		Scene("scene_menu", () =>
		{
			lion = GameScene.Sprite("lion", -3, 0);
			bus = GameScene.Sprite("bus", 3, 0);
			DalsadexIconScene icons = new GameObject("Icons").AddComponent<DalsadexIconScene>();
			icons.sound = click;
			icons.icons.Add(new IconPair { icon = lion, goToScene = "scene_game_1" });
			icons.icons.Add(new IconPair { icon = bus, goToScene = "scene_game_2" });
		});
		Scene("scene_game_2");
		Start("scene_menu");
		// On start the icon script adds a DalsadexIcon and a BoxCollider2D to each listed icon.
		Assert.NotNull(lion.GetComponent<DalsadexIcon>());
		Assert.NotNull(bus.GetComponent<BoxCollider2D>());

		Player.Tap(bus);
		Assert.True(Played("click"));
		Player.Wait(0.9f);
		Assert.Equal("scene_menu", Active());
		Player.Wait(0.2f);
		Assert.Equal("scene_game_2", Active());
		Assert.Equal(new List<string> { "scene_menu" }, KGAlgorithm.scenesNames);
	}

	// Random icon
	[Fact]
	public void RandomIconLoadsARandomSceneOrHelpUsWhileDue()
	{
		string[] randomScenes = { "scene_game_2", "scene_game_3" };
		Scene("scene_menu", () =>
		{
			new GameObject("Icons").AddComponent<DalsadexIconScene>().sound = click;
			Button("dice", 0).AddComponent<DalsadexRandomIcon>().randomScenes.AddRange(randomScenes);
		});
		// Pushing help-us a week out makes the dice load one of the random scenes.
		DalsadexUtils.RemoveLongHelpUs();
		Start("scene_menu");
		Player.Tap(GameObject.Find("dice"));
		Assert.True(Played("click"));
		Player.Wait(1.1f);
		Assert.Contains(Active(), randomScenes);

		// A saved value of 1 millisecond is long past, so help-us is due. The dice then opens
		// scene_helpus and keeps its random pick in DalsadexIcon.nextScene.
		PlayerPrefs.SetString(DalsadexUtils.NAME_IS_HELP_US, "1");
		Start("scene_menu");
		Player.Tap(GameObject.Find("dice"));
		Player.Wait(1.1f);
		Assert.Equal("scene_helpus", Active());
		Assert.Contains(DalsadexIcon.nextScene, randomScenes);
	}

	// Back button
	[Fact]
	public void BackButtonTapGoesToThePreviousScene()
	{
		Scene("scene_menu");
		Scene("scene_game_1", () => Button("Back", 0).AddComponent<backToMenu>());
		Start("scene_menu");
		// Moving from the menu records it in the history, so Back has somewhere to return to.
		DalsadexUtils.changeScene("scene_game_1");
		Player.Frame();
		Player.Frame();

		Player.Tap(GameObject.Find("Back"));
		Player.Wait(0.2f);
		Assert.Equal("scene_menu", Active());
	}

	/// <summary>A game scene whose info button (showinfo) shows the InfoAboutScene panel.</summary>
	static GameScene InfoScene(string lang, AudioClip description)
	{
		// The GameScene comes first because its constructor resets Player; the language and the
		// optional description clip are set after that.
		GameScene scene = new GameScene();
		Language(lang);
		if (description != null) Player.AddResource("Translations/" + lang + "/scene_game", description);
		scene.Load("scene_game_12", () =>
		{
			new GameObject("Option Panel");
			Button("Info", 5).AddComponent<showinfo>();
		});
		// Two frames let the scene start and the info panel appear.
		Player.Frame();
		Player.Frame();
		return scene;
	}

	// Scene info
	[Fact]
	public void InfoPanelShowsSpeaksHidesOnTapAndShowsAgain()
	{
		GameScene scene = InfoScene("en", Clip("about_en", 1));
		// GameScene's Player.Reset dropped the handler the constructor added.
		Speaker.OnSpeakComplete += e => spoken.Add(e.Wrapper.Text);
		GameObject panel = GameObject.Find("InfoAboutScene(Clone)");
		string text = TextUtils.Instance.getText("scene_game");
		Assert.Equal(text, Shown("SceneText"));
		Assert.True(showinfo.active);
		Assert.Contains("AudioSource Main Camera plays about_en", scene.log);
		Assert.Contains("AudioSource Main Camera plays speech", scene.log);

		Player.Wait(2.1f);
		Player.Tap(panel);
		Assert.False(panel.activeSelf);
		Assert.False(showinfo.active);
		Assert.Equal("AudioSource Main Camera stops", scene.log.FindLast(l => l.StartsWith("AudioSource")));

		Player.Tap(GameObject.Find("Info"));
		Assert.True(panel.activeSelf);
		Assert.True(showinfo.active);
		// Fifteen seconds gives the spoken description time to finish and reach the spoken list.
		Player.Wait(15);
		Assert.Contains(text, spoken);
	}

	[Fact]
	public void InfoPanelIgnoresTapsForTwoSeconds()
	{
		// Hindi uses the InfoAboutSceneHi prefab; a tap at 1.8 seconds falls inside the guard, so
		// the panel stays open.
		InfoScene("hi", null);
		GameObject panel = GameObject.Find("InfoAboutSceneHi(Clone)");
		Assert.Equal(TextUtils.Instance.getText("scene_game"), Shown("SceneText"));

		Player.Wait(1.8f);
		Player.Tap(panel);
		Assert.True(panel.activeSelf);
		Assert.True(showinfo.active);
	}

	Slides SlidesScene(string clipOfSlide1, bool textObjectAssigned = false)
	{
		// Three slides carry clip0, the given clip or none for slide 1, and clip2. The scene is
		// reached from the menu so QuitSlide has a previous scene to go back to.
		Slides slides = null;
		Scene("scene_menu");
		Scene("scene_game_3", () =>
		{
			GameObject description = new GameObject("Description");
			description.AddComponent<TextMeshProUGUI>();
			GameObject show = new GameObject("Slide");
			show.AddComponent<SpriteRenderer>();
			slides = show.AddComponent<Slides>();
			if (textObjectAssigned) slides.textObject = description;
			slides.defaultSprites = new List<Sprite>();
			slides.defaultSounds = new List<AudioClip>();
			slides.slides = new List<SlideElement>();
			for (int i = 0; i < 3; i++)
			{
				SlideElement slide = new SlideElement { sprite = Picture("slide" + i) };
				string clip = i == 1 ? clipOfSlide1 : "clip" + i;
				if (clip != null) slide.audioClips.Add(Clip(clip, 0.5f));
				slides.slides.Add(slide);
			}
		});
		Start("scene_menu");
		DalsadexUtils.changeScene("scene_game_3");
		Player.Frame();
		Player.Frame();
		return slides;
	}

	int Slide(Slides slides)
	{
		Sprite shown = slides.GetComponent<SpriteRenderer>().sprite;
		// Index of the slide whose sprite is shown, or -1 when none matches.
		return slides.slides.FindIndex(s => s.sprite == shown);
	}

	// Slides
	[Fact]
	public void SlidesSpeakTheDescriptionThenPlayTheSlideAndWrap()
	{
		Slides slides = SlidesScene("clip1");
		// The first slide is random, so later checks are relative to it.
		int first = Slide(slides);
		Assert.InRange(first, 0, 2);
		Assert.Equal(TextUtils.Instance.getText("scene_game"), Shown("Description"));
		Assert.False(Played("speech"));

		// Speech starts after about 0.35 seconds, and the first slide's clip plays only after it.
		Player.Wait(0.35f);
		Assert.True(Played("speech"));
		Player.Wait(15);
		Assert.Equal(new List<string> { Shown("Description") }, spoken);
		Assert.True(log.IndexOf("AudioSource Main Camera plays clip" + first) > log.IndexOf("AudioSource Main Camera plays speech"));

		// Next wraps modulo three: from first = 2 the slides go 0, 1, 2, and the clip just played
		// is always the new slide's.
		for (int i = 1; i <= 3; i++)
		{
			slides.NextSlide();
			Assert.Equal((first + i) % 3, Slide(slides));
			Assert.Equal("AudioSource Main Camera plays clip" + (first + i) % 3, log[log.Count - 1]);
		}
		// Back walks the other way: from 2 it gives (2+2)%3 = 1, then 0, then 2.
		for (int i = 1; i <= 3; i++)
		{
			slides.BackSlide();
			Assert.Equal((first + 3 - i) % 3, Slide(slides));
		}

		// Quitting loads the menu; loading the slides again shows the description again.
		slides.QuitSlide();
		Player.Frame();
		Assert.Equal("scene_menu", Active());
		DalsadexUtils.changeScene("scene_game_3");
		Player.Frame();
		Player.Frame();
		Assert.Equal(TextUtils.Instance.getText("scene_game"), Shown("Description"));
	}

	[Fact]
	public void SlideSpeaksFirstWithoutSpeechEngineOrClip()
	{
		// Slide 1 has no clip and the description goes into the assigned text object.
		Slides slides = SlidesScene(null, true);
		Assert.Equal(TextUtils.Instance.getText("scene_game"), Shown("Description"));
		Player.Wait(15);
		CheckTTS.TTS_active = false;
		while (Slide(slides) != 0) slides.NextSlide();
		log.Clear();
		spoken.Clear();

		slides.NextSlide();
		// Slide 1 still plays only speech and speaks the description once, and no slide clip
		// plays.
		Assert.Equal(new[] { "AudioSource Main Camera plays speech" }, log.FindAll(l => l.Contains(" plays ")));
		Player.Wait(15);
		Assert.Equal(Shown("Description"), Assert.Single(spoken));
		Assert.DoesNotContain(log, l => l.Contains(" plays clip"));

		slides.NextSlide();
		Assert.False(Played("clip2"));
		Player.Wait(15);
		// On slide 2, clip2 waits until the speech has played.
		Assert.True(log.IndexOf("AudioSource Main Camera plays clip2") > log.LastIndexOf("AudioSource Main Camera plays speech"));
	}

	// Speech
	[Fact]
	public void SpeechIsActiveOnlyWithAVoiceAndSpeaksThroughTheCamera()
	{
		GameObject notice = null;
		Scene("scene_options", () => notice = new GameObject("Notice").AddComponent<CheckTTS>().gameObject);
		// No voice exists for "zz", so speech turns off and the notice shows; English turns speech
		// on and hides it.
		PlayerPrefs.SetString("langname", "zz");
		Start("scene_options");
		Assert.False(CheckTTS.TTS_active);
		Assert.True(notice.activeSelf);

		Language("en");
		Start("scene_options");
		Assert.True(CheckTTS.TTS_active);
		Assert.False(notice.activeSelf);

		SoundUtils.Instance.SpeachText("Hello");
		Assert.True(Played("speech"));
		SoundUtils.Instance.TranslateTagAndSpeachMuteOther("play");
		// A null tag returns Guid.Empty.
		Assert.Equal(Guid.Empty, SoundUtils.Instance.TranslateTagAndSpeach(null));
		Player.Wait(10);
		// Only the translated tag's text is recorded as finished.
		Assert.Equal(new List<string> { "Play" }, spoken);
	}

	// Rate box
	[Fact]
	public void RateBoxTextsAreTranslatedAndThePromptShowsEachSecond()
	{
		Language("hi");
		RateBoxPrefabScript box = null;
		Scene("scene_rateus", () =>
		{
			box = new GameObject("RateBox").AddComponent<RateBoxPrefabScript>();
			box.gameObject.AddComponent<ShowRateusScript>();
		});
		Start("scene_rateus");
		Assert.Equal("हमारी मदद करें", box.title);
		Assert.Equal(TextUtils.Instance.getText("help_rateus"), box.message);
		Assert.Equal("रेटिंग दें", box.rateButton);
		Assert.Equal("बाद में", box.postponeButton);
		Assert.Equal("नहीं, धन्यवाद", box.rejectButton);

		// 3.5 seconds is enough for three prompts, one per second.
		Player.Wait(3.5f);
		Assert.Equal(3, log.FindAll(l => l == "RateBox: prompt shown").Count);
	}

	static TimeSpan Due(string key)
	{
		// Ticks divided by 10000 give milliseconds, matching the saved value; a value seven days
		// ahead gives 7.
		return TimeSpan.FromMilliseconds(long.Parse(PlayerPrefs.GetString(key)) - DateTime.Now.Ticks / 10000);
	}

	// Prompt timers
	[Fact]
	public void HelpUsAndAdsPromptsFallDueAfterTheirWait()
	{
		Assert.True(DalsadexUtils.IsHelpUsRemoved());
		// Help-us starts about two days off, RemoveLongHelpUs makes it seven, and a time 1 ms ago
		// makes it due.
		Assert.InRange(Due("helpus").TotalDays, 1.99, 2);
		DalsadexUtils.RemoveLongHelpUs();
		Assert.InRange(Due("helpus").TotalDays, 6.99, 7);
		Assert.True(DalsadexUtils.IsHelpUsRemoved());
		PlayerPrefs.SetString("helpus", (DateTime.Now.Ticks / 10000 - 1).ToString());
		Assert.False(DalsadexUtils.IsHelpUsRemoved());
		DalsadexUtils.AddHelpUs();
		// AddHelpUs stores "0"; RemoveAds puts ads twenty days off and AddAds brings them back.
		Assert.Equal("0", PlayerPrefs.GetString("helpus"));

		Assert.False(DalsadexUtils.IsAdsRemoved());
		DalsadexUtils.RemoveAds();
		Assert.InRange(Due("isR").TotalDays, 19.99, 20);
		Assert.True(DalsadexUtils.IsAdsRemoved());
		DalsadexUtils.AddAds();
		Assert.False(DalsadexUtils.IsAdsRemoved());

		// The interstitial timer starts 5 minutes back and restarts on a scene start 10 minutes on.
		FieldInfo last = typeof(ShowInterestial).GetField("lastTime", BindingFlags.NonPublic | BindingFlags.Static);
		Scene("scene_game_1", () => new GameObject("Ads").AddComponent<ShowInterestial>());
		Start("scene_game_1");
		Assert.InRange((DateTime.Now - (DateTime)last.GetValue(null)).TotalMinutes, 4, 6);
		// Eleven minutes back is past the ten-minute span, so the next scene start resets the
		// timer to now.
		last.SetValue(null, DateTime.Now.AddMinutes(-11));
		Start("scene_game_1");
		Assert.InRange((DateTime.Now - (DateTime)last.GetValue(null)).TotalMinutes, 0, 1);
	}

	// Translations
	[Fact]
	public void TranslationsHoldTheCurrentLanguageAndFallBack()
	{
		Language("hi");
		Assert.Equal("खेलें", TextUtils.Instance.getText("play"));
		// Without Init the texts stay Hindi even though the pref now says English.
		PlayerPrefs.SetString("langname", "en");
		Assert.Equal("खेलें", TextUtils.Instance.getText("play"));
		Language("en");
		Assert.Equal("Play", TextUtils.Instance.getText("play"));
		// scene_game_12 falls back to the scene_game text, and a missing key comes back as "en:
		// nokey".
		Assert.Equal(TextUtils.Instance.getText("scene_game"), TextUtils.Instance.getText("scene_game_12"));
		Assert.Equal("en: nokey", TextUtils.Instance.getText("nokey"));

		// The pack keeps its first lookup: a clip added later is found only after audiopack is
		// cleared.
		Assert.Null(LanguagePackSingleton.findClip("en", "scene_menu"));
		AudioClip clip = Clip("menu_en", 1);
		Player.AddResource("Translations/en/scene_menu", clip);
		Assert.Null(LanguagePackSingleton.findClip("en", "scene_menu"));
		LanguagePackSingleton.audiopack = null;
		Assert.Same(clip, LanguagePackSingleton.findClip("en", "scene_menu"));
	}

	[Fact]
	public void EveryKeyTheScreensNameIsTranslated()
	{
		List<string> keys = new List<string> { "Animals", "Vehicles", "Fruits", "Instruments" };
		keys.AddRange(MenuScenes);
		// Every public field of TextLanguageConst is read as a static string key.
		foreach (FieldInfo key in typeof(TextLanguageConst).GetFields())
			keys.Add((string)key.GetValue(null));
		foreach (string lang in new[] { "en", "hi" })
		{
			Language(lang);
			foreach (string key in keys)
				Assert.False(TextUtils.Instance.getText(key).StartsWith(lang + ": "), lang + ": " + key);
		}
	}

	// Platform objects
	[Fact]
	public void PlatformObjectsFollowThePlatformPrefsStayAndExitDoesNothing()
	{
		GameObject unsupported = null, windows = null, demo = null, exit = null;
		Speaker.MaryMode = false;
		GUISpeech.isNative = true;
		Scene("scene_menu", () =>
		{
			unsupported = new GameObject("Unsupported");
			windows = new GameObject("Windows");
			demo = new GameObject("Demo");
			PlatformEnabler here = new GameObject("Here").AddComponent<PlatformEnabler>();
			here.EnabledPlatforms = new List<Platform> { Platform.Unsupported };
			here.Objects = new[] { unsupported };
			PlatformEnabler other = new GameObject("Other").AddComponent<PlatformEnabler>();
			other.EnabledPlatforms = new List<Platform> { Platform.Windows, Platform.Android };
			other.Objects = new[] { windows };
			new GameObject("Native").AddComponent<NativeDisabler>().Objects = new[] { demo };
			new GameObject("Prefs").AddComponent<ClearPlayerPrefs>().clearOnStartInDebug = true;
			exit = Button("Exit", 0);
			exit.AddComponent<ExitGame>();
		});
		PlayerPrefs.SetInt("level", 2);
		// The platform runs as Unsupported: only the first enabler's object stays on. The native
		// disabler hides the demo, and clearing prefs on start leaves the saved level of 2.
		Start("scene_menu");
		Assert.True(unsupported.activeSelf);
		Assert.False(windows.activeSelf);
		Assert.False(demo.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("level"));

		GUISpeech.isNative = false;
		// With native speech off, the exit tap turns the demo back on, neither quits nor changes
		// the scene.
		Player.Tap(exit);
		Assert.True(demo.activeSelf);
		Assert.False(Player.Quit);
		Assert.Equal("scene_menu", Active());
	}
}
