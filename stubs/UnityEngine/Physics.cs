// Stand-in for the Unity engine: plain 2D physics. Colliders are shapes in the scene that the queries test
// (boxes as axis-aligned rectangles, position + offset, scaled); there is no simulation and no contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Bounds bounds { get { return new Bounds(worldCenter, Extents() * 2f); } }

		internal Vector2 worldCenter { get { return transform.TransformPoint(offset); } }
		internal virtual Vector2 Extents() { return Vector2.zero; }

		/// <summary>The point of this shape nearest to p.</summary>
		internal virtual Vector2 Closest(Vector2 p)
		{
			var c = worldCenter;
			var e = Extents();
			return new Vector2(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y));
		}

		/// <summary>The distance along a unit direction where the ray enters this shape, or null.</summary>
		internal virtual float? Enter(Vector2 origin, Vector2 dir)
		{
			var c = worldCenter;
			var e = Extents();
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 2; i++)
			{
				float o = i == 0 ? origin.x : origin.y, d = i == 0 ? dir.x : dir.y;
				float lo = (i == 0 ? c.x - e.x : c.y - e.y), hi = (i == 0 ? c.x + e.x : c.y + e.y);
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi) return null;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < Math.Max(tmin, 0f)) return null;
			return Math.Max(tmin, 0f);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Vector2 Extents()
		{
			// Rotation is ignored here, so a turned box stays axis-aligned, unlike Unity, where
			// the box turns with its transform.
			var s = transform.lossyScale;
			return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) * 0.5f;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		float worldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

		internal override Vector2 Extents() { return Vector2.one * worldRadius; }

		internal override Vector2 Closest(Vector2 p)
		{
			var c = worldCenter;
			var d = p - c;
			return d.magnitude <= worldRadius ? p : c + d.normalized * worldRadius;
		}

		internal override float? Enter(Vector2 origin, Vector2 dir)
		{
			var m = origin - worldCenter;
			float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - worldRadius * worldRadius;
			if (c <= 0f) return 0f;
			float disc = b * b - c;
			if (b > 0f || disc < 0f) return null;
			return -b - (float)Math.Sqrt(disc);
		}
	}

	public class Rigidbody2D : Component
	{
		/// <summary>
		/// Setting velocity never moves anything in this stub; Unity's simulation moves the body by
		/// it.
		/// </summary>
		public Vector2 velocity;
		public float angularVelocity;

		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		float angle;

		/// <summary>The body's angle in degrees, not wrapped: the transform's angle nearest to the one last set.</summary>
		public float rotation { get { return angle + Mathf.Repeat(transform.rotation.eulerAngles.z - angle + 180f, 360f) - 180f; } set { angle = value; transform.rotation = Quaternion.Euler(0, 0, value); } }

		/// <summary>
		/// Empty in this stub; in Unity it wakes a sleeping body.
		/// </summary>
		public void WakeUp() { }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public const int AllLayers = ~0;

		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = AllLayers) { return OverlapCircleAll(point, radius, layerMask).FirstOrDefault(); }
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers)
		{
			return Colliders(layerMask).Where(c => (c.Closest(point) - point).magnitude <= radius).ToArray();
		}

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = AllLayers) { return OverlapAreaAll(pointA, pointB, layerMask).FirstOrDefault(); }
		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = AllLayers)
		{
			var min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
			var max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
			return Colliders(layerMask).Where(c =>
			{
				var p = c.Closest((min + max) * 0.5f);
				var inArea = new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
				return (c.Closest(inArea) - inArea).magnitude < 1e-5f;
			}).ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = AllLayers)
		{
			return Cast(origin, direction, distance, layerMask).FirstOrDefault();
		}

		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity, int layerMask = AllLayers)
		{
			int n = 0;
			foreach (var hit in Cast(origin, direction, distance, layerMask))
			{
				if (n >= results.Length) break;
				results[n++] = hit;
			}
			return n;
		}

		static IEnumerable<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Colliders(layerMask))
			{
				var t = c.Enter(origin, dir);
				if (t != null && t.Value <= distance) hits.Add(new RaycastHit2D { collider = c, distance = t.Value, point = origin + dir * t.Value });
			}
			return hits.OrderBy(h => h.distance);
		}
	}

	public class BoxCollider : Component
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collision2D
	{
		public GameObject gameObject { get; set; }
	}
}
