// Stand-in for DigitalRuby.FastLineRenderer, a line renderer: nothing is drawn; it keeps the lines
// appended since the last Reset, so a run can read what would be drawn.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.FastLineRenderer
{
	public class FastLineRendererProperties
	{
		public Vector3 Start;
		public float Radius;
		public Color32 Color;
		public Vector3 Velocity;
		public float AngularVelocity;
	}

	public class FastLineRenderer : MonoBehaviour
	{
		public Color TintColor = UnityEngine.Color.white;
		public float Turbulence;

		/// <summary>The start points of the lines appended since the last Reset.</summary>
		public readonly List<Vector3> Points = new List<Vector3>();

		public void Reset() { Points.Clear(); }
		public bool AppendLine(FastLineRendererProperties props) { Points.Add(props.Start); return true; }
		public void Apply() { }
	}
}
