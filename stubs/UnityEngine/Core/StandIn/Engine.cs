// Part of the stand-in for the Unity engine: Engine, the control of the stand-in for the host and the tests.
//
// How the host drives it:
//   Engine.RegisterScene("Main", () => { ...new GameObject(...), AddComponent, set fields... });  // in build order (build index)
//   Engine.Prefab("Bubble") gives an asset GameObject: build children under it with SetParent before adding their
//     components; prefab scripts never wake, are not found by Find/FindObjectOfType and survive scene loads.
//   Engine.Build(() => ...) builds objects (or ScriptableObject assets) as loaded content: their Awake/OnEnable run
//     when the build is complete, and null serialized fields get Unity's defaults ("" / empty array / new object).
//     Scene builds run this way by themselves.
//   Engine.RegisterResource("Prefabs/X", asset)  // Resources.Load looks here first, then in ResourcesFolder (text files)
//   Engine.RegisterBundle(url, index, assets...)  // an asset bundle that WWW downloads from url
//   Engine.LoadScene("Main")  // now; Application.LoadLevel from scripts loads at the start of the next frame
//   each step: Engine.SetTouch/KeyDown/KeyUp, then Engine.Frame() / RunSeconds(s)
//   Engine.QuitRequested turns true on Application.Quit; Engine.Exceptions holds what scripts threw (also logged).
//   Engine.Reset() before each test: destroys every object and forgets scenes, resources, time, input and
//     in-memory PlayerPrefs (they are read again from the file under Application.persistentDataPath).
// A frame: pending level load, input snapshot, time step, Start, FixedUpdate steps (0.02 s of game
// time each) with the 2D physics step and WaitForFixedUpdate, Start, Update, coroutines (yield null, WaitForSeconds, async) and Invokes, LateUpdate,
// OnGUI, WaitForEndOfFrame, due Destroys.
// Instantiate: see Cloner.cs for what is copied. Wire UI events to methods of components (not lambdas) so clones
// call their own copies.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		public static TextWriter LogWriter { get; set; } = Console.Out;
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; set; }

		static string resourcesFolder;
		// The folder Resources.Load reads files from; by default src/Resources, found above the current or the program's folder.
		public static string ResourcesFolder
		{
			get { return resourcesFolder ??= FindResources(Directory.GetCurrentDirectory()) ?? FindResources(AppContext.BaseDirectory); }
			set { resourcesFolder = value; }
		}
		static string FindResources(string dir)
		{
			for (; dir != null; dir = Path.GetDirectoryName(dir))
				if (Directory.Exists(Path.Combine(dir, "src", "Resources"))) return Path.Combine(dir, "src", "Resources");
			return null;
		}

		public static void RegisterScene(string name, Action build) { Scenes.names.Add(name); Scenes.builders.Add(build); }
		public static void LoadScene(string name) { Scenes.Load(Scenes.IndexOf(name)); }

		public static void RegisterResource(string path, Object asset)
		{
			if (!Resources.registered.TryGetValue(path, out List<Object> list)) Resources.registered[path] = list = new List<Object>();
			list.Add(asset);
		}

		/// <summary>A bundle served at url: its main asset (the index) and its assets by name.</summary>
		public static void RegisterBundle(string url, Object mainAsset, params Object[] assets)
		{
			var bundle = new AssetBundle { name = Path.GetFileName(url), main = mainAsset };
			foreach (Object a in assets) bundle.assets[a.name] = a;
			AssetBundle.built[url] = bundle;
		}

		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.asset = true;
			return go;
		}

		public static void Build(Action build)
		{
			World.BeginBuild();
			try { build(); }
			finally { World.EndBuild(); }
		}

		/// <summary>What the scripts' OnGUI drew in the last frame ("window|label|button text").</summary>
		public static IReadOnlyList<string> Gui { get { return GUI.drawn; } }
		/// <summary>The OnGUI button with that text answers true in the next pass.</summary>
		public static void PressGui(string text) { GUI.pressed = text; }

		public static void Seed(int seed) { Random.InitState(seed); }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		// Input for the next frames (screen pixels, origin bottom left).
		public static void SetTouch(Vector2 position, bool down) { Input.setTouch = position; Input.setTouchDown = down; }
		public static void KeyDown(KeyCode key) { Input.setKeys.Add(key); }
		public static void KeyUp(KeyCode key) { Input.setKeys.Remove(key); }
		public static void SetAttitude(Quaternion attitude) { Input.gyro.attitudeSet = attitude; }

		/// <summary>A UI graphic's quad (its rect's corners, bottom left first, in its colour) after the mesh effects on its object.</summary>
		public static UI.UIVertex[] Mesh(UI.Graphic graphic)
		{
			Rect r = ((RectTransform)graphic.transform).rect;
			var vh = new UI.VertexHelper();
			foreach (Vector2 corner in new[] { r.min, new Vector2(r.xMin, r.yMax), r.max, new Vector2(r.xMax, r.yMin) })
				vh.verts.Add(new UI.UIVertex { position = corner, color = graphic.color });
			foreach (UI.BaseMeshEffect effect in graphic.GetComponents<UI.BaseMeshEffect>()) effect.ModifyMesh(vh);
			return vh.verts.ToArray();
		}

		public static void Frame()
		{
			Scenes.LoadPending();
			Input.Snapshot();
			Time.frameCount++;
			Time.timeD += Time.FrameStep * Time.timeScale;
			Time.unscaledD += Time.FrameStep;
			RunStarts();
			while (Time.fixedD + Time.fixedDeltaTime <= Time.timeD)
			{
				Time.fixedD += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					foreach (Component mb in World.components.ToArray()) if (mb.live && mb.started) Messages.Send(mb, "FixedUpdate");
					Physics2D.Simulate(Time.fixedDeltaTime);
					Scheduler.Resume(Coroutine.Wait.FixedUpdate);
				}
				finally { Time.inFixedStep = false; }
			}
			RunStarts();
			foreach (Component mb in World.components.ToArray()) if (mb.live && mb.started) Messages.Send(mb, "Update");
			Scheduler.Resume(Coroutine.Wait.NextFrame);
			Scheduler.Resume(Coroutine.Wait.Seconds);
			Scheduler.Resume(Coroutine.Wait.Async);
			Scheduler.RunInvokes();
			foreach (Component mb in World.components.ToArray()) if (mb.live && mb.started) Messages.Send(mb, "LateUpdate");
			GUI.drawn.Clear();
			foreach (Component mb in World.components.ToArray()) if (mb.live && mb.started) Messages.Send(mb, "OnGUI");
			Scheduler.Resume(Coroutine.Wait.EndOfFrame);
			World.DestroyDue();
			World.Sweep();
			Scheduler.Sweep();
		}
		static void RunStarts()
		{
			foreach (Component mb in World.components.ToArray())
				if (mb.live && !mb.started) { mb.started = true; Messages.Send(mb, "Start"); }
		}

		// The player leaves the app (true) or comes back to it (false): OnApplicationPause to every live script.
		public static void Pause(bool paused) { foreach (Component mb in World.components.ToArray()) if (mb.live) Messages.Send(mb, "OnApplicationPause", paused); }

		// Frames for that many seconds of real (unscaled) time.
		public static void RunSeconds(float seconds) { for (int i = (int)Math.Ceiling(seconds / Time.FrameStep - 0.001); i > 0; i--) Frame(); }

		public static void Reset()
		{
			World.Clear();
			Scheduler.Clear();
			Scenes.Clear();
			Resources.Clear();
			AssetBundle.built.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Forget();
			Random.InitState(0);
			Application.logCallback = null;
			Exceptions.Clear();
			GUI.drawn.Clear();
			GUI.pressed = null;
			QuitRequested = false;
			Screen.width = 720;
			Screen.height = 1280;
		}
	}
}
