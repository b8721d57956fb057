// Part of the stand-in for the Unity engine: Animator, a holder of the current state; the state's normalized time runs with time
// (one second per state, or the length its controller gives) so waits for its end finish. A controller (RuntimeAnimatorController)
// gives states their tags, the triggers that lead to them and the state each goes on to when it ends.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name, tag;
		[Obsolete] public int nameHash { get { return Animator.StringToHash("Base Layer." + name); } }
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return name != null && (name == this.name || name == "Base Layer." + this.name); }
		public bool IsTag(string tag) { return tag != null && tag == this.tag; }
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		[NonSerialized] string state;
		[NonSerialized] float baseNormalized, stamp;
		[NonSerialized] readonly List<string> triggers = new List<string>();
		float m_Speed = 1f;

		public RuntimeAnimatorController runtimeAnimatorController;

		/// <summary>How fast the states play; 0 holds a state where Play put it (a bar scrubbed by code).</summary>
		public float speed { get { return m_Speed; } set { baseNormalized = Normalized(); stamp = Time.time; m_Speed = value; } }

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
			RuntimeAnimatorController c = runtimeAnimatorController;
			if (c != null)
			{
				if (state == null) Play(c.defaultState, 0, 0f);
				// A set trigger leads to its state (and is used up); a state that ended goes on to its next one.
				string used = triggers.FirstOrDefault(t => c.Target(t, state) != null), to = c.Target(used, state);
				if (used != null) triggers.Remove(used);
				RuntimeAnimatorController.State s = c.Get(state);
				if (to == null && s != null && s.next != null && Normalized() >= 1f) to = s.next;
				if (to != null) Play(to, 0, 0f);
			}
			RuntimeAnimatorController.State now = c != null ? c.Get(state) : null;
			return new AnimatorStateInfo { name = state ?? "", tag = now != null ? now.tag : null, normalizedTime = Normalized() };
		}

		float Normalized()
		{
			RuntimeAnimatorController.State s = runtimeAnimatorController != null ? runtimeAnimatorController.Get(state) : null;
			return baseNormalized + (Time.time - stamp) * m_Speed / (s != null ? s.length : 1f);
		}

		// Triggers stay set until a transition uses them or they are reset; the other parameters drive no transition here.
		public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void SetBool(string name, bool value) { }
		public void SetInteger(string name, int value) { }
	}

	/// <summary>The states of an Animator Controller as the editor would hold them: name, tag, length and the state after it
	/// ends; and the triggers that lead to a state, from the states named (from any state when none are).</summary>
	public class RuntimeAnimatorController : Object
	{
		public class State { public string name, tag, next; public float length = 1f; }

		public string defaultState;
		public readonly List<State> states = new List<State>();
		readonly List<(string trigger, string to, string[] from)> transitions = new List<(string, string, string[])>();

		public void AddTrigger(string trigger, string to, params string[] from) { transitions.Add((trigger, to, from)); }

		internal string Target(string trigger, string state)
		{
			foreach (var t in transitions)
				if (t.trigger == trigger && t.to != state && (t.from.Length == 0 || t.from.Contains(state))) return t.to;
			return null;
		}

		public void AddState(string name, string tag, float length, string next = null)
		{
			if (defaultState == null) defaultState = name;
			states.Add(new State { name = name, tag = tag, length = length, next = next });
		}

		internal State Get(string name) { return states.Find(s => s.name == name); }
	}
}
