// Part of the stand-in for the Unity engine: Physics (3D), rays against the live 3D colliders.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		internal static readonly List<Collider> colliders = new List<Collider>();

		// Nearest hit of an enabled collider in an active scene object on a layer of the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			colliders.RemoveAll(c => c.destroyed);
			hitInfo = new RaycastHit();
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in colliders)
			{
				if (!c.enabled || c.gameObject.asset || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				Vector3 n;
				if (c.Raycast(ray.origin, ray.direction, best, out d, out n))
				{
					best = d;
					found = true;
					hitInfo.m_Collider = c;
					hitInfo.m_Distance = d;
					hitInfo.m_Point = ray.GetPoint(d);
					hitInfo.m_Normal = n;
				}
			}
			return found;
		}
	}
}
