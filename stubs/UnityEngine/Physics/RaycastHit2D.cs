// Part of the stand-in for the Unity engine: RaycastHit2D, what a 2D cast found.
using System;

namespace UnityEngine
{
	public struct RaycastHit2D : IEquatable<RaycastHit2D>
	{
		Vector2 m_Centroid;
		Vector2 m_Point;
		Vector2 m_Normal;
		float m_Distance;
		Collider2D m_Collider;

		internal RaycastHit2D(Collider2D collider, Vector2 centroid, Vector2 point, Vector2 normal, float distance)
		{
			m_Collider = collider; m_Centroid = centroid; m_Point = point; m_Normal = normal; m_Distance = distance;
		}

		public Vector2 centroid { get { return m_Centroid; } set { m_Centroid = value; } }
		public Vector2 point { get { return m_Point; } set { m_Point = value; } }
		public Vector2 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider2D collider { get { return m_Collider; } }
		/// <summary>
		/// Always the collider's own transform; the engine returns the attached Rigidbody2D's
		/// transform when the collider has one.
		/// </summary>
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }

		public bool Equals(RaycastHit2D o)
		{
			return (object)m_Collider == o.m_Collider && m_Centroid.Equals(o.m_Centroid) && m_Point.Equals(o.m_Point)
				&& m_Normal.Equals(o.m_Normal) && m_Distance.Equals(o.m_Distance);
		}

		public override bool Equals(object other) { return other is RaycastHit2D h && Equals(h); }
		public override int GetHashCode() { return m_Centroid.GetHashCode() ^ m_Distance.GetHashCode(); }
	}
}
