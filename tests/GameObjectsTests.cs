/*
 * Drives game components through a simulated Unity scene and checks what they leave behind. Each
 * test builds a GameScene, places sprites with the helpers here (mostly on the Grid layout), then
 * either wires StartNode and EventNode graphs with GameScene.Join or sets component fields
 * directly. Time and input go only through Player: Frame and Wait advance the clock, Tap, Drag,
 * KeyUp and raw Touch frames feed input, and AddResource and AddScene register what the code
 * loads. Results are read back as state numbers, shown sprites, component fields and lines in the
 * scene log. Graph tests run a frame or two before any input so the start node has acted.
 */
using System.Collections.Generic;
using System.Linq;
using IxriTix;
using UnityEngine;
using Xunit;
using static ActionOnGOType;

/// <summary>
/// Actions on objects, state sprites, int parameters, the hint finger, the old
/// manager, the sequence, scene changes, paths, polygons, decals and object sounds.
/// </summary>
public class GameObjectsTests
{
	/// <summary>Sprite objects of those names, 1.5 units apart in rows, none overlapping.</summary>
	static Dictionary<string, GameObject> Grid(params string[] names)
	{
		// Lays names out eleven to a row from the top left: index i goes to column i % 11 and row
		// i / 11. So index 0 lands at (-7.5, 3.5), index 10 at (7.5, 3.5) and index 11 wraps to
		// (-7.5, 2). Tests that aim touches or check positions rely on these fixed spots. A
		// repeated name would replace the earlier dictionary entry while both sprites stay in the
		// scene.
		var objects = new Dictionary<string, GameObject>();
		for (int i = 0; i < names.Length; i++)
			objects[names[i]] = GameScene.Sprite(names[i], -7.5f + 1.5f * (i % 11), 3.5f - 1.5f * (i / 11));
		return objects;
	}

	/// <summary>
	/// Builds an empty in-memory clip of 4410 mono samples at 44100 Hz, a tenth of a second long.
	/// Tests only check its name, in the log or in sound lists.
	/// </summary>
	static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 4410, 1, 44100, false);
	}

	static DalsadexParameter Ints(GameObject go, string name, int value)
	{
		// Each call adds a separate DalsadexParameter component holding just this one int, so
		// giving one object two names means two components.
		DalsadexParameter parameter = go.AddComponent<DalsadexParameter>();
		parameter.ints.Add(new IntParameter { name = name, value = value });
		return parameter;
	}

	static int Int(GameObject go, string name)
	{
		// Reads the value back through the same lookup the conditions use, so a test sees the
		// value the game code would see.
		return IntParameterCondition.GetIntParameter(go, name).value;
	}

	static EventNode Click(GameScene scene, GameObject source, params ActionOnGO[] actions)
	{
		// Builds a click event whose listed actions run when the source is tapped. Tests that need
		// several taps set repeated and stepActionOnGO on the returned node.
		return scene.Add<EventNode>(n =>
		{
			n.SetActionType(DalsadexDragType.CLICK);
			n.srcGameObject.Add(source);
			n.endActionOnGO.AddRange(actions);
		});
	}

	/// <summary>
	/// One tap on box runs eighteen end actions of different types, and each assertion after the
	/// tap checks one of them.
	/// </summary>
	[Fact]
	public void TapRunsEveryKindOfAction()
	{
		GameScene scene = new GameScene();
		Dictionary<string, GameObject> o = null;
		scene.Load("scene_game_1", () =>
		{
			// Nineteen names fill the first row and eight of the second. Box also gets points = 9,
			// the value later copied into pq.
			o = Grid("box", "hidden", "a", "b", "c", "d", "e", "f", "g", "h", "p", "s", "k", "opt", "o", "pp", "pq", "m", "target");
			o["e"].AddComponent<Animator>();
			// The jump flag on f starts true so that ANIMATION_STOP has something to clear.
			o["f"].AddComponent<Animator>().SetBool("jump", true);
			o["s"].AddComponent<DalsadexObjectSound>().sounds.Add(Clip("moo"));
			// Checkbox is made a child of opt because the CHECKBOX action is expected to change
			// that child's state, not the state of opt.
			GameScene.Sprite("checkbox", 0, -4).transform.SetParent(o["opt"].transform);
			Ints(o["pp"], "score", 1);
			Ints(o["pq"], "score", 1);
			Ints(o["box"], "points", 9);
		});
		// The start node hides "hidden" first, so the later SHOW can be seen moving it from state
		// 0 to 1.
		StartNode start = scene.Add<StartNode>(n => { n.type = HIDE; n.objects.Add(o["hidden"]); });
		GameScene.Join(start, Click(scene, o["box"],
			GameScene.Act(SHOW, o["hidden"]),
			GameScene.Act(HIDE, o["a"]),
			new ActionOnGO { type = CHANGE_TEXTURE, obj = o["b"], texture = GameScene.Texture("leaf") },
			GameScene.Act(NEXT_STATE, o["c"]),
			GameScene.Act(PREV_STATE, o["d"]),
			new ActionOnGO { type = ANIMATION_START, obj = o["e"], animationState = "jump" },
			new ActionOnGO { type = ANIMATION_STOP, obj = o["f"], animationState = "jump" },
			GameScene.Act(COPY_SRC, o["g"]),
			new ActionOnGO { type = COPY, obj = o["h"], copyTextureSource = o["p"] },
			GameScene.Act(PLAY_SOUND, o["s"]),
			GameScene.Act(DEACTIVATE, o["k"]),
			GameScene.Act(CHECKBOX, o["opt"]),
			new ActionOnGO { type = ORDER_ON_SCREEN, obj = o["o"], animationState = "7" },
			new ActionOnGO { type = PARAMETER_ACTION, obj = o["pp"], paramName = "score", paramType = IntParameterOperationType.ADD, paramValue = 4 },
			new ActionOnGO { type = ANIMATION_PARAM_CHANGE, obj = o["e"], animationState = "level", paramType = IntParameterOperationType.SET, paramValue = 3 },
			new ActionOnGO { type = ANIMATION_PARAMETER_ACTION, obj = o["e"], animationState = "level", paramType = IntParameterOperationType.INCREASE },
			new ActionOnGO { type = MOVE_TO_POSITION, obj = o["m"], copyTextureSource = o["target"] },
			new ActionOnGO { type = COPY_DALSADEX_PARAMETER, obj = o["pq"], srcParamName = "points", paramName = "score" }));
		// Kept to prove that SHOW changes the state but keeps the same sprite rather than swapping
		// it.
		Sprite hiddenSprite = GameScene.Shown(o["hidden"]);
		Player.Frame();
		Player.Frame();
		Assert.Equal(0, GameScene.State(o["hidden"]));

		Player.Tap(o["box"]);
		Player.Frame();

		Assert.Equal(1, GameScene.State(o["hidden"]));
		Assert.Same(hiddenSprite, GameScene.Shown(o["hidden"]));
		Assert.Null(GameScene.Shown(o["a"]));
		Assert.Equal("leaf", GameScene.Shown(o["b"]).texture.name);
		Assert.Equal(2, GameScene.State(o["c"]));
		Assert.Equal(0, GameScene.State(o["d"]));
		Animator e = o["e"].GetComponent<Animator>(), f = o["f"].GetComponent<Animator>();
		Assert.True(e.GetBool("jump") && e.enabled);
		Assert.False(f.GetBool("jump") || f.enabled);
		// The expected 4 comes from the SET to 3 followed by the INCREASE by one, which matches
		// the order the two animator actions are listed in.
		Assert.Equal(4, e.GetInteger("level"));
		// COPY_SRC takes the texture of the event's source, box, while COPY takes it from
		// copyTextureSource, p.
		Assert.Equal("box", GameScene.Shown(o["g"]).texture.name);
		Assert.Equal("p", GameScene.Shown(o["h"]).texture.name);
		Assert.Contains("AudioSource Main Camera plays moo", scene.log);
		Assert.False(o["k"].activeSelf);
		Assert.Equal(1, GameScene.State(o["opt"].transform.Find("checkbox").gameObject));
		// ORDER_ON_SCREEN reads its sorting order from the animationState string, here "7".
		Assert.Equal(7, o["o"].GetComponent<SpriteRenderer>().sortingOrder);
		// Score starts at 1 on pp, and the ADD of 4 gives 5. On pq, score 1 is replaced by 9, the
		// points value of box, the tapped source and the only object that holds points.
		Assert.Equal(5, Int(o["pp"], "score"));
		Assert.Equal(9, Int(o["pq"], "score"));
		// MOVE_TO_POSITION reuses copyTextureSource as the object whose position is copied.
		Assert.Equal(o["target"].transform.position, o["m"].transform.position);
	}

	/// <summary>
	/// With repeated = 2, the first tap runs the step actions and the second tap runs the end
	/// actions. The test uses this to hide and then show the same objects.
	/// </summary>
	[Fact]
	public void WithChildrenReachesEveryChildAndActivateFindsTheDeactivated()
	{
		GameScene scene = new GameScene();
		Dictionary<string, GameObject> o = null;
		scene.Load("scene_game_1", () =>
		{
			o = Grid("box", "tree", "apple", "pot", "flower", "bush", "berry");
			o["apple"].transform.SetParent(o["tree"].transform);
			o["flower"].transform.SetParent(o["pot"].transform);
			o["berry"].transform.SetParent(o["bush"].transform);
		});
		// Both roots and their children start shown.
		StartNode start = scene.Add<StartNode>(n => { n.type = SHOW; n.withChildObjects = true; n.objects.AddRange(new[] { o["tree"], o["pot"] }); });
		EventNode click = Click(scene, o["box"],
			new ActionOnGO { type = SHOW, obj = o["tree"], withAllChildObjects = true },
			new ActionOnGO { type = ACTIVATE, obj = o["bush"], withAllChildObjects = true });
		click.repeated = 2;
		click.stepActionOnGO.Add(new ActionOnGO { type = HIDE, obj = o["tree"], withAllChildObjects = true });
		click.stepActionOnGO.Add(GameScene.Act(HIDE, o["pot"]));
		click.stepActionOnGO.Add(new ActionOnGO { type = DEACTIVATE, obj = o["bush"], withAllChildObjects = true });
		GameScene.Join(start, click);
		Player.Frame();
		Player.Frame();

		Player.Tap(o["box"]);
		// After the first tap the step actions have run. HIDE with children reached apple under
		// tree. HIDE without the flag left flower at 1 under the hidden pot. DEACTIVATE with
		// children turned off both bush and berry.
		Assert.Equal(0, GameScene.State(o["apple"]));
		Assert.Equal(0, GameScene.State(o["pot"]));
		Assert.Equal(1, GameScene.State(o["flower"]));
		Assert.False(o["bush"].activeSelf || o["berry"].activeSelf);

		// The second tap runs the end actions. ACTIVATE with withAllChildObjects must still find
		// bush and berry even though both are inactive.
		Player.Tap(o["box"]);
		Assert.Equal(1, GameScene.State(o["apple"]));
		Assert.True(o["bush"].activeSelf && o["berry"].activeSelf);
	}

	[Fact]
	public void SrcDstAndPathParametersInNamesResolve()
	{
		GameScene scene = new GameScene();
		Dictionary<string, GameObject> o = null;
		scene.Load("scene_game_1", () =>
		{
			o = Grid("cat", "bowl", "apple", "cat_tail", "bowl_full", "apple_core", "src_tail", "dst_full", "X", "X_core");
			o["X"].transform.position = new Vector3(50, 50, 0);
		});
		StartNode start = scene.Add<StartNode>(n => { n.type = SHOW; n.objects.AddRange(new[] { o["cat_tail"], o["bowl_full"], o["apple_core"] }); });
		EventNode drag = scene.Add<EventNode>(n =>
		{
			n.SetActionType(DalsadexDragType.DRAG);
			n.srcGameObject.Add(o["cat"]);
			n.dstGameObject.Add(o["bowl"]);
			n.endActionOnGO.Add(GameScene.Act(HIDE, o["src_tail"]));
			n.endActionOnGO.Add(GameScene.Act(HIDE, o["dst_full"]));
		});
		MultiPathNode paths = scene.Add<MultiPathNode>(n =>
		{
			n.multitasking = true;
			// Maps the object X to apple. The click joined below is written for X and X_core, and
			// is expected to fire on a tap on apple and hide apple_core.
			n.parameters.Add(new TripleGameObject { paramName = o["X"], objs = new List<GameObject> { o["apple"] } });
		});
		GameScene.Join(start, drag);
		GameScene.Join(start, paths);
		GameScene.Join(paths, Click(scene, o["X"], GameScene.Act(HIDE, o["X_core"])));
		Player.Frame();
		Player.Frame();

		// Dragging cat onto bowl hides cat_tail and bowl_full through the actions on src_tail and
		// dst_full. Apple_core stays shown until apple itself is tapped.
		Player.Drag(o["cat"], o["bowl"]);
		Assert.Equal(0, GameScene.State(o["cat_tail"]));
		Assert.Equal(0, GameScene.State(o["bowl_full"]));
		Assert.Equal(1, GameScene.State(o["apple_core"]));

		Player.Tap(o["apple"]);
		Assert.Equal(0, GameScene.State(o["apple_core"]));
	}

	static DalsadexAnimationStateElement Frame(int from, int to, Sprite sprite, DalsadexColidorState collider, float waitTime = 0)
	{
		// Shorthand for a frame entry that applies to states from through to, with its sprite, its
		// collider rule and an optional wait time.
		return new DalsadexAnimationStateElement { myStateFrom = from, myStateTo = to, sprite = sprite, colidor2d = collider, waitTime = waitTime };
	}

	/// <summary>
	/// With selfSprite the frame keeps the object's own sprite; scale sets x and z and scale_y sets
	/// y, giving (2, 3, 2). A frame without scale settings, as for state 3, is expected to bring
	/// the scale back to 1.
	/// </summary>
	[Fact]
	public void StateShowsItsFrameSpriteAndScale()
	{
		new GameScene();
		GameObject lamp = GameScene.Sprite("lamp", 0, 0), other = GameScene.Sprite("other", 3, 0);
		Sprite own = GameScene.Shown(lamp), dim = GameScene.Sprite("dim", 9, 9).GetComponent<SpriteRenderer>().sprite;
		DalsadexState state = lamp.AddComponent<DalsadexState>();
		other.AddComponent<DalsadexState>();
		DalsadexAnimationState frames = lamp.AddComponent<DalsadexAnimationState>();
		DalsadexAnimationStateElement first = Frame(1, 2, null, DalsadexColidorState.NOT_CHANGE);
		first.selfSprite = true;
		first.scale = 2;
		first.scale_y = 3;
		frames.frames.Add(first);
		frames.frames.Add(Frame(3, 3, dim, DalsadexColidorState.NOT_CHANGE));

		Player.Frame();
		Assert.Same(own, GameScene.Shown(lamp));
		Assert.Equal(new Vector3(2, 3, 2), lamp.transform.localScale);
		// FindNextTexture(2) finds the texture of the 1..2 frame. State 5 falls in no frame, so it
		// gives null.
		Assert.Same(own.texture, frames.findNextTexture(2));
		Assert.Null(frames.findNextTexture(5));

		state.state = 3;
		Player.Frame();
		Assert.Same(dim, GameScene.Shown(lamp));
		Assert.Equal(new Vector3(1, 1, 1), lamp.transform.localScale);

		Sprite six = GameScene.Sprite("six", 9, 9).GetComponent<SpriteRenderer>().sprite;
		// AddState adds a frame for state 6 that shows six. Calling addStates on the DalsadexState
		// of another object is then expected to add intParameter 3 to the object named by
		// stringParameter. So lamp goes from 3 to 6 and shows the new frame.
		AnimationStateUtils.AddState(lamp, 6, six);
		other.GetComponent<DalsadexState>().addStates(new AnimationEvent { stringParameter = "lamp", intParameter = 3 });
		Player.Frame();
		Assert.Equal(6, state.state);
		Assert.Same(six, GameScene.Shown(lamp));
	}

	[Fact]
	public void ColliderRulesAndWaitTimeOfFrames()
	{
		new GameScene();
		GameObject lamp = GameScene.Sprite("lamp", 0, 0);
		Sprite own = GameScene.Shown(lamp);
		Behaviour[] colliders = { lamp.AddComponent<BoxCollider2D>(), lamp.AddComponent<CircleCollider2D>(), lamp.AddComponent<PolygonCollider2D>() };
		// All three colliders start disabled so the first step's YES is seen to enable them.
		foreach (Behaviour collider in colliders) collider.enabled = false;
		DalsadexState state = lamp.AddComponent<DalsadexState>();
		lamp.AddComponent<DalsadexAnimationState>().frames.AddRange(new[] {
			Frame(1, 1, own, DalsadexColidorState.YES), Frame(2, 2, own, DalsadexColidorState.NO),
			Frame(3, 3, null, DalsadexColidorState.BASE_ON_SPRITE, 1), Frame(4, 4, own, DalsadexColidorState.BASE_ON_SPRITE),
			Frame(5, 5, own, DalsadexColidorState.NOT_CHANGE) });
		var expected = new List<bool>();
		var seen = new List<bool>();
		// Each step sets a state, or waits one second when its first item is 0; the second item is
		// the enabled flag expected on all three colliders. Trace: state 1 (YES) enables and 2
		// (NO) disables. Then 4 (BASE_ON_SPRITE with a sprite) enables, and 3 (BASE_ON_SPRITE, no
		// sprite, wait 1) still shows enabled right after the change. The one-second wait then
		// disables them, and 5 (NOT_CHANGE) keeps them off.
		foreach (var step in new[] { (1, true), (2, false), (4, true), (3, true), (0, false), (5, false) })
		{
			if (step.Item1 > 0) state.state = step.Item1;
			else Player.Wait(1);
			Player.Frame();
			foreach (Behaviour collider in colliders) { expected.Add(step.Item2); seen.Add(collider.enabled); }
		}
		// Comparing whole lists reports every step at once instead of stopping at the first
		// mismatch.
		Assert.Equal(expected, seen);
	}

	/// <summary>
	/// An operationObject named this is expected to make the operation act on counter, the object
	/// passed in, whose score starts at 5, with value 3. INCREASE gives 6 and DECREASE gives 4,
	/// each moving by one and ignoring value. ADD gives 8, SUBTRACT 2 and SET 3, while the cast 0
	/// is expected to return false and leave 5.
	/// </summary>
	[Theory]
	[InlineData(IntParameterOperationType.INCREASE, 6, true)]
	[InlineData(IntParameterOperationType.DECREASE, 4, true)]
	[InlineData(IntParameterOperationType.ADD, 8, true)]
	[InlineData(IntParameterOperationType.SUBTRACT, 2, true)]
	[InlineData(IntParameterOperationType.SET, 3, true)]
	[InlineData((IntParameterOperationType)0, 5, false)]
	public void OperationOnThisChangesTheCalledObjectsInt(IntParameterOperationType type, int expected, bool result)
	{
		new GameScene();
		GameObject counter = GameScene.Sprite("counter", 0, 0);
		Ints(counter, "score", 5);
		Player.Frame();
		// OperationObject is a fresh object, not counter; only its name ties the operation to the
		// object passed in.
		var operation = new IntParameterOperation { operationObject = new GameObject("this"), name = "score", type = type, value = 3 };
		Assert.Equal(result, DalsadexParameter.PerformOperation(operation, counter));
		Assert.Equal(expected, Int(counter, "score"));
	}

	[Fact]
	public void UnknownNameOrMissingParameterGivesFalse()
	{
		new GameScene();
		GameObject counter = GameScene.Sprite("counter", 0, 0), other = GameScene.Sprite("other", 2, 0), plain = GameScene.Sprite("plain", 4, 0);
		Ints(counter, "score", 5);
		Ints(other, "goal", 4);
		Player.Frame();
		// Other has goal but no score, so the SET on it fails and counter keeps 5.
		var set = new IntParameterOperation { operationObject = other, name = "score", type = IntParameterOperationType.SET, value = 1 };
		Assert.False(DalsadexParameter.PerformOperation(set, counter));
		Assert.Equal(5, Int(counter, "score"));

		// Each condition fails for a different missing piece: a null object, plain with no
		// parameters at all, other without score, and a second-object comparison naming lives,
		// which other lacks.
		var byConstant = new IntParameterCondition { name = "score", value = 5 };
		var byOther = new IntParameterCondition { name = "score", conditionType = IntParameterConditionType.GREATER_THAN_OTHER_OBJECT, secondObject = other, secondObjectParamName = "lives" };
		Assert.False(IntParameterCondition.conditionSatisfied(null, byConstant));
		Assert.False(IntParameterCondition.conditionSatisfied(plain, byConstant));
		Assert.False(IntParameterCondition.conditionSatisfied(other, byConstant));
		Assert.False(IntParameterCondition.conditionSatisfied(counter, byOther));
	}

	/// <summary>
	/// Counter's score is 5 and other's goal is 4. The constant types compare 5 with value: 5 == 5
	/// true, 5 &gt; 5 false, 5 &lt; 6 true, 5 &gt;= 5 true, 5 &lt;= 4 false. The other-object types
	/// compare 5 with goal 4 and ignore value; using 9 there would flip each of the four ordering
	/// results if it were read.
	/// </summary>
	[Theory]
	[InlineData(IntParameterConditionType.EQUAL, 5, true)]
	[InlineData(IntParameterConditionType.GREATER, 5, false)]
	[InlineData(IntParameterConditionType.LESS, 6, true)]
	[InlineData(IntParameterConditionType.GREATER_OR_EQUAL, 5, true)]
	[InlineData(IntParameterConditionType.LESS_OR_EQUAL, 4, false)]
	[InlineData(IntParameterConditionType.EQUAL_TO_OTHER_OBJECT, 5, false)]
	[InlineData(IntParameterConditionType.GREATER_THAN_OTHER_OBJECT, 9, true)]
	[InlineData(IntParameterConditionType.LESS_THAN_OTHER_OBJECT, 9, false)]
	[InlineData(IntParameterConditionType.GREATER_OR_EQUAL_THAN_OTHER_OBJECT, 9, true)]
	[InlineData(IntParameterConditionType.LESS_OR_EQUAL_THAN_OTHER_OBJECT, 9, false)]
	public void ConditionComparesWithConstantOrOtherObject(IntParameterConditionType type, int value, bool expected)
	{
		new GameScene();
		GameObject counter = GameScene.Sprite("counter", 0, 0), other = GameScene.Sprite("other", 2, 0);
		Ints(counter, "score", 5);
		Ints(other, "goal", 4);
		Player.Frame();
		var condition = new IntParameterCondition { name = "score", conditionType = type, value = value, secondObject = other, secondObjectParamName = "goal" };
		Assert.Equal(expected, IntParameterCondition.conditionSatisfied(counter, condition));
	}

	/// <summary>A game scene whose info panel has no text, so nothing holds the hint back.</summary>
	static GameScene QuietScene()
	{
		GameScene scene = new GameScene();
		// Registered on the fresh GameScene before any scene is loaded, since callers call Load
		// only afterwards.
		Player.AddResource("prefabs/InfoAboutScene", new GameObject("InfoAboutScene"));
		return scene;
	}

	static ShowHint Finger()
	{
		// The hint finger is looked up by its object name, palec, once a scene has created it.
		return GameObject.Find("palec").GetComponent<ShowHint>();
	}

	static Touch At(GameObject go, TouchPhase phase)
	{
		// Builds a raw touch at the object's screen position, with a small fixed delta and one
		// frame's time. It serves tests that feed touch phases to Player.Frame directly instead of
		// using Tap or Drag.
		return new Touch { position = Camera.main.WorldToScreenPoint(go.transform.position), phase = phase, deltaPosition = new Vector2(3, 3), deltaTime = Player.FrameTime };
	}

	/// <summary>
	/// Timeline: there is no hint at 13 seconds, and each tap on blank restarts the wait. Ten
	/// seconds after the last tap there is still no hint, but 12.5 seconds after it the finger
	/// presses box. Four seconds later it has gone back to waiting and hidden its renderer.
	/// </summary>
	[Fact]
	public void FingerPressesAClickSourceAfterTheWaitAndTouchesRestartIt()
	{
		GameScene scene = new GameScene();
		GameObject box = null, blank = null;
		scene.Load("scene_game_1", () =>
		{
			box = GameScene.Sprite("box", 2, 0);
			// Blank has no sprite or collider, giving the taps an empty spot away from box.
			blank = new GameObject("blank");
			blank.transform.position = new Vector3(-5, -3, 0);
		});
		StartNode start = scene.Add<StartNode>(n => n.type = SHOW);
		GameScene.Join(start, Click(scene, box));
		GameScene.Join(start, scene.Add<WaitNode>(n => n.stepTime = 1000));
		Player.Wait(13);
		ShowHint hint = Finger();
		Assert.Equal(ShowHintState.WAIT_FOR_HINT, hint.state);

		Player.Tap(blank);
		Player.Wait(10);
		Player.Tap(blank);
		Player.Wait(10);
		Assert.Equal(ShowHintState.WAIT_FOR_HINT, hint.state);
		Player.Wait(2.5f);
		Assert.Equal(ShowHintState.CLICK, hint.state);
		Assert.True(hint.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(box.transform.position, hint.transform.position);
		// While pressing, the finger sits on box and the down integer on its animator is 1.
		Assert.Equal(1, hint.GetComponent<Animator>().GetInteger("down"));

		Player.Wait(4);
		Assert.Equal(ShowHintState.WAIT_FOR_HINT, hint.state);
		Assert.False(hint.GetComponent<MeshRenderer>().enabled);
	}

	/// <summary>
	/// After 12.1 quiet seconds the finger starts on the source. After 4.5 more seconds it has
	/// reached the destination. A DRAG hint then ends in END_WAITING with shake 0, and a MOVE hint
	/// ends in SHAKE_FINGER with shake 1.
	/// </summary>
	[Theory]
	[InlineData(DalsadexDragType.DRAG, ShowHintState.END_WAITING, 0)]
	[InlineData(DalsadexDragType.MOVE, ShowHintState.SHAKE_FINGER, 1)]
	public void FingerMovesFromSourceToDestination(DalsadexDragType type, ShowHintState end, int shake)
	{
		GameScene scene = QuietScene();
		GameObject cat = null, bowl = null;
		scene.Load("scene_game_1", () => { cat = GameScene.Sprite("cat", -1, 0); bowl = GameScene.Sprite("bowl", 1, 0); });
		GameScene.Join(scene.Add<StartNode>(n => n.type = SHOW), scene.Add<EventNode>(n =>
		{
			n.SetActionType(type);
			n.srcGameObject.Add(cat);
			n.dstGameObject.Add(bowl);
		}));
		Player.Wait(12.1f);
		ShowHint hint = Finger();
		Assert.Equal(ShowHintState.START_POINT, hint.state);
		Assert.Equal(cat.transform.position, hint.transform.position);

		Player.Wait(4.5f);
		Assert.Equal(end, hint.state);
		Assert.Equal(bowl.transform.position, hint.transform.position);
		Assert.Equal(shake, hint.GetComponent<Animator>().GetInteger("shake"));
	}

	/// <summary>
	/// Pen sits at (-4, -3), and Grid puts d0, d1 and d2 at (-7.5, 3.5), (-6, 3.5) and (-4.5, 3.5).
	/// The touch begins on pen, passes over each dot and ends on d2, after which the test expects
	/// d0 at state -1. The later hint for this isCircle event runs from pen to d0, the first dot,
	/// rather than to the last.
	/// </summary>
	[Fact]
	public void FingerClosesACircleAtTheFirstDot()
	{
		GameScene scene = QuietScene();
		GameObject pen = null;
		Dictionary<string, GameObject> dots = null;
		scene.Load("scene_game_1", () => { pen = GameScene.Sprite("pen", -4, -3); dots = Grid("d0", "d1", "d2"); });
		GameScene.Join(scene.Add<StartNode>(n => n.type = SHOW), scene.Add<EventNode>(n =>
		{
			n.srcGameObject.Add(pen);
			n.dstGameObject.AddRange(dots.Values);
			n.isCircle = true;
			n.SetActionType(DalsadexDragType.ROUND);
		}));
		Player.Frame();
		Player.Frame();
		Player.Frame(At(pen, TouchPhase.Began));
		foreach (GameObject dot in dots.Values) Player.Frame(At(dot, TouchPhase.Moved));
		Player.Frame(At(dots["d2"], TouchPhase.Ended));
		Assert.Equal(-1, GameScene.State(dots["d0"]));

		Player.Wait(12.1f);
		Assert.Equal(ShowHintState.START_POINT, Finger().state);
		Assert.Equal(pen.transform.position, Finger().from);
		Assert.Equal(dots["d0"].transform.position, Finger().to);
	}

	/// <summary>
	/// NotHintStates on the camera's HintSettings lists 2. The click behaviour that
	/// ClickActionCreate makes for lamp, for states 1 to 2, is hinted while lamp is at 1. Once
	/// setState moves lamp to 2 it is no longer hinted, even after 16 more seconds.
	/// </summary>
	[Fact]
	public void RegisteredBehaviourIsHintedUnlessItsStateIsExcluded()
	{
		GameScene scene = QuietScene();
		GameObject lamp = null;
		scene.Load("scene_game_1", () => { lamp = GameScene.Sprite("lamp", 1, 1); lamp.AddComponent<DalsadexState>(); });
		scene.camera.AddComponent<HintSettings>().notHintStates = new[] { 2 };
		Player.Frame();
		ActionUtils.ClickActionCreate(lamp, 1, 2, null);
		Player.Wait(12.1f);
		Assert.Equal(ShowHintState.CLICK, Finger().state);
		Assert.Equal(lamp.transform.position, Finger().transform.position);

		DalsadexState.setState(lamp, 2);
		Player.Wait(16);
		Assert.Equal(ShowHintState.WAIT_FOR_HINT, Finger().state);
	}

	/// <summary>Loads a scene whose Main Camera has the old manager instead of DalsadexManager.</summary>
	static DalsadexOldManager OldManager()
	{
		DalsadexOldManager manager = null;
		Player.AddScene("scene_old", () =>
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioSource>();
			manager = camera.AddComponent<DalsadexOldManager>();
			// A value of -1 has every layer bit set, so touches reach colliders on any layer.
			manager.touchInputMask = -1;
		});
		Player.LoadScene("scene_old");
		return manager;
	}

	static GameObject Stated(string name, float x, float y, int state)
	{
		// A sprite with a DalsadexState preset to the given state and a BoxCollider2D, so touches
		// have something to hit and state actions something to change.
		GameObject go = GameScene.Sprite(name, x, y);
		go.AddComponent<DalsadexState>().state = state;
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	static DalsadexAction To(GameObject go, DalsadexActionType type, int value, AudioClip clip = null)
	{
		// One state action: type and value apply to obj, and clip is the optional sound carried as
		// audioClip.
		return new DalsadexAction { obj = go, actionType = type, value = value, audioClip = clip };
	}

	/// <summary>
	/// Unpacking yields five behaviours. The CLICK complex gives one per source (a and b), and the
	/// MOVE complex gives one for pig to mud. The mixed DROP pair gives two, cat onto bowl and bowl
	/// onto cat. The reversed one has cat as its destination, and its dst action points at cat.
	/// </summary>
	[Fact]
	public void OldManagerUnpacksBehavioursAndRunsTapsDropsAndMoves()
	{
		GameScene scene = new GameScene();
		DalsadexOldManager manager = OldManager();
		GameObject a = Stated("a", -3, 2, 1), b = Stated("b", 0, 2, 1), cat = Stated("cat", -3, -2, 1), bowl = Stated("bowl", 3, -2, 1);
		GameObject pig = Stated("pig", -6, 0, 1), mud = Stated("mud", 6, 0, 1), aGlow = Stated("a_glow", -6, 3, 0), bGlow = Stated("b_glow", 6, 3, 0);
		// The stateTo objects named src and src_glow are expected to resolve to the tapped source
		// and to the object named after it with _glow. So tapping a changes a and a_glow but
		// leaves b and b_glow alone.
		manager.complexbehaviours = new[] {
			new DalsadexElementComplex { dragType = DalsadexDragType.CLICK, myStateFrom = 1, myStateTo = 1, source = new[] { a, b }, destation = new GameObject[0],
				stateTo = new[] { To(new GameObject("src"), DalsadexActionType.SET, 2, Clip("ding")), To(new GameObject("src_glow"), DalsadexActionType.SET, 1) } },
			new DalsadexElementComplex { dragType = DalsadexDragType.MOVE, myStateFrom = 1, myStateTo = 1, destationStateFrom = 1, destationStateTo = 1,
				source = new[] { pig }, destation = new[] { mud }, stateTo = new[] { To(mud, DalsadexActionType.ADD, 1) } } };
		manager.pairbehaviours = new[] {
			new DalsadexPair { dragType = DalsadexDragType.DROP, myStateFrom = 1, myStateTo = 1, destationStateFrom = 1, destationStateTo = 1,
				pairs = new[] { new DalsadexSinglePair { source = cat, destation = bowl, mixed = true } }, stateTo = new[] { To(new GameObject("dst"), DalsadexActionType.ADD, 1) } } };
		Player.Frame();
		Assert.Equal(5, manager.behaviours.Length);
		Assert.Contains(manager.behaviours, e => e.source == bowl && e.destation == cat && e.stateTo[0].obj == cat);
		// A tap in the first frame is expected to change nothing. After two seconds the same tap
		// sets a to 2 and a_glow to 1 and plays ding.
		Player.Tap(a);
		Assert.Equal(1, GameScene.State(a));

		Player.Wait(2);
		Player.Tap(a);
		Assert.Equal(2, GameScene.State(a));
		Assert.Equal(1, GameScene.State(b));
		Assert.Equal(1, GameScene.State(aGlow));
		Assert.Equal(0, GameScene.State(bGlow));
		Assert.Contains("AudioSource Main Camera plays ding", scene.log);

		Vector3 catHome = cat.transform.position;
		// The first drag adds 1 to bowl, taking it from 1 to 2. The second drag leaves bowl at 2,
		// which is outside its destationStateFrom..To range of 1..1. After each drop, cat is back
		// at its starting position.
		Player.Drag(cat, bowl);
		Player.Drag(cat, bowl);
		Assert.Equal(2, GameScene.State(bowl));
		Assert.Equal(catHome, cat.transform.position);

		// Pressing pig and moving onto mud fires the MOVE only on the fifth moved frame. After
		// four frames mud is still 1; after the fifth, the ADD makes it 2.
		Player.Frame(At(pig, TouchPhase.Began));
		for (int i = 0; i < 4; i++) Player.Frame(At(mud, TouchPhase.Moved));
		Assert.Equal(1, GameScene.State(mud));
		Player.Frame(At(mud, TouchPhase.Moved));
		Assert.Equal(2, GameScene.State(mud));
	}

	/// <summary>
	/// K is at 1 when tapped. The first behaviour (1..2) adds 2 to t, taking it from 3 to 5, and
	/// COPY gives m 1, matching the state of k rather than the value 0. The second lies outside
	/// 5..6, but its myStateIn list holds 1, so it lowers n from 7 to 4. The third (3..4) does not
	/// match, so n is never set to 100.
	/// </summary>
	[Fact]
	public void OldManagerStateRangesAndActionTypes()
	{
		new GameScene();
		DalsadexOldManager manager = OldManager();
		GameObject k = Stated("k", 0, 0, 1), t = Stated("t", 2, 0, 3), n = Stated("n", 4, 0, 7), m = Stated("m", 6, 0, 9);
		manager.complexbehaviours = new[] {
			new DalsadexElementComplex { dragType = DalsadexDragType.CLICK, myStateFrom = 1, myStateTo = 2, source = new[] { k }, destation = new GameObject[0],
				stateTo = new[] { To(t, DalsadexActionType.ADD, 2), To(m, DalsadexActionType.COPY, 0) } },
			new DalsadexElementComplex { dragType = DalsadexDragType.CLICK, myStateFrom = 5, myStateTo = 6, myStateIn = new[] { 1 }, source = new[] { k }, destation = new GameObject[0],
				stateTo = new[] { To(n, DalsadexActionType.DECREASE, 3) } },
			new DalsadexElementComplex { dragType = DalsadexDragType.CLICK, myStateFrom = 3, myStateTo = 4, source = new[] { k }, destation = new GameObject[0],
				stateTo = new[] { To(n, DalsadexActionType.SET, 100) } } };
		// Waits past the start-up period in which the previous test saw an early tap ignored.
		Player.Wait(2.1f);
		Player.Tap(k);
		Assert.Equal(5, GameScene.State(t));
		Assert.Equal(1, GameScene.State(m));
		Assert.Equal(4, GameScene.State(n));
	}

	/// <summary>
	/// ClickActionCreate registers the lamp toggle for states 1 to 2 at once. DragActionCreate only
	/// builds an element, which takes part only after ApplyAction. After that the manager holds
	/// three behaviours.
	/// </summary>
	[Fact]
	public void ActionUtilsRegistersToggleAndDragOnTheManager()
	{
		GameScene scene = QuietScene();
		GameObject lamp = null, cat = null, bowl = null;
		scene.Load("scene_game_1", () => { lamp = Stated("lamp", 0, 0, 1); cat = Stated("cat", 2, 0, 1); bowl = Stated("bowl", 4, 0, 1); });
		Player.Frame();
		DalsadexManager manager = scene.manager;
		ActionUtils.ClickActionCreate(lamp, 1, 2, null);
		DalsadexElement drag = ActionUtils.DragActionCreate(cat, 1, 1, bowl, 1, 1, new List<DalsadexAction> { To(bowl, DalsadexActionType.SET, 2) });
		Assert.False(manager.canBeMoved(cat));
		ActionUtils.ApplyAction(drag);
		Assert.Equal(3, manager.behaviours.Length);
		Assert.True(manager.canBeClicked(lamp) && manager.canBeMoved(cat) && manager.isActive(drag));

		// At state 2 lamp is still in range and stays clickable; at 3 it is not. A drag element
		// that was never applied is not active. Moving bowl to 2, outside its 1..1 range, makes
		// the applied drag inactive and cat no longer movable.
		DalsadexState.setState(lamp, 2);
		Assert.True(manager.canBeClicked(lamp));
		DalsadexState.setState(lamp, 3);
		Assert.False(manager.canBeClicked(lamp));
		Assert.False(manager.isActive(ActionUtils.DragActionCreate(cat, 1, 1, bowl, 1, 1, new List<DalsadexAction> { To(bowl, DalsadexActionType.SET, 0) })));
		DalsadexState.setState(bowl, 2);
		Assert.False(manager.canBeMoved(cat) || manager.isActive(drag));
	}

	/// <summary>A bare Main Camera with an AudioSource, for the components that need one.</summary>
	static void MainCamera()
	{
		GameObject camera = new GameObject("Main Camera");
		// The MainCamera tag is what Camera.main looks for, and played clips show up in the scene
		// log against this AudioSource as "AudioSource Main Camera".
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Grid puts s1, s2, s3 and target at (-7.5, 3.5), (-6, 3.5), (-4.5, 3.5) and (-3, 3.5).
	/// Dragging from s1 to s2 is expected to show two line renderers, one ending at the spot of s2
	/// with z -1. Lifting on s2 before reaching s3 removes them and leaves target at 1. A full pass
	/// over s1, s2 and s3 sets target to 2 and hides the objects.
	/// </summary>
	[Fact]
	public void SequenceInOrderDrawsLinesAndFinishesAndAnEarlyLiftStartsOver()
	{
		new GameScene();
		MainCamera();
		GameObject line = new GameObject("line");
		line.AddComponent<LineRenderer>();
		// The same line object is registered as the resource named line and set as lineElement.
		Player.AddResource("line", line);
		Dictionary<string, GameObject> o = Grid("s1", "s2", "s3", "target");
		foreach (GameObject go in o.Values) go.AddComponent<BoxCollider2D>();
		o["target"].AddComponent<DalsadexState>();
		DalsadexSequence sequence = new GameObject("sequence").AddComponent<DalsadexSequence>();
		sequence.touchInputMask = -1;
		sequence.objects = new[] { o["s1"], o["s2"], o["s3"] };
		sequence.drawLines = sequence.hideWhenFinished = true;
		sequence.lineElement = line;
		sequence.stateTo = new[] { To(o["target"], DalsadexActionType.SET, 2) };
		Player.Frame();

		Player.Frame(At(o["s1"], TouchPhase.Began));
		Player.Frame(At(o["s2"], TouchPhase.Moved));
		LineRenderer[] lines = Object.FindObjectsOfType<LineRenderer>();
		Assert.Equal(2, lines.Length);
		Assert.Equal(new Vector3(-6, 3.5f, -1), lines[0].GetPosition(1));
		Player.Frame(At(o["s2"], TouchPhase.Ended));
		Assert.Empty(Object.FindObjectsOfType<LineRenderer>());
		Assert.Equal(1, GameScene.State(o["target"]));

		Player.Frame(At(o["s1"], TouchPhase.Began));
		Player.Frame(At(o["s2"], TouchPhase.Moved));
		Player.Frame(At(o["s3"], TouchPhase.Moved));
		Assert.Equal(2, GameScene.State(o["target"]));
		Assert.False(o["s1"].activeSelf || o["s3"].activeSelf);
	}

	/// <summary>A scene with a Main Camera, and "scene_next" registered to go to.</summary>
	static GameScene ToNextScene()
	{
		GameScene scene = new GameScene();
		// The builder for scene_next is empty; the tests only check that
		// Application.loadedLevelName becomes scene_next.
		Player.AddScene("scene_next", () => { });
		MainCamera();
		return scene;
	}

	/// <summary>
	/// The clip plays in the first frame after star reaches state 2. The scene loads about 3
	/// seconds later: not yet at 2.9 seconds, but done by 3.1.
	/// </summary>
	[Fact]
	public void ChangeSceneItsSecondsAfterTheStateIsReached()
	{
		GameScene scene = ToNextScene();
		GameObject star = Stated("star", 0, 0, 1);
		ChangeScene change = new GameObject("change").AddComponent<ChangeScene>();
		change.who = star;
		change.state = 2;
		change.seconds = 3;
		change.nameofscene = "scene_next";
		change.audioClip = Clip("yay");
		Player.Frame();
		Assert.DoesNotContain("AudioSource Main Camera plays yay", scene.log);
		DalsadexState.setState(star, 2);
		Player.Frame();
		Assert.Contains("AudioSource Main Camera plays yay", scene.log);
		Player.Wait(2.9f);
		Assert.NotEqual("scene_next", Application.loadedLevelName);
		Player.Wait(0.2f);
		Assert.Equal("scene_next", Application.loadedLevelName);
	}

	/// <summary>
	/// B starts at 7, outside 3..5, so nothing happens until it is set to 4 after one second; with
	/// a already at 2, both conditions then hold. The clip is expected between 2.4 and 2.6 seconds
	/// after that, and the scene load by 6.1 seconds, in line with seconds = 6.
	/// </summary>
	[Fact]
	public void ChangeSceneComplexWaitsForEveryConditionAndPlaysItsClipBefore()
	{
		GameScene scene = ToNextScene();
		GameObject a = Stated("a", 0, 0, 2), b = Stated("b", 2, 0, 7);
		ChangeSceneComplex change = new GameObject("change").AddComponent<ChangeSceneComplex>();
		change.conditions = new[] {
			new ChangeSceneCondition { who = a, acceptableState1 = 1, acceptableState2 = 2, acceptableState3 = 3 },
			new ChangeSceneCondition { who = b, acceptableState1 = 3, acceptableState2 = 4, acceptableState3 = 5 } };
		change.seconds = 6;
		change.nameofscene = "scene_next";
		change.audioClip = Clip("yay");
		Player.Wait(1);
		DalsadexState.setState(b, 4);
		Player.Wait(2.4f);
		Assert.DoesNotContain("AudioSource Main Camera plays yay", scene.log);
		Player.Wait(0.2f);
		Assert.Contains("AudioSource Main Camera plays yay", scene.log);
		Player.Wait(3.5f);
		Assert.Equal("scene_next", Application.loadedLevelName);
	}

	/// <summary>
	/// The state of a, 5, is in acceptableStates, so the conditions hold from the start. By 5.1
	/// seconds the clip has played, but seconds = 7 has not yet passed. Releasing Escape then loads
	/// scene_next on the next frame.
	/// </summary>
	[Fact]
	public void ChangeSceneComplexGeneralTakesAnyAcceptableStateAndEscapeLoadsAtOnce()
	{
		GameScene scene = ToNextScene();
		GameObject a = Stated("a", 0, 0, 5);
		ChangeSceneComplexGeneral change = new GameObject("change").AddComponent<ChangeSceneComplexGeneral>();
		change.conditions = new[] { new ChangeSceneConditionGeneral { who = a, acceptableStates = new[] { 1, 5 } } };
		change.seconds = 7;
		change.nameofscene = "scene_next";
		change.audioClip = Clip("yay");
		Player.Wait(5.1f);
		Assert.Contains("AudioSource Main Camera plays yay", scene.log);
		Assert.NotEqual("scene_next", Application.loadedLevelName);
		Player.KeyUp(KeyCode.Escape);
		Player.Frame();
		Assert.Equal("scene_next", Application.loadedLevelName);
	}

	static FollowPath Walker(GameObject go, float x, float speed)
	{
		GameObject point = new GameObject("point");
		point.transform.position = new Vector3(x, go.transform.position.y, 0);
		FollowPath path = go.AddComponent<FollowPath>();
		path.points.Add(point.transform);
		path.speed = speed;
		return path;
	}

	/// <summary>
	/// An animationState of "FollowPath" points the animation actions at the walk itself. The path
	/// starts stopped, so after a second x is still -6. The first tap's step action starts it, and
	/// one second at speed 1 moves it to about -5. The second tap's end action stops it, and x then
	/// holds still.
	/// </summary>
	[Fact]
	public void AnimationStartAndStopOfFollowPathStartAndStopTheWalk()
	{
		GameScene scene = QuietScene();
		GameObject box = null, walker = null;
		FollowPath path = null;
		scene.Load("scene_game_1", () =>
		{
			box = GameScene.Sprite("box", 0, -3);
			walker = GameScene.Sprite("walker", -6, 2);
			path = Walker(walker, 6, 1);
			path.stop = true;
		});
		EventNode click = Click(scene, box, new ActionOnGO { type = ANIMATION_STOP, obj = walker, animationState = "FollowPath" });
		click.repeated = 2;
		click.stepActionOnGO.Add(new ActionOnGO { type = ANIMATION_START, obj = walker, animationState = "FollowPath" });
		GameScene.Join(scene.Add<StartNode>(n => n.type = SHOW), click);
		Player.Wait(1);
		Assert.Equal(-6, walker.transform.position.x);

		Player.Tap(box);
		Player.Wait(1);
		float x = walker.transform.position.x;
		Assert.InRange(x, -5.1f, -4.9f);
		Player.Tap(box);
		x = walker.transform.position.x;
		Player.Wait(1);
		Assert.True(path.stop);
		Assert.Equal(x, walker.transform.position.x);
	}

	/// <summary>
	/// Walker starts at (-7.5, 3.5), heading for x 10 at speed 5, with bush at x 2 and wall at x 5
	/// on its line. Only wall is in stopTouchGOList, so the walker passes bush and stops against
	/// wall with x between 3.5 and 4.5. By then INCREASE has raised score to 1. Moving it away and
	/// back onto wall leaves score at 1.
	/// </summary>
	[Fact]
	public void ListedObjectStopsTheWalkAndItsOperationsRunOnce()
	{
		new GameScene();
		Dictionary<string, GameObject> o = Grid("walker", "bush", "wall");
		o["bush"].transform.position = new Vector3(2, 3.5f, 0);
		o["wall"].transform.position = new Vector3(5, 3.5f, 0);
		foreach (GameObject go in o.Values) go.AddComponent<BoxCollider2D>();
		FollowPath path = Walker(o["walker"], 10, 5);
		Ints(o["walker"], "score", 0);
		StopFollowPathWhenTouched stopper = o["walker"].AddComponent<StopFollowPathWhenTouched>();
		stopper.stopTouchGOList.Add(o["wall"]);
		stopper.operations.Add(new IntParameterOperation { operationObject = new GameObject("this"), name = "score", type = IntParameterOperationType.INCREASE });
		Player.Wait(3);
		Assert.True(path.stop);
		Assert.InRange(o["walker"].transform.position.x, 3.5f, 4.5f);
		Assert.Equal(1, Int(o["walker"], "score"));

		o["walker"].transform.position = new Vector3(20, 3.5f, 0);
		Player.Frame();
		o["walker"].transform.position = new Vector3(5, 3.5f, 0);
		Player.Frame();
		Assert.Equal(1, Int(o["walker"], "score"));
	}

	static Mesh Squares(int count)
	{
		var vertices = new List<Vector3>();
		var triangles = new List<int>();
		for (int i = 0; i < count; i++)
		{
			int first = vertices.Count;
			vertices.AddRange(new[] { new Vector3(3 * i, 0, 0), new Vector3(3 * i + 1, 0, 0), new Vector3(3 * i + 1, 1, 0), new Vector3(3 * i, 1, 0) });
			triangles.AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
		}
		return new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
	}

	/// <summary>
	/// At start, the one-square mesh gives one path with its four corners. After the mesh is
	/// swapped for two squares, one frame later there is still one path. Within half a second the
	/// collider has been rebuilt with two paths, the second starting at (3, 0).
	/// </summary>
	[Fact]
	public void PolygonTakesTheMeshOutlinesAtStartAndEveryMinTimeUpdate()
	{
		new GameScene();
		MainCamera();
		GameObject body = new GameObject("body");
		SkinnedMeshRenderer skin = body.AddComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = Squares(1);
		body.AddComponent<UpdatePolygonCollider2d>();
		Player.Frame();
		PolygonCollider2D polygon = body.GetComponent<PolygonCollider2D>();
		Assert.Equal(1, polygon.pathCount);
		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) }, polygon.GetPath(0));

		skin.sharedMesh = Squares(2);
		Player.Frame();
		Assert.Equal(1, polygon.pathCount);
		Player.Wait(0.5f);
		Assert.Equal(2, polygon.pathCount);
		Assert.Equal(new Vector2(3, 0), polygon.GetPath(1)[0]);
	}

	/// <summary>
	/// The car's box collider sits at the origin, and all decals start 10 units away. The
	/// Player-tagged decal touching the car is not counted. The two decals with an empty tag are
	/// counted, and detection stays on until both have moved off again.
	/// </summary>
	[Fact]
	public void DecalsWithAnEmptyTagAreCountedUntilTheLastLeaves()
	{
		new GameScene();
		GameObject car = new GameObject("car");
		car.AddComponent<BoxCollider>();
		DecalDetection detection = car.AddComponent<DecalDetection>();
		GameObject[] decals = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			decals[i] = new GameObject("decal");
			decals[i].tag = i < 2 ? "" : "Player";
			decals[i].transform.position = new Vector3(10, 0, 0);
			decals[i].AddComponent<BoxCollider>();
		}
		Player.Frame();
		decals[2].transform.position = Vector3.zero;
		Player.Frame();
		Assert.False(detection.AnyDectected);
		decals[0].transform.position = decals[1].transform.position = Vector3.zero;
		Player.Frame();
		Assert.True(detection.AnyDectected);
		decals[0].transform.position = new Vector3(10, 0, 0);
		Player.Frame();
		Assert.True(detection.AnyDectected);
		decals[1].transform.position = new Vector3(10, 0, 0);
		Player.Frame();
		Assert.False(detection.AnyDectected);
	}

	/// <summary>
	/// A clip registered under Translations/en/moo replaces moo, and the null entry is dropped,
	/// leaving moo_en and baa. PlaySound is expected to play one of the two.
	/// </summary>
	[Fact]
	public void ObjectSoundsAreTranslatedAndNamedSoundsLookedUp()
	{
		GameScene scene = new GameScene();
		MainCamera();
		Player.AddResource("Translations/en/moo", Clip("moo_en"));
		GameObject cow = new GameObject("cow");
		DalsadexObjectSound sound = cow.AddComponent<DalsadexObjectSound>();
		sound.sounds.AddRange(new[] { Clip("moo"), null, Clip("baa") });
		// SoundsMap is static, so it is cleared before the MapNameToSound component is added,
		// which keeps entries from other tests out.
		MapNameToSound.soundsMap.Clear();
		new GameObject("map").AddComponent<MapNameToSound>().sounds = new List<Name2SoundElement> {
			new Name2SoundElement(new[] { Clip("woof"), Clip("bark") }) { Name = "dog" }, new Name2SoundElement("fish") };
		Player.Frame();
		Assert.Equal(new[] { "moo_en", "baa" }, sound.sounds.Select(clip => clip.name));
		DalsadexObjectSound.playSound(cow);
		Assert.Contains(scene.log, line => line == "AudioSource Main Camera plays moo_en" || line == "AudioSource Main Camera plays baa");

		// Dog has two clips and may return either one. Fish was built from a name only and cat was
		// never added, and both give null.
		Assert.Contains(MapNameToSound.getAudio("dog").name, new[] { "woof", "bark" });
		Assert.Null(MapNameToSound.getAudio("fish"));
		Assert.Null(MapNameToSound.getAudio("cat"));
	}
}
