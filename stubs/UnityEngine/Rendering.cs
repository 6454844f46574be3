// Stand-in for the Unity engine's renderers and assets: sprite, mesh, skinned mesh and line renderers,
// materials, meshes, sprites, textures and text assets. Nothing is drawn; what would be drawn is kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string property, Color value) { colors[property] = value; }

		public Color GetColor(string property)
		{
			Color c;
			return colors.TryGetValue(property, out c) ? c : Color.white;
		}
	}

	public class Renderer : Component
	{
		Material own;

		public bool enabled = true;
		public int sortingOrder;

		/// <summary>This renderer's own material.</summary>
		public Material material
		{
			get { if (own == null) own = new Material { name = name }; return own; }
			set { own = value; }
		}

		/// <summary>
		/// A zero-size box at the transform's position; Unity's Renderer.bounds encloses what the
		/// renderer draws in world space.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return new Bounds(transform.position, Vector3.zero);
				return new Bounds(transform.position, Vector3.Scale(sprite.bounds.size, transform.lossyScale));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;

		/// <summary>Copies the current pose (here the shared mesh) into the given mesh.</summary>
		public void BakeMesh(Mesh mesh)
		{
			// Copies the shared mesh as it is, without skinning; Unity's BakeMesh writes the mesh
			// in its current skinned pose.
			mesh.vertices = sharedMesh != null ? (Vector3[])sharedMesh.vertices.Clone() : new Vector3[0];
			mesh.triangles = sharedMesh != null ? (int[])sharedMesh.triangles.Clone() : new int[0];
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];

		public int positionCount
		{
			get { return points.Length; }
			set { System.Array.Resize(ref points, value); }
		}

		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); }
		}

		/// <summary>
		/// The pivot argument is ignored, so bounds stay centred on the position; Unity places the
		/// sprite's geometry around the pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}
}
