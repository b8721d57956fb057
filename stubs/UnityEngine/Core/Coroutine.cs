// Part of the stand-in for the Unity engine: Coroutine and the things a coroutine can yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { None, NextFrame, Seconds, EndOfFrame, FixedUpdate, Async, Other }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string method;
		internal bool done;
		internal Wait wait;
		internal int frame;
		internal double until;
		internal AsyncOperation operation;
		List<Coroutine> waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method) { this.owner = owner; this.routine = routine; this.method = method; }

		// Runs the routine until it yields something to wait for, or ends.
		internal void Step()
		{
			while (!done)
			{
				wait = Wait.None;
				bool more;
				try { more = routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (done) return;
				if (!more) { Finish(); return; }
				object y = routine.Current;
				frame = Time.frameCount;
				if (y is WaitForSeconds ws) { wait = Wait.Seconds; until = Time.timeD + ws.seconds; return; }
				if (y is WaitForEndOfFrame) { wait = Wait.EndOfFrame; return; }
				if (y is WaitForFixedUpdate) { wait = Wait.FixedUpdate; return; }
				if (y is AsyncOperation op) { if (op.isDone) continue; wait = Wait.Async; operation = op; return; }
				Coroutine inner = y as Coroutine;
				if (y is IEnumerator nested) inner = Scheduler.Start(owner, nested, null);
				if (inner == null) { wait = Wait.NextFrame; return; }
				if (inner.done) continue;
				wait = Wait.Other;
				(inner.waiters ??= new List<Coroutine>()).Add(this);
				return;
			}
		}

		// A coroutine waiting on this one goes on at once when it ends (not when it is stopped).
		void Finish()
		{
			done = true;
			if (waiters != null) foreach (Coroutine w in waiters) if (!w.done && w.wait == Wait.Other) w.Step();
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// Yielded, it is run as a nested routine: checked once a frame until keepWaiting turns false.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	// Something that completes later (a load). Subclasses set done when they complete, or override isDone.
	public class AsyncOperation : YieldInstruction
	{
		protected internal bool done;
		public virtual bool isDone { get { return done; } }
		public virtual float progress { get { return isDone ? 1f : 0f; } }
	}
}
