using System;
using UnityEngine;

namespace NodeEditorFramework
{
	// Struct to save info about a Connection Type
	public struct TypeData
	{
		public ITypeDeclaration declaration;

		public Type Type; // The Type of this Declaration
		public Color col; // Assigned Color
		public Texture2D InputKnob; // Texture used for Input Knobs
		public Texture2D OutputKnob; // Texture used for Output Knobs

		/// <summary>
		/// Knob textures are tinted with col at construction, so changing col later does not
		/// recolour them.
		/// </summary>
		public TypeData(ITypeDeclaration typeDecl)
		{
			declaration = typeDecl;
			Type = declaration.Type;
			col = declaration.col;
			InputKnob = NodeEditorFramework.Utilities.ResourceManager.GetTintedTexture(declaration.InputKnob_TexPath,
				col); // Look for the image in the resources and tint it to the assigned color
			OutputKnob = NodeEditorFramework.Utilities.ResourceManager.GetTintedTexture(declaration.OutputKnob_TexPath,
				col); // Look for the image in the resources and tint it to the assigned color
		}
	}
}
