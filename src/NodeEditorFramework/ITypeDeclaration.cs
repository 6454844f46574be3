using UnityEngine;

namespace NodeEditorFramework
{
	/// <summary>
	/// Declares a connection type: its name, knob colour and textures, and the type of its values.
	/// ConnectionTypes finds every implementation among the loaded types.
	/// </summary>
	public interface ITypeDeclaration
	{
		string name { get; }
		Color col { get; }
		string InputKnob_TexPath { get; }
		string OutputKnob_TexPath { get; }
		System.Type Type { get; }
	}
}
