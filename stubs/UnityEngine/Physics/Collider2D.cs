// Part of the stand-in for the Unity engine: Collider2D, a 2D shape placed by its transform at query time.
namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;

		protected Collider2D() { Physics2D.colliders.Add(this); }

		// Axis-aligned world box around the shape.
		public Bounds bounds
		{
			get
			{
				Vector2[] pts = WorldOutline();
				Bounds b = new Bounds(pts[0], Vector3.zero);
				for (int i = 1; i < pts.Length; i++) b.Encapsulate(pts[i]);
				Vector3 c = b.center;
				c.z = transform.position.z;
				b.center = c;
				return b;
			}
		}

		// Points (world, z dropped) that bound the shape: the corners of a box, the extremes of a circle.
		internal abstract Vector2[] WorldOutline();

		internal abstract bool ContainsPoint(Vector2 p);

		// Distance from p to the shape (0 inside).
		internal abstract float DistanceTo(Vector2 p);

		// First contact of a circle of the given radius (0: a ray) moving from origin along the unit
		// direction dir, within maxDistance. A circle that starts touching the shape hits at 0.
		internal abstract bool Cast(Vector2 origin, Vector2 dir, float radius, float maxDistance, out float distance, out Vector2 normal);

		// World point of the local collider-space point (offset space).
		internal Vector2 ToWorld(Vector2 local)
		{
			return transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(local.x, local.y, 0f));
		}
	}
}
