// Part of the stand-in for the Unity engine: AnimationClip (a named length; nothing is animated).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		/// <summary>Seconds; the host sets it for its placeholder clips.</summary>
		public float length = 1f;
	}
}
