/*
 * Builds a game scene for tests and runs a node graph in it. The constructor clears the shared
 * Player, token, scene-history and helper state. It also loads English texts, collects every log
 * message and registers the info-panel and finger prefabs as resources. Load registers a scene
 * whose builder makes the Main Camera with a DalsadexManager tied to this object's canvas, then
 * runs the test's builder. Tests add nodes to the canvas with Add, link them with Join, drive
 * frames and taps through Player, and read results with State and Shown.
 */
using System;
using System.Collections.Generic;
using IxriTix;
using NodeEditorFramework;
using TMPro;
using UnityEngine;
using Xunit;

// The stand-ins' world is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds a game scene as the scripts expect it: the Main Camera with its DalsadexManager and a
/// NodeCanvas, the prefabs the manager loads, and sprite objects.
/// </summary>
public class GameScene
{
	/// <summary>
	/// One canvas per GameScene; each manager Load creates gets this same instance, so nodes added
	/// with Add after Load still land on the manager's canvas.
	/// </summary>
	public readonly NodeCanvas canvas = ScriptableObject.CreateInstance<NodeCanvas>();
	public readonly List<string> log = new List<string>();
	public GameObject camera;
	public DalsadexManager manager;

	public GameScene()
	{
		// Reset runs first so static state left by an earlier test is gone before anything is
		// registered.
		Player.Reset();
		Token.tokenList.Clear();
		KGAlgorithm.scenesNames.Clear();
		DalsadexGOHelper.Instance.Clear();
		showinfo.active = false;
		// The language must be saved before Init so the texts load for English.
		PlayerPrefs.SetString("langname", "en");
		TextUtils.Instance.Init();
		Application.logMessageReceived += (message, stack, type) => log.Add(message);
		// Registered under the paths the scripts ask for, so those lookups return the panels built
		// below.
		Player.AddResource("prefabs/InfoAboutScene", InfoPanel("InfoAboutScene"));
		Player.AddResource("prefabs/InfoAboutSceneHi", InfoPanel("InfoAboutSceneHi"));
		Player.AddResource("finger", Finger());
	}

	/// <summary>
	/// A root named after the prefab with one child "SceneText" that carries the text components
	/// the panel fills in.
	/// </summary>
	static GameObject InfoPanel(string name)
	{
		GameObject root = new GameObject(name);
		GameObject text = new GameObject("SceneText");
		text.transform.SetParent(root.transform);
		text.AddComponent<TextMeshProUGUI>();
		text.AddComponent<TextLanguage>();
		return root;
	}

	static GameObject Finger()
	{
		GameObject root = new GameObject("finger");
		GameObject palec = new GameObject("palec");
		palec.transform.SetParent(root.transform);
		palec.AddComponent<MeshRenderer>();
		palec.AddComponent<Animator>();
		palec.AddComponent<ShowHint>();
		return root;
	}

	/// <summary>Registers the scene under that name, built by Camera plus build, and loads it.</summary>
	public void Load(string name, Action build)
	{
		// The lambda runs only when the scene loads, so camera and manager stay null until
		// LoadScene has built it.
		Player.AddScene(name, () =>
		{
			camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioSource>();
			manager = camera.AddComponent<DalsadexManager>();
			manager.mainNodeCanvas = canvas;
			// -1 sets every bit, so the mask takes touches on all layers.
			manager.touchInputMask = -1;
			build();
		});
		Player.LoadScene(name);
	}

	public static Texture2D Texture(string name)
	{
		// 72 by 72 pixels; Sprite pairs it with a 72-pixel rect at 72 pixels per unit, so each
		// sprite is one world unit across.
		return new Texture2D(72, 72) { name = name };
	}

	public static GameObject Sprite(string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		go.AddComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(Texture(name), new Rect(0, 0, 72, 72), new Vector2(0.5f, 0.5f), 72);
		return go;
	}

	public T Add<T>(Action<T> set = null) where T : Node
	{
		// Create returns a Node, hence the cast back to T; set runs before the node joins the
		// canvas.
		T node = (T)ScriptableObject.CreateInstance<T>().Create(Vector2.zero);
		if (set != null) set(node);
		canvas.nodes.Add(node);
		return node;
	}

	public static void Join(Node from, Node to, int output = 0, int input = 0)
	{
		// Both ends are set: the output lists the input and the input points back to the output.
		// The defaults link the first output to the first input.
		from.Outputs[output].connections.Add(to.Inputs[input]);
		to.Inputs[input].connection = from.Outputs[output];
	}

	public static ActionOnGO Act(ActionOnGOType type, GameObject go)
	{
		return new ActionOnGO { type = type, obj = go };
	}

	public static int State(GameObject go)
	{
		return DalsadexUtils.getState(go);
	}

	public static Sprite Shown(GameObject go)
	{
		return go.GetComponent<SpriteRenderer>().sprite;
	}
}

public class BuildAndRunTest
{
	[Fact]
	public void TapOnBoxShowsTheHiddenStar()
	{
		GameScene scene = new GameScene();
		GameObject star = null, box = null;
		scene.Load("scene_game_1", () =>
		{
			star = GameScene.Sprite("star", 2, 0);
			box = GameScene.Sprite("box", -2, 0);
		});
		StartNode start = scene.Add<StartNode>(n => { n.type = ActionOnGOType.HIDE; n.objects.Add(star); });
		EventNode click = scene.Add<EventNode>(n =>
		{
			n.SetActionType(DalsadexDragType.CLICK);
			n.srcGameObject.Add(box);
			n.endActionOnGO.Add(GameScene.Act(ActionOnGOType.SHOW, star));
		});
		GameScene.Join(start, click);
		// Captured before any frame, because hiding leaves the renderer without a sprite.
		Sprite starSprite = GameScene.Shown(star);

		// Two frames: after them the start node's HIDE has run, giving state 0 and no sprite.
		Player.Frame();
		Player.Frame();
		Assert.Equal(0, GameScene.State(star));
		Assert.Null(GameScene.Shown(star));

		Player.Tap(box);
		Player.Frame();
		Assert.Equal(1, GameScene.State(star));
		Assert.Same(starSprite, GameScene.Shown(star));
	}
}
