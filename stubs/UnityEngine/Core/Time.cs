// Part of the stand-in for the Unity engine: Time, advanced by a fixed 1/60 s per frame so that runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameStep = 1f / 60f;
		internal static double timeD, unscaledD, fixedD;
		internal static bool inFixedStep;
		static float scale = 1f;

		public static float timeScale { get { return scale; } set { scale = value; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : FrameStep * scale; } }
		public static float unscaledDeltaTime { get { return FrameStep; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return (float)(inFixedStep ? fixedD : timeD); } }
		public static float unscaledTime { get { return (float)unscaledD; } }
		public static float realtimeSinceStartup { get { return (float)unscaledD; } }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			timeD = unscaledD = fixedD = 0;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			inFixedStep = false;
		}
	}
}
