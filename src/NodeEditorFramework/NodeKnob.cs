using UnityEngine;

namespace NodeEditorFramework
{
	/// <summary>
	/// A connection point on a node: its body, its connection type and that type's knob texture.
	/// </summary>
	public abstract class NodeKnob : ScriptableObject
	{
		public Node body; // The Node this knob belongs to
		public string type; // Name of the connection type, see ConnectionTypes
		public string texturePath;
		public Texture2D knobTexture;

		public abstract NodeSide defaultSide { get; }

		public virtual GUIStyle defaultStyle
		{
			get { return GUI.skin.label; }
		}

		public virtual void SetType(string Type)
		{
			type = Type;
		}

		// Draws the knob's name in the node's layout
		public void DisplayLayout()
		{
			GUILayout.Label(name, defaultStyle);
		}
	}
}
