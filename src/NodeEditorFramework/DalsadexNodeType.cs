using UnityEngine;

namespace NodeEditorFramework
{
	/// <summary>
	/// Connection type "DalsadexNode" with yellow knobs, which declares float as its value type.
	/// </summary>
	public class DalsadexNodeType : ITypeDeclaration
	{
		public string name
		{
			get { return "DalsadexNode"; }
		}

		public Color col
		{
			get { return Color.yellow; }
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
