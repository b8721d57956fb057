// Part of the stand-in for the Unity engine: AssetBundle. No bundle content is available here, so a bundle holds no assets (loads give null).
namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get { return null; } }
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
