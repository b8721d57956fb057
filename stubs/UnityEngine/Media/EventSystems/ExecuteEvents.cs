// Part of the stand-in for the Unity engine: ExecuteEvents, which calls a handler interface on the components of an object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		/// <summary>Calls the handler on every active, enabled component of target that implements T; true if any did.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			var handlers = Handlers<T>(target);
			foreach (var h in handlers) functor(h, eventData);
			return handlers.Count > 0;
		}

		/// <summary>The object itself or its nearest parent that handles T.</summary>
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			return null;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject go = GetEventHandler<T>(root);
			if (go != null) Execute(go, eventData, callbackFunction);
			return go;
		}

		static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
		{
			var handlers = new List<T>();
			if (go != null && go.activeInHierarchy)
				foreach (var c in go.GetComponents<Component>())
					if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
			return handlers;
		}
	}
}
