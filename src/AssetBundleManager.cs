using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Keeps downloaded asset bundles in memory by url and version, so each is fetched once until it
/// is unloaded. Callers yield on downloadAssetBundle, then take the bundle with getAssetBundle.
/// </summary>
public static class AssetBundleManager
{
	private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	private static string KeyOf(string url, int version)
	{
		return url + "_v" + version;
	}

	/// <summary>
	/// Null until downloadAssetBundle has finished for this url and version, or when it failed.
	/// </summary>
	public static AssetBundle getAssetBundle(string url, int version)
	{
		AssetBundle bundle;
		bundles.TryGetValue(KeyOf(url, version), out bundle);
		return bundle;
	}

	public static IEnumerator downloadAssetBundle(string url, int version)
	{
		string key = KeyOf(url, version);
		if (bundles.ContainsKey(key))
		{
			yield break;
		}
		WWW www = WWW.LoadFromCacheOrDownload(url, version);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning("[AssetBundleManager] " + url + " could not be loaded: " + www.error);
			yield break;
		}
		bundles[key] = www.assetBundle;
	}

	public static void Unload(string url, int version, bool allObjects)
	{
		string key = KeyOf(url, version);
		AssetBundle bundle;
		if (bundles.TryGetValue(key, out bundle))
		{
			bundle.Unload(allObjects);
			bundles.Remove(key);
		}
	}

	/// <summary>
	/// A bundle's main asset is a JSON TextAsset listing the assets it holds and their paths.
	/// </summary>
	public static AssetBundleIndex GetAssetBundleIndex(AssetBundle bundle)
	{
		return JsonMapper.ToObject<AssetBundleIndex>((bundle.mainAsset as TextAsset).text);
	}
}
