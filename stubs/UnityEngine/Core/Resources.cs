// Part of the stand-in for the Unity engine: Resources, serving the assets the host registered, then the files of the resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, List<Object>> registered = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> files = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// Missing gives null, as in Unity. Text files (.txt, .json, .bytes ...) load as TextAsset, named after the file.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (registered.TryGetValue(path, out List<Object> assets))
				foreach (Object a in assets) if (Object.Alive(a) && systemTypeInstance.IsInstanceOfType(a)) return a;
			// Files load only as TextAsset: asking for any other type gives null unless the host
			// registered the asset, while Unity loads every asset type from Resources folders.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			if (files.TryGetValue(path, out Object known) && Object.Alive(known)) return known;
			string file = FindFile(path);
			if (file == null) return null;
			var text = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
			files[path] = text;
			return text;
		}

		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }

		/// <summary>
		/// Frees nothing and is done at once, unlike Unity, which unloads unused assets
		/// asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

		static string FindFile(string path)
		{
			string dir = StandIn.Engine.ResourcesFolder;
			if (dir == null) return null;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
			}
			string[] candidates = Directory.GetFiles(dir);
			Array.Sort(candidates, StringComparer.Ordinal);
			return Array.Find(candidates, f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase)
				&& Array.IndexOf(textExtensions, Path.GetExtension(f).ToLowerInvariant()) >= 0);
		}

		internal static void Clear() { registered.Clear(); files.Clear(); }
	}
}
