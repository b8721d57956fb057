// Part of the stand-in for the Unity engine: the scene's render settings (fog) and the sorting mode enum cameras hold.
namespace UnityEngine
{
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }

	public sealed class RenderSettings : Object
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
	}
}
