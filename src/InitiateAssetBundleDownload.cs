/*
 * Fires OnAllBundlesReady and loads sceneToLoad as soon as the component starts. The
 * check-and-download path runs only when the retry button is clicked. That path probes the network
 * by requesting the first bundle and checks free disk space, storing the results in connected and
 * enough. It then either downloads every bundle through BundleLoader or shows the retry button.
 * While downloading, progress drives the loading bar. On completion each bundle is flagged in
 * PlayerPrefs, the handlers are removed and the bundles are opened, which ends in the same
 * ready-and-load step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

public class InitiateAssetBundleDownload : MonoBehaviour
{
	public delegate void DownloaderDelegate (InitiateAssetBundleDownload iabd);
	public event DownloaderDelegate OnAllBundlesReady;

	public Animator rButtonAnimator;
	public Animator loadingBarAnimator;

	public string sceneToLoad = "Main";
	private LoadingBar myLoadingBar;

	//space check
	private double spaceRequired = 5.0;
	private bool connected;
	private bool enough;

	void Start ()
	{
		myLoadingBar = FindObjectOfType<LoadingBar> ();

		OnDownloadFinished(true);
	}

	/// <summary>
	/// Each yield waits for the nested coroutine to finish, so both connected and enough are set
	/// before the decision below reads them.
	/// </summary>
	IEnumerator CheckAndThenDownload ()
	{
		//Network test
		yield return StartCoroutine (checkInternetConnection ((isConnected) => {
			this.connected = isConnected;
		}));

		DebugColor.Log("Connect check ended", "red");
		//Space test
		yield return StartCoroutine (CheckSpaceRemaining ());

		DebugColor.Log("Space check ended", "red");


		// Both checks must pass; a request error or free space at or below spaceRequired leads to
		// the retry button.
		if (connected && enough) {
			StartDownloadProcess ();	
		} else
			OnDownloadError ();
	}

	void OnDownloadError ()
	{
		ShowRetryButton ();
		DebugColor.Log ("DOWNLOAD ERROR: Something went really really wrong", "red");

		DebugColor.Log ("Connected:\t " + (connected ? "TRUE" : "FALSE"), "red");
		DebugColor.Log ("Free space:\t " + (enough ? "TRUE" : "FALSE"), "red");
	}


	bool AreAssetBundlesDownloaded ()
	{
		DebugColor.Log ("[Already downloaded] Start check", "red");

		bool check = true;
		string version = Resources.Load<TextAsset> ("BuildVersion/iOSVersion").text;

		foreach (string assetBundleName in BundleConfig.AllBundles ()) {
			int downloaded = 0;

			if (PlayerPrefs.HasKey (assetBundleName + "_v" + version)) {
				DebugColor.Log ("[Already downloaded] true", "red");
				downloaded = PlayerPrefs.GetInt (assetBundleName + "_v" + version);
			}
			// A missing key leaves downloaded at 0, which counts as not downloaded.
			if (downloaded == 0) {
				check = false;
				DebugColor.Log ("[Already downloaded] false", "red");
			}

		}

		return check;
	}

	void SetAssetBundlesDownloaded ()
	{
		string version = Resources.Load<TextAsset> ("BuildVersion/iOSVersion").text;

		foreach (string assetBundleName in BundleConfig.AllBundles()) {
			// Key is the bundle name, "_v" and the build version text, e.g. bundle "ui" with
			// version "1.2" gives "ui_v1.2" = 1.
			PlayerPrefs.SetInt (assetBundleName+"_v"+version, 1);
			DebugColor.Log ("[Already downloaded] Setting " + assetBundleName + " as downloaded", "red");
		}
	}

	public void StartDownloadProcess ()
	{
		// Subscribed before DownloadBundles starts so progress and completion events reach these
		// handlers; HandleOnDownloadComplete removes both.
		BundleLoader.Instance.OnProgressUpdated += HandleOnProgressUpdated;
		BundleLoader.Instance.OnDownloadComplete += HandleOnDownloadComplete;

		BundleLoader.Instance.DownloadBundles (BundleConfig.AllBundles (), false);
	}


	void HandleOnDownloadComplete (uint storedCount)
	{
		SetAssetBundlesDownloaded ();


		BundleLoader.Instance.OnDownloadComplete -= HandleOnDownloadComplete;
		BundleLoader.Instance.OnProgressUpdated -= HandleOnProgressUpdated;

		// OnDownloadFinished is passed as the callback, so opening the bundles ends by firing the
		// event and loading the scene.
		BundleLoader.Instance.OpenBundles (BundleConfig.AllBundles (), OnDownloadFinished);
	}

	void HandleOnProgressUpdated (uint index, float progress)
	{
		myLoadingBar.Value = progress;
	}

	private void OnDownloadFinished (bool allOpen)
	{
		// An event with no subscribers is null, so it is invoked only when someone listens.
		if (OnAllBundlesReady != null)
			OnAllBundlesReady (this);

		Application.LoadLevel (sceneToLoad);
	}

	IEnumerator CheckSpaceRemaining ()
	{
		DebugColor.Log("[SPACE] Starting free space check", "red");
		// Free bytes divided by 1048576 gives megabytes, e.g. 10485760 bytes becomes "10", which
		// is then parsed back and compared with spaceRequired.
		CheckSpaceCallback ((new System.IO.DriveInfo (Application.persistentDataPath).AvailableFreeSpace / 1048576.0).ToString ());
		DebugColor.Log ("[SPACE] CheckSpaceRemainingEnd", "red");
		yield return null;
	}

	private void CheckSpaceCallback (string spaceDouble)
	{
		DebugColor.Log("[SPACE] Free space callback", "red");

		double result = Double.Parse (spaceDouble);
		// Strict comparison: exactly 5.0 MB counts as not enough.
		enough = (result > spaceRequired) ? true : false;
		DebugColor.Log ("[SPACE] Free space = \t" + result, "red");
		DebugColor.Log ("[SPACE] Space required = \t" + spaceRequired, "red");
	}

	IEnumerator checkInternetConnection (System.Action<bool> action)
	{
		// Any response without an error counts as connected; the URL of the first bundle serves as
		// the probe.
		WWW www = new WWW (BundleConfig.BaseUrl + BundleConfig.AllBundles () [0]);
		yield return www;
		if (www.error != null) {
			action (false);		
		} else {
			action (true);
		}
	}


	void ShowRetryButton ()
	{
		// The retry button and loading bar are always toggled together; HideRetryButton reverses
		// both.
		rButtonAnimator.Play ("Show");
		loadingBarAnimator.Play ("Hide");
	}

	void HideRetryButton ()
	{
		rButtonAnimator.Play ("Hide");
		loadingBarAnimator.Play ("Show");
	}

	public void OnRetryButtonClicked ()
	{
		HideRetryButton ();

		//Something went wrong, try again :)
		DebugColor.Log ("Trying to download again", "red");
		// A retry reruns both checks before any download, not only the download itself.
		StartCoroutine (CheckAndThenDownload ());
	}

}
