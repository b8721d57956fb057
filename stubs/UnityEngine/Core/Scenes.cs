// Part of the stand-in for the Unity engine: the scenes the host registered, and loading them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Scenes
	{
		internal static readonly List<string> names = new List<string>();
		internal static readonly List<Action> builders = new List<Action>();
		internal static int loaded = -1;
		static int pending = -1;
		static AsyncOperation pendingOperation;

		internal static int IndexOf(string name) { return names.IndexOf(name); }

		internal static AsyncOperation Request(int index)
		{
			if (index < 0 || index >= names.Count)
			{
				Debug.LogError("Scene '" + index + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			pending = index;
			return pendingOperation = new AsyncOperation();
		}

		internal static void LoadPending()
		{
			if (pending < 0) return;
			int index = pending;
			AsyncOperation op = pendingOperation;
			pending = -1;
			Load(index);
			op.done = true;
		}

		// Destroys the objects not kept with DontDestroyOnLoad, builds the scene (its scripts wake when it is complete),
		// then sends OnLevelWasLoaded to every live script.
		internal static void Load(int index)
		{
			foreach (GameObject go in World.objects.ToArray())
				if (!go.destroyed && !go.asset && go.transform.parentT == null && !go.keepOnLoad) World.DestroyNow(go);
			loaded = index;
			StandIn.Engine.Build(builders[index]);
			foreach (Component mb in World.components.ToArray()) if (mb.live) Messages.Send(mb, "OnLevelWasLoaded", index);
		}

		internal static void Clear() { names.Clear(); builders.Clear(); loaded = pending = -1; pendingOperation = null; }
	}
}
