// Part of the stand-in for the Unity engine: GameObject, a named holder of components placed in the Transform hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, keepOnLoad, asset;
		/// <summary>
		/// Any string can be stored as the tag here, while Unity throws when a tag that is not
		/// defined in its tag list is assigned.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is taken as the layer here, while Unity logs an error for a layer outside 0 to
		/// 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
		{
			foreach (Type t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			Transform t = rect ? new RectTransform() : new Transform();
			t.go = this;
			this.components.Add(t);
			World.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentT) if (!t.go.activeSelfFlag) return false;
				return true;
			}
		}
		[Obsolete("Use SetActive, activeSelf or activeInHierarchy")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		// Activation sends Awake (the first time), OnEnable or OnDisable to the scripts below; deactivation stops their coroutines.
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			World.RefreshTree(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform)) return ((Transform)components[0]).MakeRect();
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			if (World.Building || asset) Cloner.Normalize(c);
			Attach(c);
			return c;
		}
		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			World.components.Add(c);
			World.Refresh(c);
		}

		public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, true); return l.ToArray(); }

		// The InChildren forms search this object and its children depth first, skipping inactive objects unless asked.
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { T[] all = GetComponentsInChildren<T>(includeInactive); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, includeInactive, false); return l.ToArray(); }
		void Collect<T>(List<T> list, bool includeInactive, bool selfOnly)
		{
			if (!includeInactive && !selfOnly && !activeInHierarchy) return;
			foreach (Component c in components) if (c is T t) list.Add(t);
			if (!selfOnly) foreach (Transform child in transform.children) child.go.Collect(list, includeInactive, false);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parentT)
				if (t.go.activeInHierarchy) { T c = t.go.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		// The first active object of the loaded scenes with this name; "a/b" names a path below an object "a".
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in World.objects)
			{
				if (go.destroyed || go.asset || go.name != parts[0] || !go.activeInHierarchy) continue;
				if (name.StartsWith("/") && go.transform.parentT != null) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}

		// Messages call the named method (public or not) on every script of the object(s) they reach.
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Deliver(new[] { this }, methodName, value, options); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			var list = new List<GameObject>();
			foreach (Transform t in GetComponentsInChildren<Transform>()) list.Add(t.go);
			Deliver(list, methodName, parameter, options);
		}
		static void Deliver(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MethodInfo m = c is MonoBehaviour && !c.destroyed ? Messages.Find(c.GetType(), methodName) : null;
					if (m == null) continue;
					received = true;
					Messages.Call((MonoBehaviour)c, m, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
