// Part of the stand-in for the Unity engine: Screen, whose size the host fixes (Engine.SetScreen; 720 x 1280 by default).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 720;
		public static int height { get; internal set; } = 1280;
	}
}
