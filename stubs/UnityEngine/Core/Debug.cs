// Part of the stand-in for the Unity engine: Debug, whose log lines go to standard output (Engine.LogWriter) and to the log callback.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message, ""); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
		public static void LogError(object message) { Write(LogType.Error, message, ""); }
		public static void LogException(Exception exception)
		{
			StandIn.Engine.Exceptions.Add(exception);
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type + ": ";
			StandIn.Engine.LogWriter?.WriteLine(prefix + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
			Application.logCallback?.Invoke(text, stackTrace, type);
		}

		// Drawing helpers of the editor's scene view: nothing is drawn here.
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		// Pauses the editor; a player build goes on.
		public static void Break() { }
	}
}
