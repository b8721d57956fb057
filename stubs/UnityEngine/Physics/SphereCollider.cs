// Part of the stand-in for the Unity engine: SphereCollider (radius scaled by the largest world scale).
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 c = transform.localToWorldMatrix.MultiplyPoint3x4(center);
			Vector3 m = origin - c;
			float b = Vector3.Dot(m, dir), cc = m.sqrMagnitude - r * r;
			distance = 0f;
			normal = Vector3.zero;
			float disc = b * b - cc;
			if (cc <= 0f || b > 0f || disc < 0f) return false;
			distance = -b - Mathf.Sqrt(disc);
			if (distance > maxDistance) return false;
			normal = (origin + dir * distance - c) / r;
			return true;
		}
	}
}
