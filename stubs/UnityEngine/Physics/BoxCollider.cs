// Part of the stand-in for the Unity engine: BoxCollider (a box placed, turned and scaled by its transform).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
		{
			// Works in the box's own space; a ray parameter is the same in both spaces because the
			// local direction is the image of the world unit direction.
			Matrix4x4 toLocal = transform.localToWorldMatrix.inverse;
			Vector3 o = toLocal.MultiplyPoint3x4(origin) - center, d = toLocal.MultiplyVector(dir);
			Vector3 h = size * 0.5f;
			float tMin = Mathf.NegativeInfinity, tMax = Mathf.Infinity;
			int axis = -1;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < -h[i] || o[i] > h[i]) return false;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tMin) { tMin = t1; axis = i; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (axis < 0 || tMin < 0f || tMin > maxDistance) return false;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			distance = tMin;
			normal = toLocal.transpose.MultiplyVector(n).normalized;
			return true;
		}
	}
}
