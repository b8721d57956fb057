// Part of the stand-in for the Unity engine: Application, answering as an Android player, and level loading.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		// Reachable over the LAN: the stand-in servers (StandIn.Web) and the Android side answer as the network would.
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// From the GAME_DATA_PATH environment variable, else ~/.bubbleshooter.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bubbleshooter");
				Directory.CreateDirectory(path);  // the device's data folder always exists
				return path;
			}
		}
		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }

		[Obsolete("Use Application.logMessageReceived")]
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		// The level is loaded at the start of the next frame.
		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(string name) { Scenes.Request(Scenes.IndexOf(name)); }
		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(int index) { Scenes.Request(index); }
		[Obsolete("Use SceneManager.GetActiveScene")]
		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

		// Sends OnApplicationQuit, saves PlayerPrefs and tells the host to stop (Engine.QuitRequested); the caller's code goes on.
		public static void Quit()
		{
			foreach (Component mb in World.components.ToArray()) if (mb.live) Messages.Send(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
			StandIn.Engine.QuitRequested = true;
		}
	}
}
