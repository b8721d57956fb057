// Part of the stand-in for the Unity engine: AnimationClip (a named length; nothing is animated) and WrapMode.
namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		/// <summary>Seconds; the host sets it for its placeholder clips.</summary>
		public float length = 1f;
		public bool legacy;
		public WrapMode wrapMode;
	}
}
