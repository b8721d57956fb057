// What the Unity editor would hold for the game: screen, layers, the scenes in build order and the persistent
// objects of the boot scene, registered with the engine stand-in. Partners add the map, gameplay and pop-ups.
using com.CYNORIX.GameManagerFramework;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.PurchasesSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

public static class Content
{
	// The map's layer in the project's tag and layer settings (the bubbles' layers are named by GameplayContent).
	public const int CylinderLayer = 12;

	public static void Register()
	{
		Engine.SetScreen(720, 1280);
		LayerMask.SetLayerName(CylinderLayer, "Cylinder");
		Engine.RegisterScene("Boot", BuildBoot);
		Engine.RegisterScene("Main", MainContent.Build);
		MapContent.Register();
		GameplayContent.Register();
		BundleContent.Register();
	}

	/// <summary>A fresh engine with the game's content, started at the boot scene and run until it settles (the title).</summary>
	public static void Start(int seed)
	{
		Engine.Reset();
		GameplayContent.Forget();
		Engine.Seed(seed);
		// The device's data folder exists before the game runs.
		System.IO.Directory.CreateDirectory(Application.persistentDataPath);
		Register();
		Engine.LoadScene("Boot");
		Commands.Settle();
	}

	// The boot (loading) scene: the persistent objects, then InitiateAssetBundleDownload, which goes on to "Main".
	// The managers wake first (their own build), as the pop-ups' Awake reads BubbleShooter and BSInputManager.
	static void BuildBoot()
	{
		SocialManager social = null;
		Engine.Build(() =>
		{
			GameplayContent.CreateBubbleShooter();
			// GameManager keeps itself over scene loads; the managers that do not keep themselves live under it.
			Transform root = new GameObject("GameManager").AddComponent<GameManager>().transform;
			Child<BSInputManager>(root);
			Child<PersistentDataSystem>(root).gameLevelsData = GameplayContent.LevelsData();
			AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
			audio.backgroundAudioSourceA = Child<AudioSource>(audio.transform, "MusicA");
			audio.backgroundAudioSourceB = Child<AudioSource>(audio.transform, "MusicB");
			audio.voicesAudioSource = Child<AudioSource>(audio.transform, "Voices");
			audio.audioGroupConfigs.Add(new AudioGroupConfig("SFX"));
			Child<ManagerPurchases>(root);
			Child<ManagerAppConfig>(root);
			Child<LocalizationManager>(root);
			BundleContent.AddLoader(root);
			// The debug tools: the log console (F1 cycles it) and the frame-rate setup.
			Child<Console>(root);
			Child<FPSSetup>(root);
			Child<EventSystem>(root);
			social = Child<SocialManager>(root);
			ServicesContent.Boot(root);
		});
		PopUpsContent.CreateCommonFlow();
		SocialContent.Create(social);
		BundleContent.BuildLoading();
	}

	/// <summary>A plain (non-UI) object under parent; the UI ones are PopUpsContent.Ui.</summary>
	public static GameObject Child(Transform parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>A plain object under parent holding a new T, named after T unless named.</summary>
	public static T Child<T>(Transform parent, string name = null) where T : Component
	{
		return Child(parent, name ?? typeof(T).Name).AddComponent<T>();
	}
}
