using System;
using System.Collections;
using System.IO;
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;

/// <summary>
/// Downloads asset bundles from BundleConfig.BaseUrl into Application.persistentDataPath, then
/// opens the stored files through AssetBundleManager (url "file://" + path, version 1).
/// </summary>
public class BundleLoader : SingletonGameObject<BundleLoader>
{
	/// <summary>
	/// Index of the bundle being fetched and the progress of the whole download, 0 to 1.
	/// </summary>
	public event Action<uint, float> OnProgressUpdated;
	/// <summary>
	/// Raised once every bundle was tried, with how many of them are now stored.
	/// </summary>
	public event Action<uint> OnDownloadComplete;

	private static string LocalPath(string bundleName)
	{
		return Path.Combine(Application.persistentDataPath, bundleName);
	}

	/// <summary>
	/// Without forceDownload, bundles already stored are not fetched again. A failed fetch only logs.
	/// </summary>
	public void DownloadBundles(string[] bundleNames, bool forceDownload)
	{
		StartCoroutine(DownloadBundlesCor(bundleNames, forceDownload));
	}

	private IEnumerator DownloadBundlesCor(string[] bundleNames, bool forceDownload)
	{
		uint stored = 0;
		for (uint i = 0; i < bundleNames.Length; i++)
		{
			string path = LocalPath(bundleNames[i]);
			if (forceDownload || !File.Exists(path))
			{
				WWW www = new WWW(BundleConfig.BaseUrl + bundleNames[i]);
				while (!www.isDone)
				{
					ReportProgress(i, (i + www.progress) / bundleNames.Length);
					yield return null;
				}
				if (string.IsNullOrEmpty(www.error))
				{
					File.WriteAllBytes(path, www.bytes);
				}
				else
				{
					Debug.LogWarning("[BundleLoader] " + bundleNames[i] + " could not be downloaded: " + www.error);
				}
			}
			if (File.Exists(path))
			{
				stored++;
			}
			ReportProgress(i, (i + 1f) / bundleNames.Length);
		}
		if (OnDownloadComplete != null)
		{
			OnDownloadComplete(stored);
		}
	}

	private void ReportProgress(uint index, float progress)
	{
		if (OnProgressUpdated != null)
		{
			OnProgressUpdated(index, progress);
		}
	}

	/// <summary>
	/// The callback gets true when every bundle is stored and opened.
	/// </summary>
	public void OpenBundles(string[] bundleNames, Action<bool> callback)
	{
		StartCoroutine(OpenBundlesCor(bundleNames, callback));
	}

	private IEnumerator OpenBundlesCor(string[] bundleNames, Action<bool> callback)
	{
		bool allOpen = true;
		foreach (string bundleName in bundleNames)
		{
			string path = LocalPath(bundleName);
			string url = "file://" + path;
			if (File.Exists(path))
			{
				yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, 1));
			}
			allOpen &= AssetBundleManager.getAssetBundle(url, 1) != null;
		}
		callback(allOpen);
	}
}
