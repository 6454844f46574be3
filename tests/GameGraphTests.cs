/*
 * Exercises the game scene's node graph end to end. Each test builds its objects in a scene_game_1
 * load callback, then wires start, event, wait, random and path nodes through GameScene. Player
 * then drives frames, taps, drags and waits. The assertions read object states, shown textures,
 * played clips and where each Token stands. Start helpers hide their objects at scene start, so a
 * target mostly reads 0 until its node runs and 1 after. Token.tokenList is static and read as the
 * graph's current positions.
 */
using System.Collections.Generic;
using System.Linq;
using IxriTix;
using NodeEditorFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene's jobs: a scene graph run by DalsadexManager and KGAlgorithm,
/// driven by the stand-ins' Player, then the rules and branches those jobs rest on.
/// </summary>
public class GameGraphTests
{
	/// <summary>
	/// xunit builds a new class instance for every test case, so each test gets its own GameScene;
	/// Played reads the log this one keeps.
	/// </summary>
	readonly GameScene scene = new GameScene();

	static AudioClip Clip(string name)
	{
		// 4410 samples at 44100 Hz on one channel make a clip a tenth of a second long; only the
		// name matters to the log lines checked below.
		return AudioClip.Create(name, 4410, 1, 44100, false);
	}

	static Touch At(GameObject go, TouchPhase phase)
	{
		// A single touch at the object's screen point with a fixed delta of (5, 5). Unlike
		// Player.Tap and Drag, it lets a test send Began, Moved and Ended in separate frames and
		// hold the finger over one spot.
		return new Touch { fingerId = 0, position = Camera.main.WorldToScreenPoint(go.transform.position), phase = phase, deltaPosition = new Vector2(5, 5), deltaTime = Player.FrameTime };
	}

	bool Played(string clip)
	{
		// Matches the exact line for the AudioSource on Main Camera, so a clip played by any other
		// source does not count.
		return scene.log.Contains("AudioSource Main Camera plays " + clip);
	}

	static bool Touchable(GameObject go)
	{
		// Reads whether the object's BoxCollider2D is enabled; call it only on objects that have
		// one.
		return go.GetComponent<BoxCollider2D>().enabled;
	}

	/// <summary>A start node that hides the given objects and leads to the first node.</summary>
	StartNode Start(Node first, params GameObject[] hidden)
	{
		// With first null no connection is made and the node only hides, as the path tests use it
		// beside the Start(multi) made in Paths.
		StartNode start = scene.Add<StartNode>(n => { n.type = ActionOnGOType.HIDE; n.objects.AddRange(hidden); });
		if (first != null) GameScene.Join(start, first);
		return start;
	}

	EventNode Event(DalsadexDragType type, GameObject src, GameObject dst, params ActionOnGO[] endActions)
	{
		// src and dst may be null for types that need neither, such as a CLICK with no target or a
		// CHECKBOX whose sources are added afterwards.
		return scene.Add<EventNode>(n =>
		{
			n.SetActionType(type);
			if (src != null) n.srcGameObject.Add(src);
			if (dst != null) n.dstGameObject.Add(dst);
			n.endActionOnGO.AddRange(endActions);
		});
	}

	static ActionOnGO Show(GameObject go) { return GameScene.Act(ActionOnGOType.SHOW, go); }

	static List<Token> TokensAt(Node node)
	{
		return Token.tokenList.Where(t => t.CurrentNode == node).ToList();
	}

	// Scene start
	[Fact]
	public void SceneStartSetsUpObjectsStatesTokensAndColliders()
	{
		// check is parented under option, and blank gets a bare SpriteRenderer instead of
		// GameScene.Sprite, so blank is left out of the loop that expects the Dalsadex components
		// and a collider.
		GameObject shown = null, hidden = null, box = null, idle = null, dot = null, view = null, blank = null, option = null, check = null;
		scene.Load("scene_game_1", () =>
		{
			shown = GameScene.Sprite("shown", 0, 0);
			hidden = GameScene.Sprite("hidden", 2, 0);
			box = GameScene.Sprite("box", -2, 0);
			idle = GameScene.Sprite("idle", -4, 0);
			dot = GameScene.Sprite("dot", -4, 2);
			view = GameScene.Sprite("view", 4, 2);
			blank = new GameObject("blank");
			blank.AddComponent<SpriteRenderer>();
			option = GameScene.Sprite("option", 4, -2);
			check = GameScene.Sprite("checkbox", 4, -2);
			check.transform.SetParent(option.transform);
		});
		EventNode click = Event(DalsadexDragType.CLICK, box, null, Show(hidden));
		EventNode later = Event(DalsadexDragType.ROUND, idle, dot);
		GameScene.Join(click, later);
		// A second start node, one that shows; with the hiding one below, the test still expects a
		// single token, standing on click.
		StartNode show = scene.Add<StartNode>(n => { n.type = ActionOnGOType.SHOW; n.objects.Add(shown); });
		GameScene.Join(show, click);
		Start(null, hidden);
		scene.Add<GameObjectViewNode>(n => { n.gameObjects.Add(view); n.gameObjects.Add(blank); n.texx.Add(new TexturePair(2, GameScene.Texture("view_b"))); });

		// The panel and finger are looked up by their (Clone) names, so scene start is expected to
		// instantiate them rather than find them in the built scene.
		Player.Frame();
		Player.Frame();
		Assert.NotNull(GameObject.Find("InfoAboutScene(Clone)"));
		Assert.NotNull(GameObject.Find("finger(Clone)"));
		// shown is 1 from the SHOW start node and hidden 0 with no sprite shown; check and dot are
		// 0 though no start node names them.
		Assert.Equal(1, GameScene.State(shown));
		Assert.Equal(0, GameScene.State(hidden));
		Assert.Null(GameScene.Shown(hidden));
		Assert.Equal(0, GameScene.State(check));
		Assert.Equal(0, GameScene.State(dot));
		foreach (GameObject go in new[] { shown, hidden, box, idle, dot, view, check })
		{
			Assert.NotNull(go.GetComponent<DalsadexState>());
			Assert.NotNull(go.GetComponent<DalsadexAnimationState>());
			Assert.NotNull(go.GetComponent<BoxCollider2D>());
		}
		// After view is put in state 3, one frame is enough for the view node to show the view_b
		// texture on it.
		DalsadexUtils.setState(view, 3);
		Player.Frame();
		Assert.Equal("view_b", GameScene.Shown(view).texture.name);
		Token token = Assert.Single(Token.tokenList);
		Assert.Same(click, token.CurrentNode);
		Assert.Equal(TokenState.ACTIVE, token.tokenState);
		// Only box, the source of the node the token stands on, is touchable; idle belongs to a
		// later node and shown to none.
		Assert.True(Touchable(box));
		Assert.False(Touchable(idle));
		Assert.False(Touchable(shown));
	}

	[Theory]
	[InlineData("en", 1, "InfoAboutScene(Clone)", true)]
	[InlineData("hi", 0, "InfoAboutSceneHi(Clone)", false)]
	public void SceneStartPicksThePanelByLanguageAndTheFingerByLevel(string lang, int level, string panel, bool finger)
	{
		// Cases: en with level 1 gives the InfoAboutScene panel and a finger; hi with level 0
		// gives InfoAboutSceneHi and no finger.
		PlayerPrefs.SetString("langname", lang);
		PlayerPrefs.SetInt("level", level);
		scene.Load("scene_game_1", () => { });
		Player.Frame();
		Assert.NotNull(GameObject.Find(panel));
		Assert.Equal(finger, GameObject.Find("finger(Clone)") != null);
	}

	[Fact]
	public void TouchesWaitUntilTheInfoPanelIsClosed()
	{
		CheckTTS.TTS_active = false;
		GameObject box = null, star = null;
		scene.Load("scene_game_1", () =>
		{
			// An Option Panel object and a showinfo behaviour give the scene an info panel;
			// showinfo.active reports whether it is still open.
			new GameObject("Option Panel");
			new GameObject("info").AddComponent<showinfo>();
			box = GameScene.Sprite("box", -2, 0);
			star = GameScene.Sprite("star", 2, 0);
		});
		Start(Event(DalsadexDragType.CLICK, box, null, Show(star)), star);
		Player.Frame();
		Player.Frame();
		Assert.True(showinfo.active);
		// Trace: the first tap is ignored while the panel is open; after 2.1 s the second tap only
		// closes the panel, so star is still 0; the third tap runs click and star becomes 1.
		Player.Tap(box);
		Assert.Equal(0, GameScene.State(star));
		Player.Wait(2.1f);
		Player.Tap(box);
		Assert.False(showinfo.active);
		Assert.Equal(0, GameScene.State(star));
		Player.Tap(box);
		Assert.Equal(1, GameScene.State(star));
	}

	// Tap
	[Fact]
	public void TapOnASourceRunsTheEndActionsAndSoundAndMovesOn()
	{
		GameObject box = null, star = null, stone = null;
		scene.Load("scene_game_1", () =>
		{
			box = GameScene.Sprite("box", -2, 0);
			star = GameScene.Sprite("star", 2, 0);
			stone = GameScene.Sprite("stone", 0, 2);
		});
		EventNode click = Event(DalsadexDragType.CLICK, box, null, Show(star));
		click.endSound.audioClip = Clip("ding");
		EventNode next = Event(DalsadexDragType.CLICK, stone, null);
		GameScene.Join(click, next);
		Start(click, star);
		Player.Frame();
		// stone is the source of next, not of click, so tapping it does nothing while the token is
		// on click; only box moves the token on and plays ding.
		Player.Tap(stone);
		Assert.Equal(0, GameScene.State(star));
		Assert.Same(click, Token.tokenList[0].CurrentNode);
		Player.Tap(box);
		Assert.Equal(1, GameScene.State(star));
		Assert.True(Played("ding"));
		Assert.Same(next, Token.tokenList[0].CurrentNode);
	}

	[Fact]
	public void RepeatedTapsRunStepActionsAndFakeObjectsOnlyTheFakeSound()
	{
		GameObject box = null, fake = null, counter = null, star = null;
		scene.Load("scene_game_1", () =>
		{
			box = GameScene.Sprite("box", -2, 0);
			fake = GameScene.Sprite("fake", 0, 2);
			counter = GameScene.Sprite("counter", 0, -2);
			star = GameScene.Sprite("star", 2, 0);
		});
		EventNode click = Event(DalsadexDragType.CLICK, box, null, Show(star));
		click.srcGameObject.Add(fake);
		click.fakeObjects.AddRange(new[] { fake, box });
		click.notfakeObjects.Add(box);
		click.repeated = 3;
		click.stepActionOnGO.Add(GameScene.Act(ActionOnGOType.NEXT_STATE, counter));
		click.stepSound.audioClip = Clip("step");
		click.fakeSound.audioClip = Clip("wrong");
		click.endSound.audioClip = Clip("ding");
		// An EndNode with 100 seconds before exit keeps the scene loaded for the rest of the test.
		GameScene.Join(click, scene.Add<EndNode>(n => n.secondsBeforeExit = 100));
		Start(click, star);
		Player.Frame();
		// Trace with repeated 3: tapping fake sets counter to 1 and plays only wrong; two box taps
		// bring counter to 3 with star still 0 and no ding; the next box tap leaves counter at 3,
		// shows star and plays ding.
		Player.Tap(fake);
		Assert.True(Played("wrong"));
		Assert.False(Played("step"));
		Assert.Equal(1, GameScene.State(counter));
		Player.Tap(box);
		Player.Tap(box);
		Assert.Equal(3, GameScene.State(counter));
		Assert.Equal(0, GameScene.State(star));
		Assert.False(Played("ding"));
		Player.Tap(box);
		Assert.Equal(3, GameScene.State(counter));
		Assert.Equal(1, GameScene.State(star));
		Assert.True(Played("ding"));
	}

	// Drag and drop
	[Fact]
	public void DragAndDropOnADestinationRunsTheEndActionsAndElsewhereNothing()
	{
		GameObject apple = null, basket = null, star = null, floor = null;
		scene.Load("scene_game_1", () =>
		{
			apple = GameScene.Sprite("apple", -3, 0);
			apple.AddComponent<Animator>();
			basket = GameScene.Sprite("basket", 3, 0);
			star = GameScene.Sprite("star", 0, 3);
			floor = new GameObject("floor");
			floor.transform.position = new Vector3(0, -3, 0);
		});
		Start(Event(DalsadexDragType.DRAG, apple, basket, Show(star), GameScene.Act(ActionOnGOType.HIDE, apple)), star);
		Player.Frame();
		// floor has no sprite or collider, so a drop there changes nothing: the apple is back at
		// (-3, 0, 0) and star stays 0.
		Player.Drag(apple, floor);
		Assert.Equal(0, GameScene.State(star));
		Assert.Equal(new Vector3(-3, 0, 0), apple.transform.position);
		// While the touch moves, apple follows it onto basket. On Ended over basket the end
		// actions run, apple returns to its start and its Animator is disabled.
		Player.Frame(At(apple, TouchPhase.Began));
		Player.Frame(At(basket, TouchPhase.Moved));
		Assert.Equal(basket.transform.position, apple.transform.position);
		Assert.Equal(0, GameScene.State(star));
		Player.Frame(At(basket, TouchPhase.Ended));
		Assert.Equal(1, GameScene.State(star));
		Assert.Equal(new Vector3(-3, 0, 0), apple.transform.position);
		Assert.False(apple.GetComponent<Animator>().enabled);
	}

	// Move
	[Fact]
	public void MovingASourceOverADestinationRunsStepThenEndActions()
	{
		GameObject sponge = null, plate = null, dirt = null, star = null;
		scene.Load("scene_game_1", () =>
		{
			sponge = GameScene.Sprite("sponge", -3, 0);
			sponge.AddComponent<Animator>();
			plate = GameScene.Sprite("plate", 3, 0);
			dirt = GameScene.Sprite("dirt", 0, 3);
			star = GameScene.Sprite("star", 0, -3);
		});
		EventNode move = Event(DalsadexDragType.MOVE, sponge, plate, Show(star));
		move.repeated = 3;
		move.stepActionOnGO.Add(GameScene.Act(ActionOnGOType.NEXT_STATE, dirt));
		GameScene.Join(move, scene.Add<EndNode>(n => n.secondsBeforeExit = 100));
		Start(move, star, dirt);
		Player.Frame();
		// Trace with repeated 3: each Moved frame over plate is a step, giving dirt 2 and star 0
		// after two. The third ends the node: star is 1 and sponge is back at (-3, 0, 0), with its
		// Animator still enabled, unlike the drag case.
		Player.Frame(At(sponge, TouchPhase.Began));
		Player.Frame(At(plate, TouchPhase.Moved));
		Player.Frame(At(plate, TouchPhase.Moved));
		Assert.Equal(2, GameScene.State(dirt));
		Assert.Equal(0, GameScene.State(star));
		Player.Frame(At(plate, TouchPhase.Moved));
		Assert.Equal(1, GameScene.State(star));
		Assert.Equal(new Vector3(-3, 0, 0), sponge.transform.position);
		Assert.True(sponge.GetComponent<Animator>().enabled);
	}

	// Match
	[Fact]
	public void MatchRunsOkActionsForTheMatchingSourceAndErrorActionsForAnother()
	{
		GameObject cat = null, dog = null, pattern = null, box = null, ok = null, error = null;
		scene.Load("scene_game_1", () =>
		{
			cat = GameScene.Sprite("cat", -3, 0);
			dog = GameScene.Sprite("dog", -3, 2);
			box = GameScene.Sprite("box", 3, 0);
			ok = GameScene.Sprite("ok", 0, 3);
			error = GameScene.Sprite("error", 0, -3);
			pattern = new GameObject("pattern");
			// pattern shows cat's sprite, which makes cat the matching source and dog the wrong
			// one.
			pattern.AddComponent<SpriteRenderer>().sprite = GameScene.Shown(cat);
		});
		EventNode match = Event(DalsadexDragType.MATCH_DRAGGED, cat, box, Show(ok));
		match.srcGameObject.Add(dog);
		match.patterGameObject = pattern;
		// For a match, the step action and step sound act as the error branch: dropping dog shows
		// error, plays error and leaves the token on match.
		match.stepActionOnGO.Add(Show(error));
		match.stepSound.audioClip = Clip("error");
		match.endSound.audioClip = Clip("ok");
		EventNode next = Event(DalsadexDragType.CLICK, box, null);
		GameScene.Join(match, next);
		Start(match, ok, error);
		Player.Frame();
		Player.Drag(dog, box);
		Assert.Equal(1, GameScene.State(error));
		Assert.Equal(0, GameScene.State(ok));
		Assert.True(Played("error"));
		Assert.Same(match, Token.tokenList[0].CurrentNode);
		Player.Drag(cat, box);
		Assert.Equal(1, GameScene.State(ok));
		Assert.True(Played("ok"));
		Assert.Same(next, Token.tokenList[0].CurrentNode);
	}

	[Fact]
	public void MatchComparesTheSourcesCompareObjectWhereGiven()
	{
		GameObject card = null, picture = null, pattern = null, box = null, ok = null;
		scene.Load("scene_game_1", () =>
		{
			card = GameScene.Sprite("card", -3, 0);
			picture = GameScene.Sprite("cat", -3, 3);
			pattern = GameScene.Sprite("pattern", 0, -3);
			box = GameScene.Sprite("box", 3, 0);
			ok = GameScene.Sprite("ok", 0, 3);
		});
		// pattern gets picture's sprite only after the load, and card shows its own sprite; the
		// drop is expected to succeed because compareGameObjects names picture for the comparison
		// in place of card.
		pattern.GetComponent<SpriteRenderer>().sprite = GameScene.Shown(picture);
		EventNode match = Event(DalsadexDragType.MATCH_DRAGGED, card, box, Show(ok));
		match.patterGameObject = pattern;
		match.compareGameObjects.Add(picture);
		Start(match, ok);
		Player.Frame();
		Player.Drag(card, box);
		Assert.Equal(1, GameScene.State(ok));
	}

	// Connect the dots
	EventNode Dots(GameObject pen, GameObject line, GameObject[] dots, bool circle)
	{
		// A ROUND node over the given dots, drawing into line's FastLineRenderer, with dot_on
		// expected on the dot to reach next and dot_off on the rest; it is followed by a long
		// EndNode so the scene stays loaded.
		EventNode round = scene.Add<EventNode>(n =>
		{
			n.srcGameObject.Add(pen);
			n.dstGameObject.AddRange(dots);
			n.isCircle = circle;
			n.SetActionType(DalsadexDragType.ROUND);
			n.lineGameObject = line;
			n.activeTexture = GameScene.Texture("dot_on");
			n.deactiveTexture = GameScene.Texture("dot_off");
		});
		GameScene.Join(round, scene.Add<EndNode>(n => n.secondsBeforeExit = 100));
		return round;
	}

	[Fact]
	public void ConnectingTheDotsDrawsTheLineAndEndsWithTheDotsHidden()
	{
		GameObject pen = null, line = null, star = null;
		GameObject[] dots = null;
		scene.Load("scene_game_1", () =>
		{
			pen = GameScene.Sprite("pen", 0, 0);
			line = new GameObject("line");
			line.AddComponent<DigitalRuby.FastLineRenderer.FastLineRenderer>();
			star = GameScene.Sprite("star", 0, -3);
			dots = new[] { GameScene.Sprite("dot1", 2, 2), GameScene.Sprite("dot2", 4, 2), GameScene.Sprite("dot3", 4, 4) };
		});
		EventNode round = Dots(pen, line, dots, true);
		round.endActionOnGO.Add(Show(star));
		Start(round, star);
		// Points is read once and checked later, so the renderer is expected to keep adding to
		// this same list.
		var points = line.GetComponent<DigitalRuby.FastLineRenderer.FastLineRenderer>().Points;
		Player.Frame();
		Player.Frame();
		Assert.Equal("dot_on", GameScene.Shown(dots[0]).texture.name);
		Assert.Equal("dot_off", GameScene.Shown(dots[1]).texture.name);
		// Trace: Began on pen, then Moved over dot 0 and dot 1, puts points at those two dots.
		// Staying on dot 1 lights dot 2 and turns dot 0 off. With isCircle the path closes by
		// coming back to dot 0, after which star is shown and no dot shows a sprite.
		Player.Frame(At(pen, TouchPhase.Began));
		Player.Frame(At(dots[0], TouchPhase.Moved));
		Player.Frame(At(dots[1], TouchPhase.Moved));
		Assert.Equal(new List<Vector3> { dots[0].transform.position, dots[1].transform.position }, points);
		Player.Frame(At(dots[1], TouchPhase.Moved));
		Assert.Equal("dot_on", GameScene.Shown(dots[2]).texture.name);
		Assert.Equal("dot_off", GameScene.Shown(dots[0]).texture.name);
		Player.Frame(At(dots[2], TouchPhase.Moved));
		Player.Frame(At(dots[0], TouchPhase.Moved));
		Player.Frame();
		Assert.Equal(1, GameScene.State(star));
		Assert.All(dots, d => Assert.Null(GameScene.Shown(d)));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ReleasingTheDotsEarlyStartsOverOnlyWithResetSteps(bool resetSteps)
	{
		GameObject pen = null, line = null;
		GameObject[] dots = null;
		scene.Load("scene_game_1", () =>
		{
			pen = GameScene.Sprite("pen", 0, 0);
			line = new GameObject("line");
			line.AddComponent<DigitalRuby.FastLineRenderer.FastLineRenderer>();
			dots = new[] { GameScene.Sprite("dot1", 2, 2), GameScene.Sprite("dot2", 4, 2) };
		});
		EventNode round = Dots(pen, line, dots, false);
		round.resetSteps = resetSteps;
		Start(round);
		Player.Frame();
		// The pen reaches dot 0 and is let go before dot 1. With resetSteps, repeatIndex, the line
		// and dot 0 go back to the start (0 points, dot_on). Without it, one step and one point
		// remain and dot 0 shows dot_off. The pen returns to the origin either way.
		Player.Frame(At(pen, TouchPhase.Began));
		Player.Frame(At(dots[0], TouchPhase.Moved));
		Player.Frame(At(dots[0], TouchPhase.Ended));
		Player.Frame();
		Assert.Equal(resetSteps ? 0 : 1, Token.tokenList[0].repeatIndex);
		Assert.Equal(resetSteps ? 0 : 1, line.GetComponent<DigitalRuby.FastLineRenderer.FastLineRenderer>().Points.Count);
		Assert.Equal(resetSteps ? "dot_on" : "dot_off", GameScene.Shown(dots[0]).texture.name);
		Assert.Equal(new Vector3(0, 0, 0), pen.transform.position);
	}

	// Checkbox
	GameObject Option(string name, float x)
	{
		// The child is named checkbox so that Checked can find it again through transform.Find.
		GameObject option = GameScene.Sprite(name, x, 0);
		GameScene.Sprite("checkbox", x, 0).transform.SetParent(option.transform);
		return option;
	}

	static int Checked(GameObject option)
	{
		return GameScene.State(option.transform.Find("checkbox").gameObject);
	}

	EventNode Checkbox(GameObject star, params GameObject[] options)
	{
		EventNode check = Event(DalsadexDragType.CHECKBOX, null, null, Show(star));
		check.srcGameObject.AddRange(options);
		// Sources are the options, and the one texture given is apple. The test below expects
		// success exactly when the apple option alone is checked.
		check.textures.Add(GameScene.Texture("apple"));
		check.stepActionOnGO.Add(GameScene.Act(ActionOnGOType.CHECKBOX, new GameObject("src")));
		return check;
	}

	[Fact]
	public void CheckboxSucceedsOnlyWhenExactlyTheRightOptionsAreChecked()
	{
		GameObject apple = null, stone = null, star = null;
		scene.Load("scene_game_1", () =>
		{
			apple = Option("apple", -2);
			stone = Option("stone", 2);
			star = GameScene.Sprite("star", 0, 3);
		});
		Start(Checkbox(star, apple, stone), star);
		Player.Frame();
		Assert.Equal(0, Checked(apple));
		Player.Tap(stone);
		Player.Tap(apple);
		Assert.Equal(1, Checked(stone));
		Assert.Equal(1, Checked(apple));
		Assert.Equal(0, GameScene.State(star));
		// Checking stone and apple does not succeed; unchecking stone leaves only apple checked,
		// and star is shown on that tap.
		Player.Tap(stone);
		Assert.Equal(0, Checked(stone));
		Assert.Equal(1, GameScene.State(star));
	}

	// Wait
	[Fact]
	public void WaitMovesOnAfterItsStepTimeAndKeepsItsCollidersTouchable()
	{
		GameObject star = null, handle = null, box = null;
		scene.Load("scene_game_1", () =>
		{
			star = GameScene.Sprite("star", 0, 3);
			handle = GameScene.Sprite("handle", 2, 0);
			handle.AddComponent<BoxCollider2D>();
			box = GameScene.Sprite("box", -2, 0);
		});
		// With stepTime 1: after 0.8 s star is 0 and handle's collider is on. By 1.2 s the end
		// actions have run, the token is on next and handle's collider is off again.
		WaitNode wait = scene.Add<WaitNode>(n => { n.stepTime = 1; n.endActionOnGO.Add(Show(star)); n.activeCollidersInGO.Add(handle); });
		EventNode next = Event(DalsadexDragType.CLICK, box, null);
		GameScene.Join(wait, next);
		Start(wait, star);
		Player.Wait(0.8f);
		Assert.Equal(0, GameScene.State(star));
		Assert.True(Touchable(handle));
		Player.Wait(0.4f);
		Assert.Equal(1, GameScene.State(star));
		Assert.Same(next, Token.tokenList[0].CurrentNode);
		Assert.False(Touchable(handle));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void WaitHoldsUntilTexturesSpritesAndParametersMatch(int last)
	{
		GameObject star = null, lamp = null, bulb = null, pattern = null, counter = null;
		scene.Load("scene_game_1", () =>
		{
			star = GameScene.Sprite("star", 0, 3);
			lamp = GameScene.Sprite("lamp", -2, 0);
			bulb = GameScene.Sprite("bulb", 2, 0);
			pattern = GameScene.Sprite("bulb_on", 4, 0);
			counter = new GameObject("counter");
			counter.AddComponent<DalsadexParameter>().ints.Add(new IntParameter { name = "score", value = 0 });
		});
		WaitNode wait = scene.Add<WaitNode>(n =>
		{
			n.stepTime = 0.2f;
			n.endActionOnGO.Add(Show(star));
			n.conditionObjects.AddRange(new[] { lamp, bulb });
			n.conditionTextures.Add(GameScene.Texture("lamp_on"));
			n.conditionObjectComparsion.AddRange(new[] { lamp, pattern });
			n.intParameterConditions.Add(new IntParameterCondition { conditionObject = counter, name = "score", conditionType = IntParameterConditionType.GREATER_OR_EQUAL, value = 2 });
		});
		Start(wait, star);
		System.Action[] fulfil =
		{
			() => lamp.GetComponent<SpriteRenderer>().sprite = GameScene.Shown(GameScene.Sprite("lamp_on", 0, -3)),
			() => bulb.GetComponent<SpriteRenderer>().sprite = GameScene.Shown(pattern),
			() => counter.GetComponent<DalsadexParameter>().ints[0].value = 2,
		};
		// Every condition but the one at index last is met first, and 0.5 s later star is still 0;
		// 0.3 s after the last is met, star is 1, so each of the three alone holds the node.
		for (int i = 0; i < 3; i++)
			if (i != last) fulfil[i]();
		Player.Wait(0.5f);
		Assert.Equal(0, GameScene.State(star));
		fulfil[last]();
		Player.Wait(0.3f);
		Assert.Equal(1, GameScene.State(star));
	}

	[Fact]
	public void RepeatedWaitRunsStepActionsEachStepTime()
	{
		GameObject star = null, counter = null;
		scene.Load("scene_game_1", () =>
		{
			star = GameScene.Sprite("star", 0, 3);
			counter = GameScene.Sprite("counter", 0, -3);
		});
		WaitNode wait = scene.Add<WaitNode>(n =>
		{
			n.stepTime = 0.5f;
			n.repeated = 3;
			n.endActionOnGO.Add(Show(star));
			n.stepActionOnGO.Add(GameScene.Act(ActionOnGOType.NEXT_STATE, counter));
		});
		Start(wait, star);
		// With stepTime 0.5 and repeated 3, counter is 3 and star 0 by 1.2 s; within 0.5 s more
		// the end actions show star.
		Player.Wait(1.2f);
		Assert.Equal(3, GameScene.State(counter));
		Assert.Equal(0, GameScene.State(star));
		Player.Wait(0.5f);
		Assert.Equal(1, GameScene.State(star));
	}

	// Random
	[Fact]
	public void RandomGivesEachObjectAnotherTextureAndSwapsPlaces()
	{
		GameObject a = null, b = null, p1 = null, p2 = null, box = null;
		scene.Load("scene_game_1", () =>
		{
			a = GameScene.Sprite("a", -2, 0);
			b = GameScene.Sprite("b", 2, 0);
			p1 = new GameObject("p1");
			p1.transform.position = new Vector3(-4, 3, 0);
			p2 = new GameObject("p2");
			p2.transform.position = new Vector3(4, 3, 0);
			box = GameScene.Sprite("box", 0, -3);
		});
		RandomNode random = scene.Add<RandomNode>(n =>
		{
			n.randomObjects.AddRange(new[] { a, b });
			n.randomTextures.AddRange(new[] { GameScene.Texture("red"), GameScene.Texture("blue") });
			// oneTexturePerGO gives each object a different one of the two textures, and
			// randomPositions moves each onto p1 or p2. The assertions sort the results because
			// which object gets which is random.
			n.oneTexturePerGO = true;
			n.randomPositions.AddRange(new[] { p1, p2 });
		});
		EventNode next = Event(DalsadexDragType.CLICK, box, null);
		GameScene.Join(random, next);
		Start(random);
		Player.Frame();
		Player.Frame();
		Assert.Equal(new[] { "blue", "red" }, new[] { a, b }.Select(go => GameScene.Shown(go).texture.name).OrderBy(x => x));
		Assert.Equal(new[] { -4f, 4f }, new[] { a, b }.Select(go => go.transform.position.x).OrderBy(x => x));
		Assert.All(new[] { a, b }, go => Assert.Equal(3, go.transform.position.y));
		Assert.Same(next, Token.tokenList[0].CurrentNode);
	}

	[Fact]
	public void RandomNullTextureDeactivatesWithDeactiviteHidden()
	{
		GameObject a = null;
		scene.Load("scene_game_1", () => a = GameScene.Sprite("a", -2, 0));
		// A null texture with deactiviteHidden set is expected to leave a inactive and in state 0.
		Start(scene.Add<RandomNode>(n => { n.randomObjects.Add(a); n.randomTextures.Add(null); n.deactiviteHidden = true; }));
		Player.Frame();
		Player.Frame();
		Assert.False(a.activeSelf);
		Assert.Equal(0, GameScene.State(a));
	}

	// Paths
	MultiPathNode Paths(JoinPathNode join, params EventNode[] paths)
	{
		// Each path hangs off the multi node by its index i and, when a join is given, into the
		// join by the same index, so the join sees one connection per path.
		MultiPathNode multi = scene.Add<MultiPathNode>();
		for (int i = 0; i < paths.Length; i++)
		{
			GameScene.Join(multi, paths[i], i);
			if (join != null) GameScene.Join(paths[i], join, 0, i);
		}
		Start(multi);
		return multi;
	}

	[Fact]
	public void MultitaskingRunsEveryPathAndTheJoinContinuesAfterAll()
	{
		GameObject a = null, b = null, starA = null, starB = null, done = null;
		scene.Load("scene_game_1", () =>
		{
			a = GameScene.Sprite("a", -2, 0);
			b = GameScene.Sprite("b", 2, 0);
			starA = GameScene.Sprite("starA", -2, 3);
			starB = GameScene.Sprite("starB", 2, 3);
			done = GameScene.Sprite("done", 0, -3);
		});
		JoinPathNode join = scene.Add<JoinPathNode>(n => n.afterAction.Add(Show(done)));
		EndNode end = scene.Add<EndNode>(n => n.secondsBeforeExit = 100);
		GameScene.Join(join, end);
		// With multitasking both a and b are touchable at once. Tapping b then a shows both stars,
		// and one frame later the join's afterAction shows done and a single token is left, on
		// end.
		Paths(join, Event(DalsadexDragType.CLICK, a, null, Show(starA)), Event(DalsadexDragType.CLICK, b, null, Show(starB))).multitasking = true;
		Start(null, starA, starB, done);
		Player.Frame();
		Player.Frame();
		Assert.True(Touchable(a) && Touchable(b));
		Player.Tap(b);
		Player.Tap(a);
		Assert.Equal(1, GameScene.State(starA));
		Assert.Equal(1, GameScene.State(starB));
		Player.Frame();
		Assert.Equal(1, GameScene.State(done));
		Assert.Same(end, Assert.Single(Token.tokenList).CurrentNode);
	}

	[Fact]
	public void OnTheTrotRunsThePathsOneAfterAnotherUntilActivePathsOnFinishAreLeft()
	{
		GameObject a = null, b = null, c = null, starA = null, starB = null, done = null;
		scene.Load("scene_game_1", () =>
		{
			a = GameScene.Sprite("a", -2, 0);
			b = GameScene.Sprite("b", 2, 0);
			c = GameScene.Sprite("c", 0, 0);
			starA = GameScene.Sprite("starA", -2, 3);
			starB = GameScene.Sprite("starB", 2, 3);
			done = GameScene.Sprite("done", 0, -3);
		});
		JoinPathNode join = scene.Add<JoinPathNode>(n => { n.activePathsOnFinish = 1; n.afterAction.Add(Show(done)); });
		// onTheTrot with doNotShuffle offers the paths in order a, b, c. Tapping b first does
		// nothing; a then b completes two paths, and activePathsOnFinish 1 lets the join finish
		// with c's path left, showing done within 0.2 s.
		MultiPathNode multi = Paths(join, Event(DalsadexDragType.CLICK, a, null, Show(starA)), Event(DalsadexDragType.CLICK, b, null, Show(starB)), Event(DalsadexDragType.CLICK, c, null));
		multi.onTheTrot = true;
		multi.doNotShuffle = true;
		Start(null, starA, starB, done);
		Player.Frame();
		Player.Tap(b);
		Assert.Equal(0, GameScene.State(starB));
		Player.Tap(a);
		Player.Tap(b);
		Assert.Equal(1, GameScene.State(starA));
		Assert.Equal(1, GameScene.State(starB));
		Player.Wait(0.2f);
		Assert.Equal(1, GameScene.State(done));
	}

	[Fact]
	public void ASinglePathPutsTheOthersToSleepUntilItJoins()
	{
		GameObject a = null, b = null, b2 = null, starA = null;
		scene.Load("scene_game_1", () =>
		{
			a = GameScene.Sprite("a", -2, 0);
			b = GameScene.Sprite("b", 2, 0);
			b2 = GameScene.Sprite("b2", 2, 2);
			starA = GameScene.Sprite("starA", -2, 3);
		});
		JoinPathNode join = scene.Add<JoinPathNode>();
		EventNode pathB = Event(DalsadexDragType.CLICK, b, null);
		Paths(join, Event(DalsadexDragType.CLICK, a, null, Show(starA)), pathB);
		EventNode pathB2 = Event(DalsadexDragType.CLICK, b2, null);
		// Path b's link to the join is dropped and rerouted through b2, making that path two taps
		// long; it still enters the join at index 1.
		pathB.Outputs[0].connections.Clear();
		GameScene.Join(pathB, pathB2);
		GameScene.Join(pathB2, join, 0, 1);
		Start(null, starA);
		Player.Frame();
		// Tapping b starts that path and puts a's to sleep, so tapping a does nothing until b2 has
		// carried path b into the join.
		Player.Tap(b);
		Player.Tap(a);
		Assert.Equal(0, GameScene.State(starA));
		Player.Tap(b2);
		Player.Tap(a);
		Assert.Equal(1, GameScene.State(starA));
	}

	[Fact]
	public void NumberOfPathsLimitsThePathsTaken()
	{
		scene.Load("scene_game_1", () => { });
		EventNode[] paths = Enumerable.Range(0, 3).Select(i => Event(DalsadexDragType.CLICK, GameScene.Sprite("s" + i, i, 0), null)).ToArray();
		// One path out of three is taken: a single token is expected, standing on one of them.
		Paths(null, paths).numberOfPaths = 1;
		Player.Frame();
		Player.Frame();
		Assert.Contains(Assert.Single(Token.tokenList).CurrentNode, paths);
	}

	[Fact]
	public void PathParametersPutEachPathsObjectsInPlaceOfTheTemplateNames()
	{
		GameObject cat = null, dog = null, catStar = null, dogStar = null, animal = null, animalStar = null;
		scene.Load("scene_game_1", () =>
		{
			cat = GameScene.Sprite("cat", -2, 0);
			dog = GameScene.Sprite("dog", 2, 0);
			catStar = GameScene.Sprite("cat_star", -2, 3);
			dogStar = GameScene.Sprite("dog_star", 2, 3);
			animal = GameScene.Sprite("ANIMAL", 8, 8);
			animalStar = GameScene.Sprite("ANIMAL_star", 8, 6);
		});
		// The only path is written for the template objects ANIMAL and ANIMAL_star. The parameter
		// puts cat and dog in their place, giving two tokens, and each tap shows that animal's own
		// _star object.
		MultiPathNode multi = Paths(null, Event(DalsadexDragType.CLICK, animal, null, Show(animalStar)));
		multi.multitasking = true;
		multi.parameters.Add(new TripleGameObject { paramName = animal, objs = new List<GameObject> { cat, dog } });
		Start(null, catStar, dogStar);
		Player.Frame();
		Player.Frame();
		Assert.Equal(2, Token.tokenList.Count);
		Player.Tap(dog);
		Assert.Equal(1, GameScene.State(dogStar));
		Assert.Equal(0, GameScene.State(catStar));
		Player.Tap(cat);
		Assert.Equal(1, GameScene.State(catStar));
	}

	// Parameter random
	[Theory]
	[InlineData(0, false)]
	[InlineData(1, false)]
	[InlineData(1, true)]
	[InlineData(2, false)]
	public void ParameterRandomSetsTheParameterAndActsOnRandomObjects(int randCount, bool valueIsCount)
	{
		// A fixed seed makes the drawn value repeatable from run to run.
		UnityEngine.Random.InitState(7);
		GameObject[] objects = null;
		GameObject counter = null;
		scene.Load("scene_game_1", () =>
		{
			objects = Enumerable.Range(0, 3).Select(i => GameScene.Sprite("o" + i, i, 0)).ToArray();
			counter = new GameObject("counter");
			counter.AddComponent<DalsadexParameter>().ints.Add(new IntParameter { name = "n", value = 0 });
		});
		DalsadexParamRandomNode random = scene.Add<DalsadexParamRandomNode>(n =>
		{
			n.randMin = 1;
			n.randMax = 3;
			n.randCount = randCount;
			n.firstRandomValueIsGORandomCount = valueIsCount;
			n.gameObjects.AddRange(objects);
			n.actions.Add(Show(new GameObject("randomGO")));
			n.setDalsadexParamName = "n";
			n.setDalsadexParameterGO.Add(counter);
		});
		Start(random, objects);
		Player.Wait(0.5f);
		int value = counter.GetComponent<DalsadexParameter>().ints[0].value;
		Assert.InRange(value, 1, 3);
		int[] shown = Enumerable.Range(0, 3).Where(i => GameScene.State(objects[i]) == 1).ToArray();
		// With one object and no count flag, the drawn value picks the one shown object: a value
		// of 2 shows o1. Otherwise the number shown is the value when valueIsCount, else
		// randCount.
		if (randCount == 1 && !valueIsCount) Assert.Equal(new[] { value - 1 }, shown);
		else Assert.Equal(valueIsCount ? value : randCount, shown.Length);
		// Nothing follows the node, so once it has run no token is expected to remain.
		Assert.Empty(Token.tokenList);
	}

	// End
	[Theory]
	[InlineData("", "scene_menu")]
	[InlineData("scene_game_1", "scene_game_1")]
	[InlineData("scene_options", "scene_options")]
	public void EndPlaysItsClipThenGoesBackOrReloads(string changeSceneTo, string expected)
	{
		Player.AddScene("scene_menu", () => new GameObject("menu"));
		Player.AddScene("scene_options", () => new GameObject("options"));
		scene.Load("scene_game_1", () => GameScene.Sprite("star", 0, 0));
		// Loading scene_menu, then changing to scene_game_1 through DalsadexUtils, gives the game
		// a previous scene, which an empty changeSceneTo goes back to.
		Player.LoadScene("scene_menu");
		DalsadexUtils.changeScene("scene_game_1");
		Player.Frame();
		GameObject camera = scene.camera;
		Start(scene.Add<EndNode>(n => { n.secondsBeforeExit = 1; n.audioClip = Clip("bye"); n.changeSceneTo = changeSceneTo; }));
		// Trace with secondsBeforeExit 1: no bye at 0.9 s; bye by 1.1 s while the camera still
		// lives; the scene is gone by 1.4 s; bye is still logged only once at 1.9 s.
		Player.Wait(0.9f);
		Assert.False(Played("bye"));
		Player.Wait(0.2f);
		Assert.True(Played("bye"));
		Assert.NotNull(camera);
		Player.Wait(0.3f);
		// camera ? camera : null uses Unity's bool test on Object, so a destroyed camera gives
		// null here even though the C# reference is still held.
		Assert.Null(camera ? camera : null);
		Assert.Equal(expected, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Player.Wait(0.5f);
		Assert.Single(scene.log, line => line.EndsWith("plays bye"));
	}
}
