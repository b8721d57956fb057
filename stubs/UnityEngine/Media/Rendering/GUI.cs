// Part of the stand-in for the Unity engine: immediate-mode GUI (nothing is drawn; no button is ever pressed this way).
namespace UnityEngine
{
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
		public delegate void WindowFunction(int id);
		public static Color contentColor = Color.white;
		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void DragWindow() { }
	}

	public static class GUILayout
	{
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return screenRect; }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return false; }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
	}
}
