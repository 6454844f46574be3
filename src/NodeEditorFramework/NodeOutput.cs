using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeEditorFramework
{
	/// <summary>
	/// The twin of NodeInput: holds the value its node calculated for the inputs connected to it.
	/// </summary>
	public class NodeOutput : NodeKnob
	{
		public List<NodeInput> connections = new List<NodeInput>(); // Inputs this output leads to

		[NonSerialized]
		public object value; // null until SetValue

		public override NodeSide defaultSide
		{
			get { return NodeSide.Right; }
		}

		public static NodeOutput Create(Node NodeBody, string OutputName, string OutputType)
		{
			NodeOutput newOutput = ScriptableObject.CreateInstance<NodeOutput>();
			newOutput.body = NodeBody;

			newOutput.name = OutputName;
			newOutput.SetType(OutputType);

			NodeBody.Outputs.Add(newOutput);
			return newOutput;
		}

		// Changes the type and updates output knob
		public override void SetType(string Type)
		{
			type = Type;
			TypeData typeData = ConnectionTypes.GetTypeData(type);
			texturePath = typeData.declaration.OutputKnob_TexPath;
			knobTexture = typeData.OutputKnob;
		}

		/// <summary>
		/// The value set last, or the default for T when none of that type is set.
		/// </summary>
		public T GetValue<T>()
		{
			return value is T ? (T)value : getDefault<T>();
		}

		public void SetValue<T>(T Value)
		{
			value = Value;
		}

		public static T getDefault<T>()
		{
			return default(T);
		}
	}
}
