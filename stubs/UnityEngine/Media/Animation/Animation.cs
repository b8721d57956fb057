// Part of the stand-in for the Unity engine: the legacy Animation component; its states' time runs with Time.time (scaled) while they play.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public sealed class AnimationState
	{
		AnimationState() { }
		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }
		public AnimationClip clip;
		internal string name;
		float baseTime, stamp, m_Speed = 1f;
		bool running;

		public float length { get { return clip ? clip.length : 0f; } }

		/// <summary>Brings the state up to now: clips play once, so a state that reached its end stops and rewinds.</summary>
		void Refresh()
		{
			if (!running) return;
			float now = Time.time;
			baseTime += (now - stamp) * m_Speed;
			stamp = now;
			if (m_Speed >= 0 && baseTime >= length && clip && clip.wrapMode == WrapMode.ClampForever) baseTime = length;
			else if (m_Speed >= 0 ? baseTime >= length : baseTime <= 0)
			{
				running = false;
				baseTime = 0f;
			}
		}

		internal bool Playing { get { Refresh(); return running; } set { Refresh(); running = value; stamp = Time.time; } }
		public float time { get { Refresh(); return baseTime; } set { Refresh(); baseTime = value; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
		public float speed { get { return m_Speed; } set { Refresh(); m_Speed = value; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		AnimationClip m_Clip;
		List<AnimationState> states = new List<AnimationState>();

		/// <summary>The default clip; it also gets a state of its own name.</summary>
		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; if (value && this[value.name] == null) AddClip(value, value.name); }
		}

		public AnimationState this[string name]
		{
			get { foreach (var s in states) if (s.name == name) return s; return null; }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(clip, newName));
		}

		public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }

		public bool Play() { return m_Clip && Play(m_Clip.name); }

		/// <summary>Stops the other states; a state already playing is not rewound.</summary>
		public bool Play(string animation)
		{
			var st = this[animation];
			if (st == null) return false;
			foreach (var s in states) if (s != st && s.Playing) Stop(s);
			if (!st.Playing) { st.time = 0f; st.Playing = true; }
			return true;
		}

		static void Stop(AnimationState s) { s.Playing = false; s.time = 0f; }
		public void Stop() { foreach (var s in states) Stop(s); }
		public void Stop(string name) { var s = this[name]; if (s != null) Stop(s); }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.Playing; }
		public bool isPlaying { get { foreach (var s in states) if (s.Playing) return true; return false; } }

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		void Awake() { if (m_Clip && this[m_Clip.name] == null) AddClip(m_Clip, m_Clip.name); }
		void Start() { Play(); }
	}
}
