// Part of the stand-in for the Unity engine: Animator, a holder of parameters and the current state; the state's normalized time runs with time so waits for its end finish.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	/// <summary>The controller asset: the clips its states play (a state plays the clip of its own name) and the state it starts in.</summary>
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
		public string defaultState;
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public int fullPathHash { get { return Animator.StringToHash("Base Layer." + name); } }
		public int shortNameHash { get { return Animator.StringToHash(name); } }
		[Obsolete] public int nameHash { get { return fullPathHash; } }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get; internal set; }
		public bool IsName(string name) { int h = Animator.StringToHash(name); return name != null && (h == fullPathHash || h == shortNameHash); }
		/// <summary>States carry no tags here.</summary>
		public bool IsTag(string tag) { return false; }
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		public RuntimeAnimatorController runtimeAnimatorController;
		public AnimatorUpdateMode updateMode;
		float m_Speed = 1f;
		[NonSerialized] Dictionary<int, object> parameters;
		[NonSerialized] string state;
		[NonSerialized] float baseNormalized, stamp;

		Dictionary<int, object> Params { get { return parameters ?? (parameters = new Dictionary<int, object>()); } }
		float Now { get { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; } }

		/// <summary>FNV-1a of the name; names are remembered so Play(hash) finds them.</summary>
		public static int StringToHash(string name)
		{
			if (name == null) return 0;
			uint h = 2166136261;
			foreach (char c in name) { h ^= c; h *= 16777619; }
			lock (names) names[(int)h] = name;
			return (int)h;
		}

		float StateLength(string s)
		{
			if (runtimeAnimatorController != null)
				foreach (var c in runtimeAnimatorController.animationClips)
					if (c && c.name == s) return c.length > 0 ? c.length : 1f;
			return 1f;
		}

		string Current
		{
			get
			{
				if (state == null && runtimeAnimatorController != null && !string.IsNullOrEmpty(runtimeAnimatorController.defaultState))
				{ state = runtimeAnimatorController.defaultState; baseNormalized = 0f; stamp = Now; }
				return state ?? "";
			}
		}

		float Normalized { get { string s = Current; return baseNormalized + (Now - stamp) * m_Speed / StateLength(s); } }

		public float speed { get { return m_Speed; } set { baseNormalized = Normalized; stamp = Now; m_Speed = value; } }

		/// <summary>normalizedTime negative infinity: restart unless that state is already the current one.</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (Current == stateName) return;
				normalizedTime = 0f;
			}
			state = stateName;
			baseNormalized = normalizedTime;
			stamp = Now;
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			string n;
			lock (names) names.TryGetValue(stateNameHash, out n);
			if (n != null && n.StartsWith("Base Layer.")) n = n.Substring("Base Layer.".Length);
			if (n != null) Play(n, layer, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			string s = Current;
			return new AnimatorStateInfo { name = s, normalizedTime = Normalized, length = StateLength(s), speed = m_Speed };
		}

		public void SetTrigger(string name) { Params[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { Params[StringToHash(name)] = false; }
		public void SetBool(string name, bool value) { Params[StringToHash(name)] = value; }
		public bool GetBool(string name) { object v; return Params.TryGetValue(StringToHash(name), out v) && v is bool b && b; }
		public void SetInteger(string name, int value) { Params[StringToHash(name)] = value; }
	}
}
