using System.IO;
using UnityEngine;

namespace NodeEditorFramework.Utilities
{
	/// <summary>
	/// Loads the node editor's textures through Resources.
	/// </summary>
	public static class ResourceManager
	{
		/// <summary>
		/// A copy of the texture at texPath (under a Resources folder) with every pixel multiplied by col.
		/// </summary>
		public static Texture2D GetTintedTexture(string texPath, Color col)
		{
			// Resources.Load takes the path without its extension
			Texture2D texture = Resources.Load<Texture2D>(Path.ChangeExtension(texPath, null));
			Color[] pixels = texture.GetPixels();
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = pixels[i] * col;
			Texture2D tinted = new Texture2D(texture.width, texture.height);
			tinted.SetPixels(pixels);
			tinted.Apply();
			return tinted;
		}
	}
}
