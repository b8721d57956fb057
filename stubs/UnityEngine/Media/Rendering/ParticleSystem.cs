// Part of the stand-in for the Unity engine: ParticleSystem, only whether it plays.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		void OnEnable() { if (playOnAwake) playing = true; }
	}
}
