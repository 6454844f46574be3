/*
 * Declares the "Float" connection type: cyan knobs tinted from the shared in and out knob
 * textures, carrying float values.
 */
using UnityEngine;

namespace NodeEditorFramework
{
	public class FloatType : ITypeDeclaration
	{
		public string name
		{
			get { return "Float"; }
		}

		public Color col
		{
			get { return Color.cyan; }
		}

		public string InputKnob_TexPath
		{
			get { return "Textures/In_Knob.png"; }
		}

		public string OutputKnob_TexPath
		{
			get { return "Textures/Out_Knob.png"; }
		}

		public System.Type Type
		{
			get { return typeof(float); }
		}
	}
}
