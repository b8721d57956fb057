// Part of the stand-in for the Unity engine: Collider, a 3D shape that Physics.Raycast can hit.
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;

		protected Collider() { Physics.colliders.Add(this); }

		// Distance along the unit direction to the first surface point within maxDistance, with the
		// world normal there. A ray starting inside the shape does not hit it, as in the engine.
		internal abstract bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal);
	}
}
