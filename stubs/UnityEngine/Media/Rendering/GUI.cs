// Part of the stand-in for the Unity engine: immediate-mode GUI. Nothing is drawn: each OnGUI pass (once a frame) records the
// windows, labels and buttons the scripts draw (Engine.Gui), and a button the host pressed (Engine.PressGui) answers true once.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Nothing is drawn and layout options carry no size: Width and Height return an empty option,
	/// and BeginScrollView hands back the position it was given, where Unity's returns the position
	/// after the user scrolls.
	/// </summary>
	public class GUIContent
	{
		public string text, tooltip;
		public GUIContent() : this("", "") { }
		public GUIContent(string text, string tooltip = "") { this.text = text; this.tooltip = tooltip; }
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		internal static readonly List<string> drawn = new List<string>();
		internal static string pressed;

		internal static bool Pressed(string text)
		{
			drawn.Add("button " + text);
			if (pressed != text) return false;
			pressed = null;
			return true;
		}

		public delegate void WindowFunction(int id);
		public static Color contentColor = Color.white;
		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { drawn.Add("label " + content.text); }
		public static void DragWindow() { }
	}

	public static class GUILayout
	{
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			GUI.drawn.Add("window " + text);
			func(id);
			return screenRect;
		}
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Pressed(content.text); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.drawn.Add("label " + text); }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
	}
}
