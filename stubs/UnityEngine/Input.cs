// Stand-in for the Unity engine's input, time, screen and orthographic camera. The host (Player) sets
// the touches and advances time; the screen is 1280x720 and 72 pixels are one world unit.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None, Escape, Space, Return, Backspace }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] current = new Touch[0];
		internal static KeyCode keyUp = KeyCode.None;

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }

		/// <summary>Touch 0 is also the mouse.</summary>
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began;
		}

		public static Vector3 mousePosition
		{
			get { return current.Length > 0 ? (Vector3)current[0].position : Vector3.zero; }
		}

		public static bool GetKeyUp(KeyCode key) { return keyUp == key && key != KeyCode.None; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in World.Active<Camera>())
					if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>
		/// Used even when orthographic is false, so every camera maps points as an orthographic
		/// one; in Unity a perspective camera maps them through its field of view.
		/// </summary>
		float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
			// The ray always points along +z, where Unity casts along the camera's view direction.
			return new Ray(o, new Vector3(0, 0, 1));
		}
	}
}
