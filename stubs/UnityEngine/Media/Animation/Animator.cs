// Part of the stand-in for the Unity engine: Animator, a holder of the current state; the state's normalized time runs with time
// (one second per state, as no clips are held) so waits for its end finish.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		[Obsolete] public int nameHash { get { return Animator.StringToHash("Base Layer." + name); } }
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return name != null && (name == this.name || name == "Base Layer." + this.name); }
		/// <summary>States carry no tags here.</summary>
		public bool IsTag(string tag) { return false; }
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		[NonSerialized] string state;
		[NonSerialized] float baseNormalized, stamp;

		/// <summary>FNV-1a of the name; names are remembered so Play(hash) finds them.</summary>
		public static int StringToHash(string name)
		{
			if (name == null) return 0;
			uint h = 2166136261;
			foreach (char c in name) { h ^= c; h *= 16777619; }
			lock (names) names[(int)h] = name;
			return (int)h;
		}

		/// <summary>normalizedTime negative infinity: restart unless that state is already the current one.</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if ((state ?? "") == stateName) return;
				normalizedTime = 0f;
			}
			state = stateName;
			baseNormalized = normalizedTime;
			stamp = Time.time;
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
			return new AnimatorStateInfo { name = state ?? "", normalizedTime = baseNormalized + Time.time - stamp };
		}

		// No controller is held, so parameters drive no transition.
		public void SetTrigger(string name) { }
		public void ResetTrigger(string name) { }
		public void SetBool(string name, bool value) { }
		public void SetInteger(string name, int value) { }
	}
}
