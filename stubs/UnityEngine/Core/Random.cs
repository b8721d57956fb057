// Part of the stand-in for the Unity engine: Random, seedable (the host passes a seed) so that runs repeat.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// In [0, 1], both ends included.
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

		// The int form leaves out max; the float form includes both ends.
		public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		[Obsolete("Use Random.Range")]
		public static int RandomRange(int min, int max) { return Range(min, max); }
	}
}
