// Part of the stand-in for the Unity engine: MonoBehaviour, the base of scripts (lifecycle state, coroutines, Invoke).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Runs the routine at once up to its first yield; returns null (with an error) when the object is inactive, as Unity does.
		public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (!gameObject.activeInHierarchy) return StartRoutine(null, methodName);
			MethodInfo m = Messages.Find(GetType(), methodName);
			IEnumerator routine = m == null ? null : Messages.Invoke(this, m, value) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartRoutine(routine, methodName);
		}
		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.method == methodName); }
		public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, c => c == routine); }
		public void StopAllCoroutines() { Scheduler.Stop(this, c => true); }

		// Invoke calls a method of this script by name after time seconds of game time (also when the script is disabled).
		public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time); }
	}
}
