// Part of the stand-in for the Unity engine: Mesh, a holder of its vertex data.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
	}
}
