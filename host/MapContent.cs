// The world map as the Unity editor would hold it: the scene "worldscroll 1" (TLPScene and its sounds, the camera,
// the cylinder with CylinderInitializer, CylinderSectionLoader, TouchRotator, LimitController and the sphere the
// rotator hits on the "Cylinder" layer, the sky, the player's portrait) and the cylinder pieces as Resources
// prefabs, each holding the WorldButtons of its levels. Blank placeholder art and sound.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public static class MapContent
{
	// A piece spans PieceSize·360° = 180° (the initializer's default), so Slots places, Spacing apart, run on evenly
	// from one piece to the next. Level 1 sits in the first piece's third place: its stop (the piece's backward limit,
	// 90° from the piece's centre) is then 56.25° beyond it, below the horizon as the map opens, as LimitController needs.
	const int Slots = 8, FirstSlot = 2;
	const float Radius = 10f, Spacing = 22.5f;

	/// <summary>The Resources path of the cylinder piece that holds the level with that progressValue.</summary>
	public static string PiecePath(int progressValue)
	{
		return PieceName((progressValue + FirstSlot) / Slots);
	}

	static string PieceName(int piece) { return "worldpiece_" + (piece + 1); }

	public static void Register()
	{
		List<GameLevelData> levels = GameplayContent.LevelsData().datas;
		int last = 0;
		foreach (GameLevelData level in levels) last = Mathf.Max(last, level.progressValue);
		int lastPiece = (last + FirstSlot) / Slots;
		for (int p = 0; p <= lastPiece; p++) Engine.RegisterResource(PieceName(p), Piece(p, lastPiece, levels));
		GameObject selection = Engine.Prefab(AppData.NewLevelPrefab);
		Content.Child(selection.transform, "Unlock");
		Engine.RegisterResource(AppData.NewLevelPrefab, selection);
		Engine.RegisterScene("worldscroll 1", Scene);
	}

	static void Scene()
	{
		var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
		Camera camera = cameraObject.AddComponent<Camera>();
		cameraObject.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
		cameraObject.transform.position = cameraObject.transform.rotation * new Vector3(0f, 0f, -18f);

		var audio = new GameObject("AudioManagerPerScene");
		var perScene = audio.AddComponent<AudioManagerPerScene>();
		perScene.SceneBackgroundMusic = new AudioClip { name = "map_music" };
		foreach (string id in new[] { "map_button_click", "map_star_1", "map_star_2", "map_star_3" }) Sound(Content.Child(audio.transform, id), id);
		PopUpsContent.Set(new GameObject("worldscroll").AddComponent<TLPScene>(), "audioManagerPerScene", perScene);

		var sky = new GameObject("Sky");
		sky.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		sky.AddComponent<SkyMixer>();

		var cylinder = new GameObject("Cylinder") { layer = Content.CylinderLayer };
		// Turned half round about y, so the rotator's and the stops' positive turn (about the cylinder's own x) is the
		// world's negative turn, which brings the later levels over the top and towards the camera. Set before the rotator
		// takes it as its target.
		cylinder.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		cylinder.AddComponent<SphereCollider>().radius = Radius;
		cylinder.AddComponent<CylinderSectionLoader>();
		var touch = cylinder.AddComponent<TouchRotator>();
		touch.Camera3d = camera;
		var limits = cylinder.AddComponent<LimitController>();
		limits.camera3D = camera;
		limits.touch = touch;
		var initializer = cylinder.AddComponent<CylinderInitializer>();
		initializer.m_Camera = camera;
		initializer.limitController = limits;
		initializer.audioPlayer = Sound(cylinder, "map_rotate");
		initializer.InitialPiece = PiecePath(0);
		initializer.InitialAngle = 36f;
		initializer.InterpolationTime = 2f;
		initializer.InterpolationFB = 1f;

		var portraits = new GameObject("FacebookPortraitMgr");
		var portraitMgr = portraits.AddComponent<FacebookPlayerPortraitManager>();
		GameObject portrait = Content.Child(portraits.transform, "PlayerPortrait");
		portrait.AddComponent<SpriteRenderer>();
		PopUpsContent.Set(portraitMgr, "_playerPortrait", portrait.AddComponent<FacebookCameraFacingBillboard>());
		PopUpsContent.Set(portraitMgr, "_initializer", initializer);
		initializer.FacebookPortrait = portrait.transform;
		initializer.FacebooPortraitMgr = portraitMgr;

		// The map's top bar: lives and coins.
		Transform hud = PopUpsContent.Ui("Canvas", null);
		hud.gameObject.AddComponent<Canvas>();
		hud.gameObject.AddComponent<LifeTextUpdater>().text = PopUpsContent.Text("Lives", hud, "");
		hud.gameObject.AddComponent<CoinsTextUpdater>().text = PopUpsContent.Text("Coins", hud, "");
	}

	static GameObject Piece(int p, int lastPiece, List<GameLevelData> levels)
	{
		GameObject root = Engine.Prefab(PieceName(p));
		var piece = root.AddComponent<CylinderMapPiece>();
		piece.NextPath = p < lastPiece ? PieceName(p + 1) : "";
		piece.PrevPath = p > 0 ? PieceName(p - 1) : "";
		piece.SkyTexture = new Texture2D(1, 1) { name = "sky_" + p };
		// The vectors the script (it runs in edit mode) saved in the prefab for offsets of 0.
		piece.referenceVectors = root.AddComponent<CylinderReferenceVectors>();
		piece.referenceVectors.forwardVector = piece.referenceVectors.SkyForwardVector = Vector3.up;
		piece.referenceVectors.backwardVector = piece.referenceVectors.SkyBackwardVector = Vector3.back;
		var buttons = new List<WorldButton>();
		foreach (GameLevelData level in levels)
			if (PiecePath(level.progressValue) == PieceName(p)) buttons.Add(Button(root.transform, level));
		PopUpsContent.Set(piece, "buttons", buttons);
		return root;
	}

	// A level's button on the cylinder surface, with its locked look ("..._off") and its stars ("Estrellas") beside it.
	static WorldButton Button(Transform piece, GameLevelData level)
	{
		Transform slot = Content.Child(piece, "Slot_" + level.levelName).transform;
		slot.localRotation = Quaternion.AngleAxis(Spacing * ((level.progressValue + FirstSlot) % Slots - (Slots - 1) / 2f), Vector3.right);
		slot.localPosition = slot.localRotation * new Vector3(0f, Radius, 0f);
		GameObject go = Content.Child(slot, level.levelName);
		go.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		var button = go.AddComponent<WorldButton>();
		button.ButtonIndex = level.progressValue;
		Tutorials.Guide(button, level);
		button.myRenderer = go.AddComponent<MeshRenderer>();
		go.AddComponent<SphereCollider>().radius = 0.6f;
		go.AddComponent<Animation>().clip = new AnimationClip { name = button.SelectAnimation };
		button.deactivatedButton = Content.Child(slot, level.levelName + "_off");
		button.deactivatedButton.AddComponent<MeshRenderer>();
		Transform stars = Content.Child(slot, "Estrellas").transform;
		// The stars start hidden; the button shows those its best score earns.
		for (int i = 1; i <= 3; i++) { GameObject star = Content.Child(stars, "Star" + i); star.AddComponent<Animator>(); star.SetActive(false); }
		return button;
	}

	static PlayAudioFromAnim Sound(GameObject go, string id)
	{
		var sound = go.AddComponent<PlayAudioFromAnim>();
		sound.audioId = id;
		sound.audioClip = new AudioClip { name = id };
		return sound;
	}
}
