// Part of the stand-in for the Unity engine: AndroidJavaClass/AndroidJavaObject, the Android activity and its SDKs. Every call is logged
// and answers the type's default. Where the Java side answers through UnitySendMessage, the stand-in answers as that service would:
// UC billing (ucPurch) answers unpaid (BuyFail), the redeem-code server refuses the code (CallBack "0").
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Log("new", args);
		}

		void Log(string what, object[] args)
		{
			Debug.Log("[Android] " + className + " " + what + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString())) + ")");
		}

		public void Call(string methodName, params object[] args)
		{
			Log(methodName, args);
			if (methodName == "ucPurch") SendMessageToUnity("BuyFail", args.Length > 0 ? args[0] as string : "");
			else if (methodName == "NewRequestExchangeCode") SendMessageToUnity("CallBack", "0");
		}

		public T GetStatic<T>(string fieldName) { Log("get " + fieldName, null); return Default<T>(fieldName); }
		public void Dispose() { }

		/// <summary>UnityPlayer.currentActivity is an object; other objects and values answer null/zero.</summary>
		static T Default<T>(string name)
		{
			if (typeof(T) == typeof(AndroidJavaObject) && name == "currentActivity") return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			return default(T);
		}

		/// <summary>UnitySendMessage: the reply goes to the active objects whose scripts have that method (the Java side names the object the game set up for it).</summary>
		static void SendMessageToUnity(string methodName, string message)
		{
			var targets = new List<GameObject>();
			foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
				if (!targets.Contains(mb.gameObject) && HasMethod(mb.GetType(), methodName)) targets.Add(mb.gameObject);
			foreach (var go in targets) go.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
		}

		static bool HasMethod(Type t, string name)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(string) }, null) != null) return true;
			return false;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
