// Part of the stand-in for the Unity engine: BoxCollider2D (a box turned and scaled by its transform).
namespace UnityEngine
{
	/// <summary>
	/// Casts and point tests use the transformed four-corner outline; Unity's edgeRadius has no
	/// counterpart here.
	/// </summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Vector2[] WorldOutline()
		{
			Vector2 h = size * 0.5f;
			return new Vector2[]
			{
				ToWorld(offset + new Vector2(-h.x, -h.y)), ToWorld(offset + new Vector2(h.x, -h.y)),
				ToWorld(offset + new Vector2(h.x, h.y)), ToWorld(offset + new Vector2(-h.x, h.y))
			};
		}

		internal override bool ContainsPoint(Vector2 p) { return Physics2D.PolygonContains(WorldOutline(), p); }

		internal override float DistanceTo(Vector2 p) { return Physics2D.PolygonDistance(WorldOutline(), p); }

		internal override bool Cast(Vector2 origin, Vector2 dir, float radius, float maxDistance, out float distance, out Vector2 normal)
		{
			return Physics2D.CastPolygon(WorldOutline(), origin, dir, radius, maxDistance, out distance, out normal);
		}
	}
}
