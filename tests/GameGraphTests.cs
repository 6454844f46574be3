using System.Collections.Generic;
using System.Linq;
using IxriTix;
using NodeEditorFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene's jobs G1-G12 (JOBS.md): a scene graph run by DalsadexManager and KGAlgorithm,
/// driven by the stand-ins' Player, then the rules and branches those jobs rest on.
/// </summary>
public class GameGraphTests
{
	readonly GameScene scene = new GameScene();

	static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 4410, 1, 44100, false);
	}

	static Touch At(GameObject go, TouchPhase phase)
	{
		return new Touch { fingerId = 0, position = Camera.main.WorldToScreenPoint(go.transform.position), phase = phase, deltaPosition = new Vector2(5, 5), deltaTime = Player.FrameTime };
	}

	bool Played(string clip)
	{
		return scene.log.Contains("AudioSource Main Camera plays " + clip);
	}

	static bool Touchable(GameObject go)
	{
		return go.GetComponent<BoxCollider2D>().enabled;
	}

	/// <summary>A start node that hides the given objects and leads to the first node.</summary>
	StartNode Start(Node first, params GameObject[] hidden)
	{
		StartNode start = scene.Add<StartNode>(n => { n.type = ActionOnGOType.HIDE; n.objects.AddRange(hidden); });
		if (first != null) GameScene.Join(start, first);
		return start;
	}

	EventNode Event(DalsadexDragType type, GameObject src, GameObject dst, params ActionOnGO[] endActions)
	{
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

	// G1
	[Fact]
	public void SceneStartSetsUpObjectsStatesTokensAndColliders()
	{
		GameObject shown = null, hidden = null, box = null, idle = null, view = null, option = null, check = null;
		scene.Load("scene_game_1", () =>
		{
			shown = GameScene.Sprite("shown", 0, 0);
			hidden = GameScene.Sprite("hidden", 2, 0);
			box = GameScene.Sprite("box", -2, 0);
			idle = GameScene.Sprite("idle", -4, 0);
			view = GameScene.Sprite("view", 4, 2);
			option = GameScene.Sprite("option", 4, -2);
			check = GameScene.Sprite("checkbox", 4, -2);
			check.transform.SetParent(option.transform);
		});
		EventNode click = Event(DalsadexDragType.CLICK, box, null, Show(hidden));
		EventNode later = Event(DalsadexDragType.CLICK, idle, null);
		GameScene.Join(click, later);
		StartNode show = scene.Add<StartNode>(n => { n.type = ActionOnGOType.SHOW; n.objects.Add(shown); });
		GameScene.Join(show, click);
		Start(null, hidden);
		scene.Add<GameObjectViewNode>(n => { n.gameObjects.Add(view); n.texx.Add(new TexturePair(2, GameScene.Texture("view_b"))); });

		Player.Frame();
		Player.Frame();
		Assert.NotNull(GameObject.Find("InfoAboutScene(Clone)"));
		Assert.NotNull(GameObject.Find("finger(Clone)"));
		Assert.Equal(1, GameScene.State(shown));
		Assert.Equal(0, GameScene.State(hidden));
		Assert.Null(GameScene.Shown(hidden));
		Assert.Equal(0, GameScene.State(check));
		foreach (GameObject go in new[] { shown, hidden, box, idle, view, check })
		{
			Assert.NotNull(go.GetComponent<DalsadexState>());
			Assert.NotNull(go.GetComponent<DalsadexAnimationState>());
			Assert.NotNull(go.GetComponent<BoxCollider2D>());
		}
		DalsadexUtils.setState(view, 3);
		Player.Frame();
		Assert.Equal("view_b", GameScene.Shown(view).texture.name);
		Token token = Assert.Single(Token.tokenList);
		Assert.Same(click, token.CurrentNode);
		Assert.Equal(TokenState.ACTIVE, token.tokenState);
		Assert.True(Touchable(box));
		Assert.False(Touchable(idle));
		Assert.False(Touchable(shown));
	}

	[Theory]
	[InlineData("en", 1, "InfoAboutScene(Clone)", true)]
	[InlineData("hi", 0, "InfoAboutSceneHi(Clone)", false)]
	public void SceneStartPicksThePanelByLanguageAndTheFingerByLevel(string lang, int level, string panel, bool finger)
	{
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
			new GameObject("Option Panel");
			new GameObject("info").AddComponent<showinfo>();
			box = GameScene.Sprite("box", -2, 0);
			star = GameScene.Sprite("star", 2, 0);
		});
		Start(Event(DalsadexDragType.CLICK, box, null, Show(star)), star);
		Player.Frame();
		Player.Frame();
		Assert.True(showinfo.active);
		Player.Tap(box);
		Assert.Equal(0, GameScene.State(star));
		Player.Wait(2.1f);
		Player.Tap(box);
		Assert.False(showinfo.active);
		Assert.Equal(0, GameScene.State(star));
		Player.Tap(box);
		Assert.Equal(1, GameScene.State(star));
	}

	// G2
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
		click.fakeObjects.Add(fake);
		click.repeated = 3;
		click.stepActionOnGO.Add(GameScene.Act(ActionOnGOType.NEXT_STATE, counter));
		click.stepSound.audioClip = Clip("step");
		click.fakeSound.audioClip = Clip("wrong");
		click.endSound.audioClip = Clip("ding");
		GameScene.Join(click, scene.Add<EndNode>(n => n.secondsBeforeExit = 100));
		Start(click, star, counter);
		Player.Frame();
		Player.Tap(fake);
		Assert.True(Played("wrong"));
		Assert.False(Played("step"));
		Assert.Equal(0, GameScene.State(counter));
		Player.Tap(box);
		Player.Tap(box);
		Assert.Equal(2, GameScene.State(counter));
		Assert.Equal(0, GameScene.State(star));
		Assert.False(Played("ding"));
		Player.Tap(box);
		Assert.Equal(2, GameScene.State(counter));
		Assert.Equal(1, GameScene.State(star));
		Assert.True(Played("ding"));
	}

	[Fact]
	public void NotFakeObjectsActAsSources()
	{
		GameObject fake = null, star = null;
		scene.Load("scene_game_1", () =>
		{
			fake = GameScene.Sprite("fake", 0, 2);
			star = GameScene.Sprite("star", 2, 0);
		});
		EventNode click = Event(DalsadexDragType.CLICK, fake, null, Show(star));
		click.fakeObjects.Add(fake);
		click.notfakeObjects.Add(fake);
		Start(click, star);
		Player.Frame();
		Player.Tap(fake);
		Assert.Equal(1, GameScene.State(star));
	}

	// G3
	[Fact]
	public void DragAndDropOnADestinationRunsTheEndActions()
	{
		GameObject apple = null, basket = null, star = null;
		scene.Load("scene_game_1", () =>
		{
			apple = GameScene.Sprite("apple", -3, 0);
			basket = GameScene.Sprite("basket", 3, 0);
			star = GameScene.Sprite("star", 0, 3);
		});
		Start(Event(DalsadexDragType.DRAG, apple, basket, Show(star)), star);
		Player.Frame();
		Player.Frame(At(apple, TouchPhase.Began));
		Player.Frame(At(basket, TouchPhase.Moved));
		Assert.Equal(basket.transform.position, apple.transform.position);
		Assert.Equal(0, GameScene.State(star));
		Player.Frame(At(basket, TouchPhase.Ended));
		Assert.Equal(1, GameScene.State(star));
		Assert.Equal(new Vector3(-3, 0, 0), apple.transform.position);
	}

	[Fact]
	public void DroppedElsewhereNothingHappens()
	{
		GameObject apple = null, basket = null, star = null, floor = null;
		scene.Load("scene_game_1", () =>
		{
			apple = GameScene.Sprite("apple", -3, 0);
			basket = GameScene.Sprite("basket", 3, 0);
			star = GameScene.Sprite("star", 0, 3);
			floor = new GameObject("floor");
			floor.transform.position = new Vector3(0, -3, 0);
		});
		Start(Event(DalsadexDragType.DRAG, apple, basket, Show(star)), star);
		Player.Frame();
		Player.Drag(apple, floor);
		Assert.Equal(0, GameScene.State(star));
		Assert.Equal(new Vector3(-3, 0, 0), apple.transform.position);
	}

	// G4
	[Fact]
	public void MovingASourceOverADestinationRunsStepThenEndActions()
	{
		GameObject sponge = null, plate = null, dirt = null, star = null;
		scene.Load("scene_game_1", () =>
		{
			sponge = GameScene.Sprite("sponge", -3, 0);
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
		Player.Frame(At(sponge, TouchPhase.Began));
		Player.Frame(At(plate, TouchPhase.Moved));
		Player.Frame(At(plate, TouchPhase.Moved));
		Assert.Equal(2, GameScene.State(dirt));
		Assert.Equal(0, GameScene.State(star));
		Player.Frame(At(plate, TouchPhase.Moved));
		Assert.Equal(1, GameScene.State(star));
		Assert.Equal(new Vector3(-3, 0, 0), sponge.transform.position);
	}

	// G5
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
			pattern.AddComponent<SpriteRenderer>().sprite = GameScene.Shown(cat);
		});
		EventNode match = Event(DalsadexDragType.MATCH_DRAGGED, cat, box, Show(ok));
		match.srcGameObject.Add(dog);
		match.patterGameObject = pattern;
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

	// G6
	EventNode Dots(GameObject pen, GameObject line, GameObject[] dots, bool circle)
	{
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
		var points = line.GetComponent<DigitalRuby.FastLineRenderer.FastLineRenderer>().Points;
		Player.Frame();
		Player.Frame();
		Assert.Equal("dot_on", GameScene.Shown(dots[0]).texture.name);
		Assert.Equal("dot_off", GameScene.Shown(dots[1]).texture.name);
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
}
