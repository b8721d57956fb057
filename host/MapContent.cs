// The world map as the Unity editor would hold it: the scene "worldscroll 1" (TLPScene and its sounds, the camera,
// the cylinder with CylinderInitializer, CylinderSectionLoader, TouchRotator, LimitController and the sphere the
// rotator hits on the "Cylinder" layer, the sky, the player's portrait) and the cylinder pieces as Resources
// prefabs, each holding the WorldButtons of its levels. Blank placeholder art and sound.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public static class MapContent
{
	// The levels run on evenly, Spacing apart, across pieces of one size (as many as give about 5 places each). Level 1
	// lies 2.5 places after the first piece's backward limit, its stop (56.25°: below the horizon as the map opens, as
	// LimitController needs); the final level lies half a place before the last piece's forward limit, the far stop, so
	// that each stop holds a level in view.
	const float Radius = 10f, Spacing = 22.5f, FirstPlace = 2.5f;
	// The degrees one piece spans, for the levels registered.
	static float pieceAngle;

	static float PieceAngle(int count)
	{
		int places = count + 2;
		return places * Spacing / Mathf.Max(1, Mathf.RoundToInt(places / 5f));
	}

	// The degrees from the map's start (the first piece's backward limit) to the level's place.
	static float Place(int progressValue) { return (progressValue + FirstPlace) * Spacing; }

	/// <summary>The Resources path of the cylinder piece that holds the level with that progressValue, of count levels.</summary>
	public static string PiecePath(int progressValue, int count)
	{
		return PieceName((int)(Place(progressValue) / PieceAngle(count)));
	}

	static string PieceName(int piece) { return "worldpiece_" + (piece + 1); }

	public static void Register()
	{
		List<GameLevelData> levels = GameplayContent.LevelsData().datas;
		pieceAngle = PieceAngle(levels.Count);
		int lastPiece = (int)(Place(levels.Count - 1) / pieceAngle);
		for (int p = 0; p <= lastPiece; p++) Engine.RegisterResource(PieceName(p), Piece(p, lastPiece, levels));
		GameObject selection = Engine.Prefab(AppData.NewLevelPrefab);
		Content.Child(selection.transform, "Unlock");
		Engine.RegisterResource(AppData.NewLevelPrefab, selection);
		SocialContent.Register();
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
		initializer.PieceSize = pieceAngle / 360f;
		initializer.InitialPiece = PieceName(0);
		// Turns the piece so that the player's level, 9° (InitialButtonOffset) off, faces the camera.
		initializer.InitialAngle = pieceAngle / 2f - 54f;
		initializer.InterpolationTime = 2f;
		initializer.InterpolationFB = 1f;

		var portraits = new GameObject("FacebookPortraitMgr");
		var portraitMgr = portraits.AddComponent<FacebookPlayerPortraitManager>();
		GameObject portrait = Content.Child(portraits.transform, "PlayerPortrait");
		var playerPortrait = portrait.AddComponent<FacebookCameraFacingBillboard>();
		PopUpsContent.Set(playerPortrait, "spriteRenderer", SocialContent.Frame(portrait));
		PopUpsContent.Set(portraitMgr, "_playerPortrait", playerPortrait);
		PopUpsContent.Set(portraitMgr, "_initializer", initializer);
		initializer.FacebookPortrait = portrait.transform;
		initializer.FacebooPortraitMgr = portraitMgr;

		// The map's top bar: lives and coins.
		Transform hud = PopUpsContent.Ui("Canvas", null);
		hud.gameObject.AddComponent<Canvas>();
		hud.gameObject.AddComponent<LifeTextUpdater>().text = PopUpsContent.Text("Lives", hud, "");
		hud.gameObject.AddComponent<CoinsTextUpdater>().text = PopUpsContent.Text("Coins", hud, "");
		ItemsContent.Bag(hud);
		SocialContent.LoginButton(hud);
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
			if (level.CylinderPiece == PieceName(p)) buttons.Add(Button(root.transform, level));
		PopUpsContent.Set(piece, "buttons", buttons);
		// Clouds over the piece's middle, shown while it faces the camera (squared distances: within 10, out past 14).
		Transform clouds = Marker(root.transform, "Clouds", 0f);
		var fade = clouds.gameObject.AddComponent<ActivateClouds>();
		fade.distanceObject = clouds;
		fade.minDist = 100f;
		fade.maxDist = 196f;
		Content.Child(clouds, "Cloud").AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		// Past the last level, at the piece's forward end: the "coming soon" sign.
		if (p == lastPiece)
		{
			Transform soon = Marker(root.transform, "ComingSoon", pieceAngle / 2f);
			var sign = soon.gameObject.AddComponent<ActivateCommingSoon>();
			sign.distanceObject = soon;
			sign.minDist = 100f;
			sign.maxDist = 196f;
			Content.Child(soon, "Sign").AddComponent<Animator>();
		}
		return root;
	}

	// A level's button on the cylinder surface, with its locked look ("..._off") and its stars ("Estrellas") beside it.
	static WorldButton Button(Transform piece, GameLevelData level)
	{
		Transform slot = Content.Child(piece, "Slot_" + level.levelName).transform;
		slot.localRotation = Quaternion.AngleAxis(Place(level.progressValue) % pieceAngle - pieceAngle / 2f, Vector3.right);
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

	// An object on the piece's surface, angle degrees forward from the piece's middle.
	static Transform Marker(Transform piece, string name, float angle)
	{
		Transform t = Content.Child(piece, name).transform;
		t.localPosition = Quaternion.AngleAxis(angle, Vector3.right) * new Vector3(0f, Radius, 0f);
		return t;
	}

	static PlayAudioFromAnim Sound(GameObject go, string id)
	{
		var sound = go.AddComponent<PlayAudioFromAnim>();
		sound.audioId = id;
		sound.audioClip = new AudioClip { name = id };
		return sound;
	}
}
