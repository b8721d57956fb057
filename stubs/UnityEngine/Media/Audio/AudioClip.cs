// Part of the stand-in for the Unity engine: AudioClip, a named length of silence.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>Seconds; the host sets it for its placeholder clips.</summary>
		public float length = 1f;
		public int frequency = 44100;
	}
}
