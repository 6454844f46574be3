// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, UnityEditor.EditorGUILayout) and
// the UI components (UnityEngine.UI.Text, Image). Nothing is drawn and nobody clicks: each field
// returns the value it was given and a button returns false.
using System;

namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// The other style's settings are not copied, unlike Unity, whose copy constructor takes
		/// them over.
		/// </summary>
		public GUIStyle(GUIStyle other) { }
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
	}

	public class GUILayoutOption { }

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
	}

	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
	}
}

namespace UnityEditor
{
	using UnityEngine;

	public static class EditorGUILayout
	{
		public static Object ObjectField(Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options) { return obj; }
		public static Enum EnumPopup(Enum selected, params GUILayoutOption[] options) { return selected; }
		public static int IntField(int value, params GUILayoutOption[] options) { return value; }
		public static bool Toggle(bool value, params GUILayoutOption[] options) { return value; }
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}
}
