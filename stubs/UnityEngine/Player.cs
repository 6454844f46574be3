// The host side of the Unity player, for the tests and the example: it registers scenes and assets,
// loads a scene and runs frames with touches, as the player runs a game around its scripts.
using System;

namespace UnityEngine
{
	public static class Player
	{
		public const float FrameTime = 1f / 30f;

		static KeyCode pendingKey = KeyCode.None;
		static GameObject mouseTarget;

		/// <summary>Whether Application.Quit was called.</summary>
		public static bool Quit { get { return Application.quit; } }

		/// <summary>An empty scene at time 0, nothing registered, prefs cleared in memory.</summary>
		public static void Reset()
		{
			World.Clear();
			World.scenes.Clear();
			World.resources.Clear();
			World.sceneName = string.Empty;
			World.pendingScene = null;
			Time.time = 0;
			Time.deltaTime = 0;
			Input.current = new Touch[0];
			Input.keyUp = pendingKey = KeyCode.None;
			mouseTarget = null;
			PlayerPrefs.Forget();
			Application.quit = false;
			Crosstales.RTVoice.Speaker.Forget();
		}

		public static void AddScene(string name, Action build) { World.scenes[name] = build; }

		/// <summary>A GameObject given here leaves the scene and becomes a prefab.</summary>
		public static void AddResource(string path, Object asset)
		{
			World.resources[path] = asset;
			if (asset is GameObject go) World.MakePrefab(go);
		}

		/// <summary>Loads the scene now, as the game starting in it.</summary>
		public static void LoadScene(string name) { World.Load(name); }

		public static void KeyUp(KeyCode key) { pendingKey = key; }

		public static void Frame(params Touch[] touches) { Frame(FrameTime, touches); }

		public static void Frame(float deltaTime, params Touch[] touches)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.current = touches ?? new Touch[0];
			Input.keyUp = pendingKey;
			pendingKey = KeyCode.None;
			World.StartNew();
			MouseMessages();
			World.UpdateAll();
			Physics2D.Step();
			Crosstales.RTVoice.Speaker.Tick();
			World.EndFrame();
		}

		/// <summary>OnMouseDown on the object under touch 0 when it begins, OnMouseUp on that object when it ends.</summary>
		static void MouseMessages()
		{
			if (Input.touchCount == 0) return;
			Touch t = Input.GetTouch(0);
			if (t.phase == TouchPhase.Began && Camera.main != null)
			{
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(t.position), Vector2.zero);
				mouseTarget = hit ? hit.collider.gameObject : null;
				if (mouseTarget != null) World.Send(mouseTarget, "OnMouseDown");
			}
			else if ((t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) && mouseTarget != null)
			{
				World.Send(mouseTarget, "OnMouseUp");
				mouseTarget = null;
			}
		}

		/// <summary>Frames without input until that much game time has passed.</summary>
		public static void Wait(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - 1e-4f) Frame();
		}

		static Vector2 ScreenOf(GameObject go)
		{
			return Camera.main.WorldToScreenPoint(go.transform.position);
		}

		static Touch At(Vector2 position, TouchPhase phase, Vector2 delta = default(Vector2))
		{
			return new Touch { fingerId = 0, position = position, phase = phase, deltaPosition = delta, deltaTime = FrameTime };
		}

		/// <summary>A touch that begins and ends on the object's position.</summary>
		public static void Tap(GameObject go)
		{
			Vector2 p = ScreenOf(go);
			Frame(At(p, TouchPhase.Began));
			Frame(At(p, TouchPhase.Ended));
		}

		/// <summary>Begins on from, moves towards to over several frames, ends on to.</summary>
		public static void Drag(GameObject from, GameObject to)
		{
			Vector2 start = ScreenOf(from), end = ScreenOf(to), last = start;
			Frame(At(start, TouchPhase.Began));
			const int steps = 8;
			for (int i = 1; i <= steps; i++)
			{
				Vector2 p = start + (end - start) * ((float)i / steps);
				Frame(At(p, TouchPhase.Moved, p - last));
				last = p;
			}
			Frame(At(end, TouchPhase.Ended));
		}
	}
}
