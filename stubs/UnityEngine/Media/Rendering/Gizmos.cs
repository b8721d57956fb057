// Part of the stand-in for the Unity engine: Gizmos, editor drawing (nothing is drawn).
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
