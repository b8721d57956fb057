// Part of the stand-in for the Unity engine: Physics2D queries against the live 2D colliders, and the body step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector2 gravity = new Vector2(0f, -9.81f);

		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

		// The engine's fixed step: run after the scripts' FixedUpdate.
		internal static void Simulate(float dt)
		{
			colliders.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(b => b.destroyed);
			// Each body only takes its MovePosition target or integrates gravity and velocity in
			// Rigidbody2D.Step; unlike the engine, no contacts are resolved, so bodies pass
			// through colliders.
			foreach (Rigidbody2D b in bodies.ToArray())
				if (Object.Alive(b) && !b.gameObject.asset && b.gameObject.activeInHierarchy) b.Step(dt);
		}

		// Colliders a query may see: alive, enabled, in an active scene object (not a prefab), on a layer of the mask,
		// with z inside the depth range. Triggers are included, as the engine does by default.
		static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
		{
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider2D c = colliders[i];
				if (c.destroyed || !c.enabled || c.gameObject.asset || !c.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float z = c.transform.position.z;
				if (z < minDepth || z > maxDepth) continue;
				yield return c;
			}
		}

		static List<RaycastHit2D> CastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 dir = direction.normalized;
			foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
			{
				float d;
				Vector2 n;
				if (!c.Cast(origin, dir, radius, distance, out d, out n)) continue;
				Vector2 centroid = origin + dir * d;
				Vector2 point = d > 0f ? centroid - n * radius : centroid;
				hits.Add(new RaycastHit2D(c, centroid, point, n, d));
			}
			// Nearest first; OrderBy is stable, so equal distances keep collider order.
			return hits.OrderBy(h => h.distance).ToList();
		}

		static int Fill<T>(List<T> found, T[] results)
		{
			int n = Mathf.Min(found.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = found[i];
			return n;
		}

		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			List<RaycastHit2D> hits = CastAll(origin, radius, direction, distance, layerMask, minDepth, maxDepth);
			return hits.Count > 0 ? hits[0] : new RaycastHit2D();
		}

		public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			return Fill(CastAll(origin, radius, direction, distance, layerMask, minDepth, maxDepth), results);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			return CircleCast(origin, 0f, direction, distance, layerMask, minDepth, maxDepth);
		}

		static List<Collider2D> PointAll(Vector2 point, int layerMask, float minDepth, float maxDepth)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
				if (c.ContainsPoint(point)) found.Add(c);
			return found;
		}

		static List<Collider2D> CircleAll(Vector2 point, float radius, int layerMask, float minDepth, float maxDepth)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
				if (c.DistanceTo(point) <= radius) found.Add(c);
			return found;
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers,
			float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			List<Collider2D> found = PointAll(point, layerMask, minDepth, maxDepth);
			return found.Count > 0 ? found[0] : null;
		}

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers,
			float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			return PointAll(point, layerMask, minDepth, maxDepth).ToArray();
		}

		public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask = DefaultRaycastLayers,
			float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			return Fill(PointAll(point, layerMask, minDepth, maxDepth), results);
		}

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers,
			float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			return Fill(CircleAll(point, radius, layerMask, minDepth, maxDepth), results);
		}

		// Geometry shared by the collider shapes.

		// First t >= 0 where origin + dir * t is on the circle; 0 when origin starts inside.
		internal static bool RayCircle(Vector2 origin, Vector2 dir, Vector2 center, float r, out float t)
		{
			Vector2 m = origin - center;
			float c = m.sqrMagnitude - r * r;
			t = 0f;
			if (c <= 0f) return true;
			float b = Vector2.Dot(m, dir);
			if (b > 0f) return false;
			float disc = b * b - c;
			if (disc < 0f) return false;
			t = -b - Mathf.Sqrt(disc);
			return true;
		}

		internal static bool PolygonContains(Vector2[] poly, Vector2 p)
		{
			bool pos = false, neg = false;
			for (int i = 0; i < poly.Length; i++)
			{
				Vector2 a = poly[i], b = poly[(i + 1) % poly.Length];
				float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
				if (cross > 0f) pos = true;
				else if (cross < 0f) neg = true;
			}
			return !(pos && neg);
		}

		internal static float SegmentDistance(Vector2 a, Vector2 b, Vector2 p)
		{
			Vector2 ab = b - a;
			float len2 = ab.sqrMagnitude;
			float t = len2 > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len2) : 0f;
			return (p - (a + ab * t)).magnitude;
		}

		internal static float PolygonDistance(Vector2[] poly, Vector2 p)
		{
			if (PolygonContains(poly, p)) return 0f;
			float best = Mathf.Infinity;
			for (int i = 0; i < poly.Length; i++) best = Mathf.Min(best, SegmentDistance(poly[i], poly[(i + 1) % poly.Length], p));
			return best;
		}

		// Sweeps a circle against a convex polygon: the polygon grown by the radius is its edges
		// pushed out along their normals plus a circle at each corner.
		internal static bool CastPolygon(Vector2[] poly, Vector2 origin, Vector2 dir, float radius, float maxDistance, out float distance, out Vector2 normal)
		{
			distance = 0f;
			normal = -dir;
			if (PolygonDistance(poly, origin) <= radius) return true;
			Vector2 centre = Vector2.zero;
			foreach (Vector2 v in poly) centre += v;
			centre /= poly.Length;
			bool found = false;
			float best = maxDistance;
			for (int i = 0; i < poly.Length; i++)
			{
				Vector2 a = poly[i], b = poly[(i + 1) % poly.Length];
				Vector2 edge = b - a;
				if (edge.sqrMagnitude <= 0f) continue;
				Vector2 n = new Vector2(edge.y, -edge.x).normalized;
				if (Vector2.Dot(n, a - centre) < 0f) n = -n;
				float dn = Vector2.Dot(dir, n);
				if (dn < 0f)
				{
					float t = Vector2.Dot(a + n * radius - origin, n) / dn;
					Vector2 q = origin + dir * t - n * radius;
					float along = Vector2.Dot(q - a, edge) / edge.sqrMagnitude;
					if (t >= 0f && t <= best && along >= 0f && along <= 1f) { best = t; normal = n; found = true; }
				}
				float tc;
				if (radius > 0f && RayCircle(origin, dir, a, radius, out tc) && tc <= best)
				{
					best = tc; normal = (origin + dir * tc - a) / radius; found = true;
				}
			}
			distance = best;
			return found;
		}
	}
}
