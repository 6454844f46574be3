using UnityEngine;

namespace NodeEditorFramework
{
	public class NodeInput : NodeKnob
	{
		public NodeOutput connection; // Connection to the output

		public override NodeSide defaultSide
		{
			get { return NodeSide.Left; }
		}

		public override GUIStyle defaultStyle
		{
			// Returns a fresh copy of the current skin's label on each call, and GUI.skin is only
			// usable inside OnGUI.
			get { return new GUIStyle(GUI.skin.label); }
		}

		public static NodeInput Create(Node NodeBody, string InputName, string InputType)
		{
			// The name and type are set before the input joins the node's Inputs list.
			NodeInput newInput = ScriptableObject.CreateInstance<NodeInput>(); // Create a new Instance of the NodeInput
			newInput.body = NodeBody; // Set the NodeBody as the parent of the Input

			newInput.name = InputName; // Set the name for the Input
			newInput.SetType(InputType); // Set the Type for the Input

			NodeBody.Inputs.Add(newInput); // Add the Input to the Node
			return newInput;
		}

		// Changes the type and updates input knob
		public override void SetType(string Type)
		{
			// The type name must be registered in ConnectionTypes, because the texture path and
			// knob both come from its declaration.
			type = Type;
			TypeData typeData = ConnectionTypes.GetTypeData(type);
			texturePath = typeData.declaration.InputKnob_TexPath;
			knobTexture = typeData.InputKnob;
		}


		/// <summary>
		/// With nothing connected, this returns the default for T instead of failing.
		/// </summary>
		public T GetValue<T>()
		{
			// Return connected Output's value. If none is connected, use default
			return connection != null ? connection.GetValue<T>() : NodeOutput.getDefault<T>();
		}

		public void SetValue<T>(T value)
		{
			connection.SetValue<T>(value);
		}
	}
}
