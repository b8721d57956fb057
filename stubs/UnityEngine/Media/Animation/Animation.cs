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
		public string name;
		public WrapMode wrapMode;
		float baseTime, stamp, m_Speed = 1f;
		bool running;

		public float length { get { return clip ? clip.length : 0f; } }
		WrapMode Wrap { get { return wrapMode != WrapMode.Default ? wrapMode : clip ? clip.wrapMode : WrapMode.Default; } }

		/// <summary>Brings the state up to now: a Once/Default state that reached its end stops and rewinds.</summary>
		internal void Refresh()
		{
			if (!running) return;
			float now = Time.time;
			baseTime += (now - stamp) * m_Speed;
			stamp = now;
			WrapMode w = Wrap;
			if ((w == WrapMode.Default || w == WrapMode.Once) && (m_Speed >= 0 ? baseTime >= length : baseTime <= 0))
			{
				running = false;
				baseTime = 0f;
			}
		}

		public bool enabled { get { Refresh(); return running; } set { Refresh(); running = value; stamp = Time.time; } }
		public float time { get { Refresh(); return baseTime; } set { Refresh(); baseTime = value; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
		public float speed { get { return m_Speed; } set { Refresh(); m_Speed = value; } }
		internal bool Playing { get { return enabled; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		AnimationClip m_Clip;
		List<AnimationState> states = new List<AnimationState>();
		public bool playAutomatically = true;
		public WrapMode wrapMode;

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
			RemoveClip(newName);
			states.Add(new AnimationState(clip, newName) { wrapMode = wrapMode });
		}

		public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }
		public int GetClipCount() { return states.Count; }

		public bool Play() { return m_Clip && Play(m_Clip.name); }

		/// <summary>Stops the other states; a state already playing is not rewound.</summary>
		public bool Play(string animation)
		{
			var st = this[animation];
			if (st == null) return false;
			foreach (var s in states) if (s != st && s.Playing) { s.enabled = false; s.time = 0f; }
			if (!st.Playing) { st.time = 0f; st.enabled = true; }
			return true;
		}

		public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.Playing; }
		public bool isPlaying { get { foreach (var s in states) if (s.Playing) return true; return false; } }
		public void Sample() { }

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		void Awake() { if (m_Clip && this[m_Clip.name] == null) AddClip(m_Clip, m_Clip.name); }
		void Start() { if (playAutomatically) Play(); }
	}
}
