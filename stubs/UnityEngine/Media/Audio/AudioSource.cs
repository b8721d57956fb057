// Part of the stand-in for the Unity engine: AudioSource, plays nothing but keeps the play position, so isPlaying ends when the clip would;
// each Play is logged ("[audio] <object> plays <clip>"), and a mute of a playing source, as the only trace of a sound.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0 }

	public sealed class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		bool m_Mute;
		public bool mute { get { return m_Mute; } set { m_Mute = value; if (value && isPlaying) Debug.Log("[audio] " + name + " muted " + m_Clip.name); } }
		public bool playOnAwake { get; set; } = true;
		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		[System.NonSerialized] bool playing, paused;
		[System.NonSerialized] float position, stamp;

		/// <summary>Audio runs in real (unscaled) time, at pitch speed.</summary>
		void Advance()
		{
			float now = Time.unscaledTime;
			if (playing && !paused)
			{
				position += (now - stamp) * Mathf.Abs(pitch);
				float len = m_Clip ? m_Clip.length : 0f;
				if (position >= len)
				{
					if (loop && len > 0) position %= len;
					else { playing = false; position = 0f; }
				}
			}
			stamp = now;
		}

		/// <summary>A new clip stops the source, as in Unity.</summary>
		public AudioClip clip { get { return m_Clip; } set { Advance(); if (value != m_Clip) { playing = paused = false; position = 0f; } m_Clip = value; } }
		public bool isPlaying { get { Advance(); return playing && !paused; } }
		public float time { get { Advance(); return position; } set { Advance(); position = value; } }
		public int timeSamples
		{
			get { return (int)(time * (m_Clip ? m_Clip.frequency : 44100)); }
			set { time = value / (float)(m_Clip ? m_Clip.frequency : 44100); }
		}

		/// <summary>Resumes a paused source, otherwise starts the clip from the beginning.</summary>
		public void Play() { Advance(); if (!m_Clip) return; if (!paused) position = 0f; playing = true; paused = false; Debug.Log("[audio] " + name + " plays " + m_Clip.name); }
		public void Stop() { Advance(); playing = false; paused = false; position = 0f; }
		public void Pause() { Advance(); if (playing) paused = true; }
		/// <summary>Continues a paused source only; a stopped or finished one stays silent.</summary>
		public void UnPause() { Advance(); paused = false; }

		void OnEnable() { if (playOnAwake && m_Clip) Play(); }
		void OnDisable() { Stop(); }
	}
}
