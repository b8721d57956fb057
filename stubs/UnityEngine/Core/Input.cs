// Part of the stand-in for the Unity engine: Input, a snapshot per frame of the mouse, touch and keys the host sets (Engine.Set...).
// As with Unity's simulateMouseWithTouches, a touch also drives mouse button 0 and the mouse position.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// What the host has set, read at the start of each frame.
		internal static Vector2 setTouch;
		internal static bool setTouchDown;
		internal static readonly HashSet<KeyCode> setKeys = new HashSet<KeyCode>();

		static Vector3 mouse;
		static bool mouseNow, mouseBefore, touchBefore;
		static Touch touch;
		static bool hasTouch;
		static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		static readonly Gyroscope gyroscope = new Gyroscope();

		internal static void Snapshot()
		{
			mouseBefore = mouseNow;
			keysBefore.Clear();
			keysBefore.UnionWith(keysNow);
			keysNow.Clear();
			keysNow.UnionWith(setKeys);
			Vector2 last = touch.position;
			hasTouch = setTouchDown || touchBefore;
			if (hasTouch)
			{
				touch.position = setTouch;
				touch.phase = !setTouchDown ? TouchPhase.Ended : !touchBefore ? TouchPhase.Began
					: setTouch == last ? TouchPhase.Stationary : TouchPhase.Moved;
			}
			touchBefore = setTouchDown;
			mouseNow = setTouchDown;
			mouse = setTouch;
		}

		internal static void Reset()
		{
			setTouch = Vector2.zero;
			setTouchDown = mouseNow = mouseBefore = touchBefore = hasTouch = false;
			touch = default(Touch);
			setKeys.Clear();
			keysNow.Clear();
			keysBefore.Clear();
			gyroscope.attitudeSet = Quaternion.identity;
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && mouseNow; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseNow && !mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseNow && mouseBefore; }

		public static int touchCount { get { return hasTouch ? 1 : 0; } }
		public static Touch GetTouch(int index) { return touch; }

		public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key) && !keysBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keysNow.Contains(key) && keysBefore.Contains(key); }
		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyCode k in keysNow) if (!keysBefore.Contains(k)) return true;
				return GetMouseButtonDown(0);
			}
		}

		public static Gyroscope gyro { get { return gyroscope; } }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// The device's attitude, as the host sets it (Engine.SetAttitude); identity for a device lying still.
	public class Gyroscope
	{
		internal Gyroscope() { }
		internal Quaternion attitudeSet = Quaternion.identity;
		public bool enabled { get; set; }
		public Quaternion attitude { get { return attitudeSet; } }
	}
}
