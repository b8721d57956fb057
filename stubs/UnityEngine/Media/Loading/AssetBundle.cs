// Part of the stand-in for the Unity engine: AssetBundle. Bundles are build products: the host registers each under the URL it is
// served from (Engine.RegisterBundle). A downloaded bundle file holds that URL, so opening the file or the URL gives that bundle;
// any other file opens as an empty bundle (loads give null).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		internal static readonly Dictionary<string, AssetBundle> built = new Dictionary<string, AssetBundle>();
		internal Object main;
		internal readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public Object mainAsset { get { return main; } }
		public T LoadAsset<T>(string name) where T : Object { return assets.TryGetValue(name, out Object a) ? a as T : null; }
		public void Unload(bool unloadAllLoadedObjects) { }

		/// <summary>The file served at url: the URL itself, when a bundle was built for it.</summary>
		internal static byte[] Served(string url) { return built.ContainsKey(url) ? Encoding.UTF8.GetBytes(url) : null; }

		internal static AssetBundle Open(string url, byte[] data)
		{
			if (built.TryGetValue(url, out AssetBundle b) || built.TryGetValue(WWW.Decode(data), out b)) return b;
			return new AssetBundle { name = System.IO.Path.GetFileName(url) };
		}
	}
}
