// Part of the stand-in for the Unity engine: the live objects, the lifecycle messages (Awake/OnEnable/OnDisable/OnDestroy) and destruction.
// Components other than Transform get them too, so engine components can act on them (an AudioSource playing on enable).
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
		// While a scene or a clone is being built, Awake/OnEnable wait until the build is complete (fields set), as for loaded objects.
		static readonly Stack<List<Component>> builds = new Stack<List<Component>>();

		internal static bool Building { get { return builds.Count > 0; } }
		internal static void BeginBuild() { builds.Push(new List<Component>()); }
		internal static void EndBuild()
		{
			foreach (Component mb in builds.Pop()) { mb.queued = false; Refresh(mb); }
		}

		// Brings a component in line with its object's state: Awake the first time its object is active, then OnEnable or OnDisable.
		internal static void Refresh(Component mb)
		{
			if (mb.destroyed || mb.go.asset) return;
			bool active = mb.go.activeInHierarchy;
			if (active && !mb.awoken)
			{
				if (Building)
				{
					if (!mb.queued) { mb.queued = true; builds.Peek().Add(mb); }
					return;
				}
				mb.awoken = true;
				Messages.Send(mb, "Awake");
				if (mb.destroyed) return;
				active = mb.go.activeInHierarchy;
			}
			if (!active && mb.awoken && mb is MonoBehaviour script) Scheduler.Stop(script, c => true);
			bool live = active && mb.awoken && (!(mb is Behaviour b) || b.isEnabled);
			if (live == mb.live) return;
			mb.live = live;
			Messages.Send(mb, live ? "OnEnable" : "OnDisable");
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (!(c is Transform)) Refresh(c);
			foreach (Transform t in go.transform.children.ToArray()) RefreshTree(t.go);
		}

		internal static void MarkAsset(GameObject go)
		{
			go.asset = true;
			foreach (Transform t in go.transform.children) MarkAsset(t.go);
		}

		internal static void QueueDestroy(Object obj, float delay) { destroyQueue.Add((obj, Time.timeD + delay)); }

		// Carries out the destroys that are due (end of frame).
		internal static void DestroyDue()
		{
			var due = destroyQueue.FindAll(d => d.time <= Time.timeD);
			destroyQueue.RemoveAll(d => d.time <= Time.timeD);
			foreach (var d in due) if (Object.Alive(d.obj)) DestroyNow(d.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				var scripts = new List<Component>();
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
					foreach (Component c in t.go.components) if (!(c is Transform)) scripts.Add(c);
				foreach (Component mb in scripts) if (mb.live) { mb.live = false; Messages.Send(mb, "OnDisable"); }
				foreach (Component mb in scripts) if (mb.awoken && !mb.destroyed) Messages.Send(mb, "OnDestroy");
				if (go.destroyed) return;
				go.transform.parentT?.children.Remove(go.transform);
				go.transform.parentT = null;
				MarkDestroyed(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform || c.destroyed) return;
				c.go.components.Remove(c);
				End(c);
				c.destroyed = true;
			}
			else
			{
				if (obj is ScriptableObject) { Messages.Send(obj, "OnDisable"); Messages.Send(obj, "OnDestroy"); }
				obj.destroyed = true;
			}
		}
		static void End(Component c)
		{
			if (c.live) { c.live = false; Messages.Send(c, "OnDisable"); }
			if (c.awoken) Messages.Send(c, "OnDestroy");
			Halt(c);
		}
		// Stops a dead script's coroutines and Invokes.
		static void Halt(Component c)
		{
			if (c is MonoBehaviour mb) { Scheduler.Stop(mb, r => true); Scheduler.CancelInvokes(mb); }
		}
		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) { c.destroyed = true; Halt(c); }
			foreach (Transform t in go.transform.children) MarkDestroyed(t.go);
		}

		// Drops destroyed objects from the lists (end of frame).
		internal static void Sweep()
		{
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		internal static void Clear()
		{
			// Again while teardown code (OnDestroy asking for a singleton) made new objects.
			for (int round = 0; round < 10 && objects.Exists(o => !o.destroyed); round++)
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parentT == null) DestroyNow(go);
			objects.Clear();
			components.Clear();
			destroyQueue.Clear();
			builds.Clear();
		}
	}
}
