// The gameplay as the editor would hold it: the level list, the persistent BubbleShooter object with its parts,
// and the scenes "Gameplay_dyn" and "Reload". The level files are in src/Resources/Levels.
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.StandIn;

public static class GameplayContent
{
	static GameLevelsData levels;

	// The levels of the map, in order: Level_01 is unlocked first; each names the next.
	public static GameLevelsData LevelsData()
	{
		if (levels != null) return levels;
		GameConditionType[] goals = { GameConditionType.CLEAR_TOP, GameConditionType.TIME, GameConditionType.SCORE,
			GameConditionType.CLEAR_TOP, GameConditionType.FREE_STAR, GameConditionType.OTHER, GameConditionType.PAGES, GameConditionType.FREE_STAR,
			GameConditionType.SCORE };
		levels = ScriptableObject.CreateInstance<GameLevelsData>();
		levels.name = "GameLevelsData";
		levels.datas = new List<GameLevelData>();
		for (int i = 0; i < goals.Length; i++)
			levels.datas.Add(new GameLevelData
			{
				progressValue = i,
				CylinderPiece = MapContent.PiecePath(i, goals.Length),
				levelName = LevelName(i),
				nextLevelName = i + 1 < goals.Length ? LevelName(i + 1) : "",
				scene = "Gameplay_dyn",
				unlocksAtThisLevel = new List<UnlockableTypes>(),
				gameCondition = goals[i],
				MaxPointsPerLevel = 6000,
				StarPoints = new List<int> { 1000, 2500, 4000 }
			});
		levels.FinalLevelIndex = goals.Length - 1;
		ItemsContent.Unlocks(levels);
		// The in-level tutorials where each taught thing is first met: the swap on level 1, the rainbow (unlocked on
		// level 1, three in stock) on level 2.
		levels.datas[0].tutorialPopupId = Tutorials.BallChange;
		levels.datas[1].tutorialPopupId = Tutorials.Rainbow;
		return levels;
	}

	// Engine.Reset drops the prefabs these assets point to: the next start builds them anew.
	public static void Forget() { levels = null; GameplayAssets.Forget(); }

	static string LevelName(int i) { return "Level_" + (i + 1).ToString("00"); }

	// The BubbleShooter object (it keeps itself across scene loads) and its parts; built by the caller inside
	// Engine.Build, before anything that reads BubbleShooter.Instance wakes.
	public static GameObject CreateBubbleShooter()
	{
		LayerMask.SetLayerName(GameplayAssets.RaysLayer, "Bubbles");
		LayerMask.SetLayerName(GameplayAssets.VisualLayer, "BubblesVisual");
		var go = new GameObject("BubbleShooter");
		BubbleShooter main = go.AddComponent<BubbleShooter>();
		main.bShooterData = GameplayAssets.Data();
		main.RaysLayer = GameplayAssets.RaysLayer;
		main.VisualLayer = GameplayAssets.VisualLayer;
		main.levelFileName = LevelName(0);
		main.level = Content.Child<BShooterLevel>(go.transform, "Level");
		main.sProvider = Content.Child<StructureProvider>(go.transform, "StructureProvider");
		main.newShootersManager = Content.Child<NewShootersManager>(go.transform, "Shooters");
		main.newShootersManager.enabled = false;
		main.collisionHandler = Content.Child<ExampleCollisionsHandler>(go.transform, "CollisionsHandler");
		main.gameConditionsManager = Content.Child<BShooterGameConditionsManager>(go.transform, "GameConditions");
		main.level.gcManager = main.gameConditionsManager;
		main.turnsProvider = Content.Child<Turns>(go.transform, "Turns");
		main.powerUpMgr = Content.Child<PowerUpMgr>(go.transform, "PowerUps");
		ItemsContent.Boosters(main);
		main.conditions.Add(MatchRules(go));
		LevelEditorContent.Create(main);

		// The area the grids move in; the level file sets its corners. Its first child shows it in the editor.
		var limits = new GameObject("DisplacementLimits", typeof(RectTransform));
		limits.transform.SetParent(go.transform, false);
		Content.Child(limits.transform, "Quad");
		main.displacementLimits = (RectTransform)limits.transform;

		Camera cam = Content.Child<Camera>(go.transform, "GameplayCamera");
		cam.orthographic = true;
		cam.orthographicSize = 8f;
		cam.transform.position = new Vector3(0f, 0f, -10f);
		main.camera = cam;

		VisualBulletsCounter counter = Content.Child<VisualBulletsCounter>(go.transform, "ShotsCounter");
		PopUpsContent.Set(counter, "text", Content.Child<TextMesh>(counter.transform, "Text"));
		PopUpsContent.Set(counter, "infinite", Content.Child(counter.transform, "Infinite"));

		// The bubbles' pop-in at the start and the win party: fireworks at these points, then the shots left.
		IntroBubblesEffects party = Content.Child<IntroBubblesEffects>(go.transform, "IntroBubblesEffects");
		party.winPartyPrefab = GameplayUi.Party("WinParty");
		party.winPartyParticlePrefabs = new List<WinPartyObjectHandler> { GameplayUi.Party("Firework") };
		party.fireworksPositions = new List<Transform>();
		for (int i = 0; i < 3; i++)
		{
			Transform t = Content.Child(party.transform, "Firework" + i).transform;
			t.localPosition = new Vector3(-3f + 3f * i, 3f, 0f);
			party.fireworksPositions.Add(t);
		}
		return go;
	}

	// Plain colour matching: each colour matches its own colour and the rainbow (id 20), which so matches every colour.
	static BSMatchConditionBase MatchRules(GameObject parent)
	{
		MatchConditionA rules = Content.Child<MatchConditionA>(parent.transform, "MatchRules");
		foreach (BubbleData bd in GameplayAssets.Data().data)
			if (bd.bubbleType == BubbleType.BASE)
				rules.conditionsOR.Add(new BubbleMatchCondition { bubbleId = bd.id, bubbleIds = new List<int> { bd.id, 20 } });
		return rules;
	}

	public static void Register()
	{
		GameplayUi.Register();
		// DynamicLevelLoader places the backdrop, the UI (under the scene, where GamePlayScene finds its buttons)
		// and the mascot (BubbleShooter.currCharacter). PauseManager slows time while a pop-up is open.
		Engine.RegisterScene("Gameplay_dyn", () =>
		{
			var scene = new GameObject("GamePlayScene");
			GamePlayScene gps = scene.AddComponent<GamePlayScene>();
			gps.uiStarsTarget = Content.Child<FreeStarsTarget>(scene.transform, "StarsTarget");
			AudioContent.Scene(gps, "gameplay_music", "btn_click", "powerup_select", "vo_youwon");
			Transform mascot = new GameObject("Mascot").transform;
			DynamicLevelLoader loader = Content.Child<DynamicLevelLoader>(scene.transform, "LevelLoader");
			loader.littlePrincePlanet = GameplayUi.Entries(null, "Backdrop");
			loader.littlePrincePlanet.AddRange(GameplayUi.Entries(scene.transform, "UIGamePlay"));
			loader.charLittlePrincePlanet = GameplayUi.Entries(mascot, "Character");
			loader.charLittlePrincePlanetDay = GameplayUi.Entries(mascot, "Character");
			LevelEditorContent.Panel(scene.transform);
			PauseManager pause = Content.Child<PauseManager>(scene.transform, "PauseManager");
			Content.Child<UserGameplayStats>(scene.transform, "UserGameplayStats");
			// The loading pop-up too: it opens as the scene goes, and nothing would restore the time after it.
			foreach (string id in new[] { CommonFlowPopUpsManager.POPUP_YOU_WON, CommonFlowPopUpsManager.POPUP_LOSE_CONFIRM, CommonFlowPopUpsManager.POPUP_LOSE_TIMED, CommonFlowPopUpsManager.POPUP_LOADING })
				pause.NotPausablePopUps.Add(Resources.Load<PopUpGroupAsset>(PopUpsContent.Path + id));
		});
		Engine.RegisterScene("Reload", () => new GameObject("ReloadScene").AddComponent<ReloadScene>());
	}
}
