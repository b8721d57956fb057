// Part of the stand-in for the Unity engine: PlayerPrefs, kept in memory and stored in a file under Application.persistentDataPath
// on Save() and when the program ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;

		static PlayerPrefs() { AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (data != null) Save(); }; }

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Read from the file the first time a value is asked for.
		static Dictionary<string, object> Data
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return data;
				foreach (var e in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
				{
					string v = e.Value[1];
					data[e.Key] = e.Value[0] == "int" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
				return data;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void DeleteAll() { Data.Clear(); }

		public static void Save()
		{
			var file = new Dictionary<string, string[]>();
			foreach (var e in Data)
				file[e.Key] = e.Value is int i ? new[] { "int", i.ToString(CultureInfo.InvariantCulture) } : new[] { "string", (string)e.Value };
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(file));
		}

		// Forgets the values in memory without saving; the next use reads the file again (Engine.Reset).
		internal static void Forget() { data = null; }
	}
}
