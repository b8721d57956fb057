using System.IO;
using System.IO.Compression;
using System.Linq;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter.PurchasesSystem;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class BundleTests
{
	// Key A: TestAssetLoader gets the clip that the boot's AssetLoader catalogued in the bundle, TestingAssetBundles reads
	// the bundle's index, PruebaLoader loads a prefab through CylinderSectionLoader (a second one asking while the load
	// is pending gets it too, when it is made); LoadAssetOnStart takes a prefab that no bundle lists from Resources.
	[Fact]
	public void AssetsLoadFromTheBundleOrFromResources()
	{
		Player.NewGame();
		var go = new GameObject("Scratch");
		TestAssetLoader fromBundle = go.AddComponent<TestAssetLoader>();
		fromBundle.myAudiosource = go.AddComponent<AudioSource>();
		go.AddComponent<TestingAssetBundles>();
		go.AddComponent<CylinderSectionLoader>();
		go.AddComponent<PruebaLoader>().path = "PointsPrefab";
		go.AddComponent<PruebaLoader>().path = "PointsPrefab";
		new GameObject("OnStart").AddComponent<LoadAssetOnStart>().asset = "PointsPrefab";
		string log = Player.Logged(() => Commands.Run("key A"));
		Assert.Equal("MNB_FX2", fromBundle.myAudiosource.clip.name);
		Assert.Contains("ELEMENT: Audio/MNB_FX2.wav\nPointsPrefab\n", log);
		Assert.Equal(2, log.Split('\n').Count(l => l == "PointsPrefab"));
		Assert.NotNull(GameObject.Find("PointsPrefab(Clone)"));
		Assert.Empty(Engine.Exceptions);
	}

	// The loading screen's retry: the network and space checks pass, the bundle is downloaded to the data folder with
	// the bar going to 100%, recorded as downloaded for this build version, opened, and the title loaded again.
	[Fact]
	public void RetryDownloadsAndOpensTheBundles()
	{
		Player.NewGame();
		BundleContent.BuildLoading();
		InitiateAssetBundleDownload loading = Object.FindObjectOfType<InitiateAssetBundleDownload>();
		// Kept over the title's load (its Start goes on to "Main"), so that its retry button can be pressed there.
		Object.DontDestroyOnLoad(loading.gameObject);
		Commands.Settle();
		Commands.Run("click Retry");
		string file = Path.Combine(Application.persistentDataPath, "Bundle4.unity3d");
		Assert.True(File.Exists(file));
		Assert.Equal("100%", loading.GetComponentInChildren<LoadingBar>().myText.text);
		Assert.Equal(1, PlayerPrefs.GetInt("Bundle4.unity3d_v1"));
		Assert.NotNull(AssetBundleManager.getAssetBundle("file://" + file, 1).LoadAsset<AudioClip>("MNB_FX2"));
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ZipExtractsToItsFiles()
	{
		string dir = Path.Combine(Path.GetTempPath(), "bs-zip-" + System.Guid.NewGuid());
		Directory.CreateDirectory(dir);
		string zip = Path.Combine(dir, "pack.zip");
		using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
			foreach (string entry in new[] { "level.json", "levels/world2/level.json" })
				using (var w = new StreamWriter(archive.CreateEntry(entry).Open())) w.Write("{}");
		string output = Path.Combine(dir, "out");
		Directory.CreateDirectory(output);
		Assert.True(BundleTools.ExtractZipFile(zip, output));
		Assert.Equal("{}", File.ReadAllText(Path.Combine(output, "level.json")));
		Assert.Equal("{}", File.ReadAllText(Path.Combine(output, "levels", "world2", "level.json")));
	}

	// The confirm pop-up's goal and the title artwork come in the app's language, and so do the coins pop-up's buy
	// buttons once the store's products are ready, where the config shows no prices (the store's own call here: no
	// billing service lists products).
	[Fact]
	public void GoalTextTitleAndBuyButtonsAreLocalized()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_RAINBOW, true);
		Assert.Equal("TLP_Title_ENG", GameObject.Find("Title").GetComponent<SpriteRenderer>().sprite.name);
		Commands.Run("click Play");
		Player.TapLevel("Level_01");
		Assert.Contains("\"Clear the top of the board\"", Commands.Look());
		Commands.Run("click Play");
		Commands.Run("click Close");
		Commands.Run("click Close");
		Commands.Run("click Tap");
		Commands.Run("click Rainbow");
		Commands.Run("click Pack1");
		SingletonGameObject<ManagerAppConfig>.Instance.configData.showPriceAndroid = false;
		SingletonGameObject<ManagerPurchases>.Instance.OnSuccessInitProducts();
		ButtonPurchase[] buttons = Object.FindObjectsOfType<ButtonPurchase>();
		Assert.NotEmpty(buttons);
		Assert.All(buttons, b => Assert.Equal("Buy", b.price.text));
	}
}
