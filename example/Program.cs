// The example: does the Unity player's part for one short run. It registers the prefabs and scenes the
// game loads, starts in a menu, taps the icon of a game scene, taps the box there, waits for the end node
// and prints what happened. Exits 0 when the game went back to the menu.
using System;
using System.Collections.Generic;
using NodeEditorFramework;
using TMPro;
using UnityEngine;

/// <summary>
/// Main registers the resources and scene builders, then drives the run with frames, taps and
/// waits, printing the box and star states between steps. The scene lambdas fill the captured icon,
/// box and star locals, which stay null until those lambdas run. In the game scene, the start node
/// hides the star, the click event on the box shows it again with the tick, and the end node plays
/// bravo. The remaining helpers build the camera, the sprites, the nodes and their links.
/// </summary>
static class Program
{
	/// <summary>
	/// Log messages that begin with "AudioSource ", gathered by the handler in Main and printed
	/// after the run.
	/// </summary>
	static readonly List<string> played = new List<string>();

	static int Main()
	{
		Player.Reset();
		PlayerPrefs.SetString("langname", "en");
		Application.logMessageReceived += (message, stack, type) =>
		{
			if (message.StartsWith("AudioSource ")) played.Add(message);
		};
		Player.AddResource("prefabs/InfoAboutScene", InfoPanel("InfoAboutScene"));
		Player.AddResource("prefabs/InfoAboutSceneHi", InfoPanel("InfoAboutSceneHi"));
		Player.AddResource("finger", Finger());

		// Assigned only inside the scene lambdas below, so each is null until its scene has been
		// built.
		GameObject icon = null, box = null, star = null;
		// 4410 samples at 44100 Hz make a 0.1 s clip; bravo's 22050 samples make 0.5 s.
		AudioClip tick = AudioClip.Create("tick", 4410, 1, 44100, false);
		AudioClip bravo = AudioClip.Create("bravo", 22050, 1, 44100, false);
		// One canvas serves every load of the game scene, so its builder clears the nodes first,
		// or a second load would add a second graph.
		NodeCanvas canvas = ScriptableObject.CreateInstance<NodeCanvas>();

		Player.AddScene("scene_menu", () =>
		{
			Camera();
			icon = Sprite("icon_star", 0, 0);
			DalsadexIconScene icons = new GameObject("Icons").AddComponent<DalsadexIconScene>();
			icons.sound = tick;
			icons.icons.Add(new IconPair(icon) { goToScene = "scene_game_stars" });
		});
		Player.AddScene("scene_game_stars", () =>
		{
			DalsadexManager manager = Camera().AddComponent<DalsadexManager>();
			manager.mainNodeCanvas = canvas;
			// -1 has every bit set.
			manager.touchInputMask = -1;
			star = Sprite("star", 2, 0);
			box = Sprite("box", -2, 0);
			canvas.nodes.Clear();
			StartNode start = Node<StartNode>(canvas);
			start.type = ActionOnGOType.HIDE;
			start.objects.Add(star);
			EventNode click = Node<EventNode>(canvas);
			click.SetActionType(DalsadexDragType.CLICK);
			click.srcGameObject.Add(box);
			click.endActionOnGO.Add(new ActionOnGO { type = ActionOnGOType.SHOW, obj = star });
			click.endSound.audioClip = tick;
			EndNode end = Node<EndNode>(canvas);
			// changeSceneTo stays null, so the end node goes back to the previous scene,
			// scene_menu, the scene the exit code checks for.
			end.secondsBeforeExit = 1;
			end.audioClip = bravo;
			Join(start, click);
			Join(click, end);
		});

		Player.LoadScene("scene_menu");
		Player.Frame();
		Player.Tap(icon);
		Player.Wait(1.2f);
		Console.WriteLine("scene loaded: " + Application.loadedLevelName);
		Player.Frame();
		Player.Frame();
		Console.WriteLine("before the tap: box " + DalsadexUtils.getState(box) + ", star " + DalsadexUtils.getState(star));
		Player.Tap(box);
		Player.Frame();
		Console.WriteLine("after the tap: box " + DalsadexUtils.getState(box) + ", star " + DalsadexUtils.getState(star));
		// Three seconds cover the one-second exit delay plus bravo's half second.
		Player.Wait(3);
		foreach (string line in played)
			Console.WriteLine("audio: " + line);
		Console.WriteLine("scene at the end: " + Application.loadedLevelName);
		return Application.loadedLevelName == "scene_menu" ? 0 : 1;
	}

	static GameObject Camera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		return camera;
	}

	static GameObject Sprite(string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		Texture2D texture = new Texture2D(72, 72) { name = name };
		go.AddComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(texture, new Rect(0, 0, 72, 72), new Vector2(0.5f, 0.5f), 72);
		return go;
	}

	static T Node<T>(NodeCanvas canvas) where T : Node
	{
		// Create on the throwaway instance builds and returns the node that is kept.
		T node = (T)ScriptableObject.CreateInstance<T>().Create(Vector2.zero);
		canvas.nodes.Add(node);
		return node;
	}

	/// <summary>
	/// Both sides are set: allInputsReady reads the input's connection, and the output's list holds
	/// the inputs it leads to.
	/// </summary>
	static void Join(Node from, Node to)
	{
		from.Outputs[0].connections.Add(to.Inputs[0]);
		to.Inputs[0].connection = from.Outputs[0];
	}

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
}
