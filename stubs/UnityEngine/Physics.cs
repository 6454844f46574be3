// Stand-in for the Unity engine's physics: 2D box, circle and polygon colliders and 3D box colliders,
// point and line hit tests, and the trigger/collision messages of overlapping colliders. Bounds-based,
// no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public abstract Bounds bounds { get; }

		internal virtual bool Contains(Vector2 p) { return bounds.Contains(p); }

		internal Vector3 Center
		{
			get { Vector3 s = transform.lossyScale; return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0); }
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		/// <summary>Added to an object with a sprite, it takes the sprite's size.</summary>
		internal override void Added()
		{
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null && sr.sprite != null) size = sr.sprite.bounds.size;
		}

		public override Bounds bounds
		{
			get { Vector3 s = transform.lossyScale; return new Bounds(Center, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0)); }
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

		public override Bounds bounds { get { return new Bounds(Center, new Vector3(2 * Radius, 2 * Radius, 0)); } }

		internal override bool Contains(Vector2 p) { return ((Vector2)Center - p).magnitude <= Radius; }
	}

	public class PolygonCollider2D : Collider2D
	{
		/// <summary>
		/// A new collider has no paths, so it contains nothing and its bounds shrink to its centre,
		/// whereas Unity gives a new polygon collider a default outline.
		/// </summary>
		readonly List<Vector2[]> paths = new List<Vector2[]>();

		public int pathCount
		{
			get { return paths.Count; }
			set
			{
				while (paths.Count > value) paths.RemoveAt(paths.Count - 1);
				while (paths.Count < value) paths.Add(new Vector2[0]);
			}
		}

		public void SetPath(int index, Vector2[] points) { paths[index] = (Vector2[])points.Clone(); }
		public Vector2[] GetPath(int index) { return (Vector2[])paths[index].Clone(); }

		Vector2 World(Vector2 p)
		{
			Vector3 s = transform.lossyScale;
			return (Vector2)Center + new Vector2(p.x * s.x, p.y * s.y);
		}

		public override Bounds bounds
		{
			get
			{
				float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
				foreach (Vector2[] path in paths)
					foreach (Vector2 q in path)
					{
						Vector2 w = World(q);
						x0 = Math.Min(x0, w.x); y0 = Math.Min(y0, w.y); x1 = Math.Max(x1, w.x); y1 = Math.Max(y1, w.y);
					}
				if (x0 > x1) return new Bounds(Center, Vector3.zero);
				return new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, Center.z), new Vector3(x1 - x0, y1 - y0, 0));
			}
		}

		/// <summary>Even-odd rule over every path.</summary>
		internal override bool Contains(Vector2 p)
		{
			bool inside = false;
			foreach (Vector2[] path in paths)
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
				{
					Vector2 a = World(path[i]), b = World(path[j]);
					if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
						inside = !inside;
				}
			return inside;
		}
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), Vector3.Scale(size, transform.lossyScale)); }
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics2D
	{
		static readonly HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

		static IEnumerable<Collider2D> Enabled()
		{
			foreach (Collider2D c in World.Active<Collider2D>())
				if (c.enabled) yield return c;
		}

		/// <summary>Nearest the camera (smallest z) wins, then the last created.</summary>
		static RaycastHit2D Best(IEnumerable<Collider2D> found, Vector2 point)
		{
			Collider2D best = null;
			foreach (Collider2D c in found)
				if (best == null || c.transform.position.z < best.transform.position.z
					|| (c.transform.position.z == best.transform.position.z && c.gameObject.order >= best.gameObject.order))
					best = c;
			return new RaycastHit2D { collider = best, point = point };
		}

		/// <summary>With a zero direction: the collider that contains the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			// The direction is ignored whatever it is: only colliders containing origin are hit,
			// where Unity casts along the direction and reports the first collider met.
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in Enabled())
				if (c.Contains(origin)) found.Add(c);
			return Best(found, origin);
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in Enabled())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && Crosses(c.bounds, start, end)) found.Add(c);
			// The hit point is the start and the winner is picked by z, not, as in Unity, the
			// collider first met along the line with its contact point.
			return Best(found, start);
		}

		/// <summary>Whether the segment a-b crosses the box (slab test in x and y).</summary>
		static bool Crosses(Bounds b, Vector2 a, Vector2 e)
		{
			float t0 = 0, t1 = 1;
			float[] p = { a.x, a.y }, d = { e.x - a.x, e.y - a.y }, lo = { b.min.x, b.min.y }, hi = { b.max.x, b.max.y };
			for (int i = 0; i < 2; i++)
			{
				if (d[i] == 0)
				{
					if (p[i] < lo[i] || p[i] > hi[i]) return false;
					continue;
				}
				float u = (lo[i] - p[i]) / d[i], v = (hi[i] - p[i]) / d[i];
				t0 = Math.Max(t0, Math.Min(u, v));
				t1 = Math.Min(t1, Math.Max(u, v));
			}
			return t0 <= t1;
		}

		static bool Overlap2D(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
		}

		internal static void Forget() { touching.Clear(); }

		/// <summary>Sends the enter messages of pairs that start to overlap, and the 3D exit messages.</summary>
		internal static void Step()
		{
			HashSet<(Component, Component)> now = new HashSet<(Component, Component)>();
			List<Collider2D> c2 = new List<Collider2D>(Enabled());
			for (int i = 0; i < c2.Count; i++)
				for (int j = i + 1; j < c2.Count; j++)
					if (c2[i].gameObject != c2[j].gameObject && Overlap2D(c2[i].bounds, c2[j].bounds)) now.Add((c2[i], c2[j]));
			List<BoxCollider> c3 = new List<BoxCollider>();
			foreach (BoxCollider b in World.Active<BoxCollider>())
				if (b.enabled) c3.Add(b);
			for (int i = 0; i < c3.Count; i++)
				for (int j = i + 1; j < c3.Count; j++)
					if (c3[i].gameObject != c3[j].gameObject && c3[i].bounds.Intersects(c3[j].bounds)) now.Add((c3[i], c3[j]));

			// Unity sends these only when one of the pair has a rigidbody, and also sends Stay
			// messages; here any overlapping pair gets enter messages.
			foreach ((Component a, Component b) in now)
			{
				if (touching.Contains((a, b))) continue;
				if (a is Collider2D a2 && b is Collider2D b2)
				{
					if (a2.isTrigger || b2.isTrigger)
					{
						World.Send(a.gameObject, "OnTriggerEnter2D", b2);
						World.Send(b.gameObject, "OnTriggerEnter2D", a2);
					}
					else
					{
						World.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b2 });
						World.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a2 });
					}
				}
				else
				{
					World.Send(a.gameObject, "OnTriggerEnter", b);
					World.Send(b.gameObject, "OnTriggerEnter", a);
				}
			}
			foreach ((Component a, Component b) in touching)
				if (!now.Contains((a, b)) && a is Collider && !a.destroyed && !b.destroyed)
				{
					World.Send(a.gameObject, "OnTriggerExit", b);
					World.Send(b.gameObject, "OnTriggerExit", a);
				}
			touching.Clear();
			touching.UnionWith(now);
		}
	}
}
