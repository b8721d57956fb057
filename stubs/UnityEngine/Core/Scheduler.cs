// Part of the stand-in for the Unity engine: runs coroutines and Invoke calls at their points of the frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scheduler
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double time;
			internal bool cancelled;
		}
		static readonly List<Invocation> invocations = new List<Invocation>();

		internal static Coroutine Start(MonoBehaviour owner, System.Collections.IEnumerator routine, string method)
		{
			var c = new Coroutine(owner, routine, method);
			running.Add(c);
			c.Step();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in running) if (c.owner == (object)owner && !c.done && which(c)) c.done = true;
		}

		// Resumes the coroutines whose wait of this kind is over.
		internal static void Resume(Coroutine.Wait kind)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done || c.wait != kind) continue;
				bool ready = kind switch
				{
					Coroutine.Wait.NextFrame => c.frame < Time.frameCount,
					Coroutine.Wait.Seconds => c.frame < Time.frameCount && Time.timeD >= c.until,
					Coroutine.Wait.Async => c.operation.isDone,
					_ => true
				};
				if (ready) c.Step();
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invocations.Add(new Invocation { owner = owner, method = method, time = Time.timeD + time });
		}
		internal static void CancelInvokes(MonoBehaviour owner)
		{
			foreach (Invocation i in invocations) if (i.owner == (object)owner) i.cancelled = true;
			invocations.RemoveAll(i => i.cancelled);
		}

		internal static void RunInvokes()
		{
			foreach (Invocation i in invocations.ToArray())
			{
				if (i.cancelled || i.time > Time.timeD) continue;
				i.cancelled = true;
				MethodInfo m = Messages.Find(i.owner.GetType(), i.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Messages.Call(i.owner, m, null);
			}
			invocations.RemoveAll(i => i.cancelled);
		}

		internal static void Sweep() { running.RemoveAll(c => c.done); }

		internal static void Clear() { running.Clear(); invocations.Clear(); }
	}
}
