// What the Unity editor would hold for the game: screen, layers, the scenes in build order and the persistent
// objects of the boot scene, registered with the engine stand-in. Partners add the map, gameplay and pop-ups.
using com.CYNORIX.GameManagerFramework;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.PurchasesSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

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
			audio.backgroundAudioSourceA = Child<AudioSource>(audio.transform);
			audio.backgroundAudioSourceB = Child<AudioSource>(audio.transform);
			audio.voicesAudioSource = Child<AudioSource>(audio.transform);
			audio.audioGroupConfigs.Add(new AudioGroupConfig("SFX"));
			Child<ManagerPurchases>(root);
			Child<ManagerAppConfig>(root);
			Child<LocalizationManager>(root);
			Child<EventSystem>(root);
			social = Child<SocialManager>(root);
		});
		GameObject flow = PopUpsContent.CreateCommonFlow();
		PopUpsContent.Set(social, "socialPopupsManager", flow.GetComponent<CommonFlow>().popUpsMgr);
		new GameObject("Loading").AddComponent<InitiateAssetBundleDownload>();
	}

	static T Child<T>(Transform parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	// UI helpers for the scenes built here.
	public static GameObject Ui(string name, Transform parent)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject Canvas(string name, Transform parent)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Canvas>();
		go.AddComponent<GraphicRaycaster>();
		return go;
	}

	public static Text Text(string name, Transform parent, string text)
	{
		Text t = Ui(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Button Button(string name, Transform parent, string label, UnityAction onClick)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		b.onClick.AddListener(onClick);
		Text("Text", go.transform, label);
		return b;
	}
}
