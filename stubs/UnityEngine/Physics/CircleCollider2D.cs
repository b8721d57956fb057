// Part of the stand-in for the Unity engine: CircleCollider2D (radius scaled by the larger of the x/y world scales).
namespace UnityEngine
{
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal Vector2 WorldCenter { get { return ToWorld(offset); } }

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			}
		}

		internal override Vector2[] WorldOutline()
		{
			Vector2 c = WorldCenter;
			float r = WorldRadius;
			return new Vector2[] { c - new Vector2(r, r), c + new Vector2(r, r) };
		}

		internal override bool ContainsPoint(Vector2 p) { return (p - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius; }

		internal override float DistanceTo(Vector2 p) { return Mathf.Max(0f, (p - WorldCenter).magnitude - WorldRadius); }

		internal override bool Cast(Vector2 origin, Vector2 dir, float radius, float maxDistance, out float distance, out Vector2 normal)
		{
			Vector2 c = WorldCenter;
			float r = WorldRadius + radius;
			if (Physics2D.RayCircle(origin, dir, c, r, out distance) && distance <= maxDistance)
			{
				normal = distance > 0f ? (origin + dir * distance - c) / r : -dir;
				return true;
			}
			normal = Vector2.zero;
			return false;
		}
	}
}
