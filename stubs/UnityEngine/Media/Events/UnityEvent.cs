// Part of the stand-in for the Unity engine: UnityEvent and its listeners (persistent calls set by the host, runtime listeners added by scripts).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	/// <summary>A call wired in the inspector: copied by Instantiate with its target remapped.</summary>
	[Serializable]
	public class PersistentCall
	{
		/// <summary>
		/// Unity's persistent call also stores a call mode that fixes the parameter type. This stub
		/// keeps only a name and resolves the method by that name on every Fire.
		/// </summary>
		public Object target;
		public string methodName;
		public object argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] List<Delegate> runtime;

		List<Delegate> Runtime { get { return runtime ?? (runtime = new List<Delegate>()); } }

		/// <summary>What the inspector wires: target.methodName(argument, or the event's arguments, or nothing).</summary>
		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		protected void Add(Delegate d) { Runtime.Add(d); }
		/// <summary>
		/// List.Remove drops only the first equal delegate, so a listener added twice still runs
		/// once. Unity removes every runtime listener with that target and method.
		/// </summary>
		protected void Remove(Delegate d) { Runtime.Remove(d); }
		public void RemoveAllListeners() { Runtime.Clear(); }

		protected void Fire(object[] args)
		{
			var calls = m_PersistentCalls.ToArray();
			var listeners = Runtime.ToArray();
			foreach (var c in calls)
			{
				if (!c.target || string.IsNullOrEmpty(c.methodName)) continue;
				MethodInfo m = Find(c.target.GetType(), c.methodName, c.argument != null ? new[] { c.argument } : args);
				// Unity skips a persistent call whose method it cannot find; this stub throws
				// instead.
				if (m == null) throw new MissingMethodException(c.target.GetType().Name, c.methodName);
				var ps = m.GetParameters();
				try { m.Invoke(c.target, ps.Length == 0 ? null : c.argument != null ? new[] { c.argument } : args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			foreach (var d in listeners)
			{
				try { d.DynamicInvoke(args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}

		// The overload whose parameters take the arguments, else one without parameters.
		static MethodInfo Find(Type t, string name, object[] args)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
			for (; t != null; t = t.BaseType)
			{
				MethodInfo zero = null;
				foreach (var m in t.GetMethods(f | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0) zero = m;
					else if (ps.Length == args.Length && Array.TrueForAll(ps, p => args[p.Position] == null || p.ParameterType.IsInstanceOfType(args[p.Position]))) return m;
				}
				if (zero != null) return zero;
			}
			return null;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { Fire(new object[0]); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { Fire(new object[] { arg0 }); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { Fire(new object[] { arg0, arg1 }); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { Fire(new object[] { arg0, arg1, arg2 }); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2, T3> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { Fire(new object[] { arg0, arg1, arg2, arg3 }); }
	}
}
