// The asset bundles as the build serves them (BundleConfig's bundle at its URL: the LitJson index as main asset and the
// assets it lists), the AssetLoader that catalogues them, and the boot scene's loading screen: InitiateAssetBundleDownload
// with its loading bar and the retry button wired to OnRetryButtonClicked.
using ElmeNex.BubbleShooter;
using LitJson;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using P = PopUpsContent;

public static class BundleContent
{
	public static readonly string Url = BundleConfig.BaseUrl + BundleConfig.AllBundles()[0];

	public static void Register()
	{
		var index = new AssetBundleIndex("Bundle4");
		index.assets.Add(new AssetBundleElement("MNB_FX2", "Audio/MNB_FX2.wav", 0));
		Engine.RegisterBundle(Url, new TextAsset(JsonMapper.ToJson(index)) { name = "Bundle4" }, new AudioClip { name = "MNB_FX2" });
	}

	/// <summary>The AssetLoader among the persistent managers, cataloguing the bundles at its URLs.</summary>
	public static void AddLoader(Transform root)
	{
		Content.Child<AssetLoader>(root).assetBundleUrls = new System.Collections.Generic.List<string> { Url };
	}

	/// <summary>The loading screen: Start goes on to "Main"; the retry button runs the download path.</summary>
	public static void BuildLoading()
	{
		Engine.Build(() =>
		{
			InitiateAssetBundleDownload loading = new GameObject("Loading").AddComponent<InitiateAssetBundleDownload>();
			Transform canvas = P.Canvas("Canvas", loading.transform);
			Transform bar = P.Ui("LoadingBar", canvas);
			loading.loadingBarAnimator = bar.gameObject.AddComponent<Animator>();
			bar.gameObject.AddComponent<Slider>();
			bar.gameObject.AddComponent<LoadingBar>().myText = P.Text("Percent", bar, "");
			Button retry = P.Button("Retry", canvas, "Retry", loading, "OnRetryButtonClicked");
			loading.rButtonAnimator = retry.gameObject.AddComponent<Animator>();
		});
	}
}
