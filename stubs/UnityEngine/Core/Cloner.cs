// Part of the stand-in for the Unity engine: Instantiate's deep copy, following what Unity serializes.
// Script and ScriptableObject fields are copied when Unity would serialize them (public or [SerializeField], not [NonSerialized]
// nor readonly, of a serializable type); engine types (classes of this assembly) have all their fields copied, except [NonSerialized]
// ones. Lists, arrays, dictionaries and [Serializable] objects are copied deeply; references to objects inside the copied
// hierarchy (also delegate targets) are pointed at the copies; other Object references are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Object result;
			World.BeginBuild();
			try
			{
				GameObject source = original as GameObject ?? (original as Component)?.gameObject;
				if (source == null)
				{
					result = (Object)New(original.GetType());
					map[original] = result;
					CopyFields(original, result, map);
					result.name = original.name + "(Clone)";
					if (result is ScriptableObject) { Messages.Send(result, "Awake"); Messages.Send(result, "OnEnable"); }
				}
				else
				{
					var pairs = new List<(Component, Component)>();
					GameObject copy = CopyTree(source, map, pairs);
					foreach (var (from, to) in pairs) CopyFields(from, to, map);
					copy.name = source.name + "(Clone)";
					if (parent != null) copy.transform.SetParent(parent, worldStays);
					if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation; }
					foreach (var (from, to) in pairs) if (!(to is Transform)) World.Refresh(to);
					result = (Object)map[original];
				}
			}
			finally { World.EndBuild(); }
			return result;
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfFlag = source.activeSelfFlag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.CopyLocal(source.transform);
			pairs.Add((source.transform, copy.transform));
			for (int i = 1; i < source.components.Count; i++)
			{
				Component from = source.components[i];
				var to = (Component)New(from.GetType());
				map[from] = to;
				pairs.Add((from, to));
				to.go = copy;
				copy.components.Add(to);
				World.components.Add(to);
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject c = CopyTree(child.go, map, pairs);
				c.transform.parentT = copy.transform;
				copy.transform.children.Add(c.transform);
			}
			return copy;
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map));
			if (from.GetType().Assembly != engine) Normalize(to);
		}

		// The fields Instantiate copies, declared below the core base classes.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
				&& t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Transform); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (t.Assembly == engine || Serialized(f))) list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType, true);
		}

		static bool SerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && SerializableType(t.GetGenericArguments()[0], false);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.ContainsGenericParameters) return false;
			if (t.Assembly == engine) return !typeof(YieldInstruction).IsAssignableFrom(t) && (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null);
			return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out object done)) return done;
			Type t = v.GetType();
			if (v is Object || t.IsPrimitive || t.IsEnum || v is string || v is Type) return v;
			if (v is Delegate d) return Rebind(d, map);
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				object nc = Activator.CreateInstance(t);
				map[v] = nc;
				if (v is IDictionary dict) foreach (DictionaryEntry e in dict) ((IDictionary)nc).Add(CloneValue(e.Key, map), CloneValue(e.Value, map));
				else foreach (object e in (IList)v) ((IList)nc).Add(CloneValue(e, map));
				return nc;
			}
			bool deep = t.Assembly == engine || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
			if (!deep || (t.IsValueType && t.Assembly == engine)) return v;
			object copy = t.IsValueType ? v : New(t);
			if (!t.IsValueType) map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}

		static Delegate Rebind(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				Delegate p = part;
				if (part.Target is Object target && map.TryGetValue(target, out object copy))
					p = Delegate.CreateDelegate(d.GetType(), copy, part.Method);
				result = Delegate.Combine(result, p);
			}
			return result;
		}

		// Gives null serialized fields the values Unity's serializer gives them: "" for strings, empty arrays and lists,
		// new objects for [Serializable] classes (used for objects built as scene or prefab content, and for clones).
		internal static void Normalize(object obj) { Normalize(obj, 0); }
		static void Normalize(object obj, int depth)
		{
			// Objects nested more than seven levels below the one passed in keep their null fields
			// in this stub, while Unity's serializer goes on to a depth limit of ten.
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				Type t = f.FieldType;
				if (t.Assembly == engine && f.DeclaringType.Assembly == engine) continue;
				object v = f.GetValue(obj);
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (!typeof(Object).IsAssignableFrom(t) && !t.IsValueType) v = New(t);
					else continue;
					f.SetValue(obj, v);
				}
				if (!t.IsValueType && !t.IsArray && v is not string && v is not Object && v is not IList && t.Assembly != engine) Normalize(v, depth + 1);
			}
		}
	}
}
