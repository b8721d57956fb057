// Part of the stand-in for the Unity engine: ScriptableObject, a data object that is not attached to a GameObject.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			if (World.Building) Cloner.Normalize(so);
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
			return so;
		}
	}
}
