// Part of the stand-in for the Unity engine: finds script messages by name (cached per type) and calls them, logging what they throw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		// The method of that name with at most one parameter, found first on the most-derived type, private ones included
		// (so a private method in a subclass hides the base class's one, and a private base method still serves subclasses).
		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) { found = m; break; }
			cache[(type, name)] = found;
			return found;
		}

		internal static void Send(Object target, string name) { Send(target, name, null); }
		internal static void Send(Object target, string name, object arg)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m != null) Call(target, m, arg);
		}

		// A message that returns IEnumerator (such as Start) runs as a coroutine of its script.
		internal static void Call(Object target, MethodInfo m, object arg)
		{
			if (Invoke(target, m, arg) is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
		}

		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
	}
}
