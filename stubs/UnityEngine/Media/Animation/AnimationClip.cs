// Part of the stand-in for the Unity engine: AnimationClip (a named length; nothing is animated).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		/// <summary>Seconds; the host sets it for its placeholder clips.</summary>
		public float length = 1f;
		/// <summary>ClampForever keeps a state playing on its last frame once it ends.</summary>
		public WrapMode wrapMode;
	}

	public enum WrapMode
	{
		Once = 1, Loop = 2, Default = 0, PingPong = 4, ClampForever = 8	}
}
