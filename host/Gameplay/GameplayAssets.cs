// The gameplay's assets as the editor would hold them: the BubbleShooterData asset with one BubbleData per kind
// of bubble, and the prefabs it points to (bubbles, bullets, aiming dots, grid, shooter, walls, points pop-up).
using System;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.StandIn;

public static class GameplayAssets
{
	// Layer indices of BubbleShooter.RaysLayer (every collider the bullet and the aiming line test) and VisualLayer.
	public const int RaysLayer = 8, VisualLayer = 9;

	static BubbleShooterData data;

	public static void Forget() { data = null; }

	public static BubbleShooterData Data()
	{
		if (data != null) return data;
		data = ScriptableObject.CreateInstance<BubbleShooterData>();
		data.name = "BubbleShooterData";
		string[] colours = { "Red", "Blue", "Green", "Yellow", "Purple" };
		for (int i = 0; i < colours.Length; i++) Add(i + 1, colours[i], BubbleType.BASE, typeof(Bubble), true);
		Add(6, "Ice", BubbleType.BLOCKER, typeof(BubbleBreakable), false).bubblePrefab.life = 2;
		// A match beside the star frees it (BubbleStar); a fog shows its hidden bubble once hit or matched beside; a mimetic
		// takes the colour of the match that reaches it.
		Add(7, "Star", BubbleType.TARGET, typeof(BubbleStar), false).bubblePrefab.triggeredEvent = BubbleAdvancedTriggered.ON_SURROUNDING_MATCHED;
		var fog = (BubbleFog)Add(9, "Fog", BubbleType.SPECIAL, typeof(BubbleFog), false).bubblePrefab;
		fog.HiddenBubbleId = 1;
		fog.triggeredEvent = BubbleAdvancedTriggered.ON_DIRECT_HIT | BubbleAdvancedTriggered.ON_INDIRECT_HIT | BubbleAdvancedTriggered.ON_SURROUNDING_MATCHED;
		// The editor's cue of what hides under the fog, shown only while editing.
		PopUpsContent.Set(Content.Child<FogEditorEnable>(fog.transform, "EditorCue"), "visualCue", Content.Child(fog.transform, "HiddenCue"));
		Add(10, "Mimetic", BubbleType.SPECIAL, typeof(BubbleMimetic), false).bubblePrefab.triggeredEvent = BubbleAdvancedTriggered.ON_SURROUNDING_MATCHED;
		// The power-ups' bullets (BubbleShooter.GetDataByName); only a level's own colours are dealt, so these come from the buttons.
		Add(20, "Rainbow", BubbleType.POWER_UP, typeof(Bubble), true);
		Add(21, "ColorReplacement", BubbleType.JOKER, typeof(BubbleColorReplacement), true);
		// The fireball burns through what it hits; its bullet shows a flame from its spawn on.
		GameObject flame = Engine.Prefab("FireBallFlame");
		flame.AddComponent<Animator>();
		BubbleData fire = Add(22, "FireBall", BubbleType.POWER_UP, typeof(Bubble), true, typeof(FireBallBulletNew));
		// Not a bubble of the map: where the fireball stops it does not stay (Turns.CreateFocusFromBullet).
		fire.canBeInMap = false;
		LPBulletEffect fx = fire.bubbleBulletPrefab.gameObject.AddComponent<LPBulletEffect>();
		fx.fxData.Add(new LPEffectData { onEvent = LPEffectEvent.SPAWN, prefab = flame.AddComponent<BubbleExplosionFX>() });
		// Ice that shows its cracks: a clip per life left, the whole one on spawn.
		var frost = (BubbleIce)Add(8, "Frost", BubbleType.BLOCKER, typeof(BubbleIce), false).bubblePrefab;
		frost.life = 2;
		frost.spriteRenderer = frost.visual.GetComponent<SpriteRenderer>();
		frost.animator = frost.gameObject.AddComponent<Animator>();
		frost.rewind = Clip("Frost_Whole");
		frost.animClips.Add(new HitAnim { lives = 1, clip = Clip("Frost_Cracked") });
		// A bubble no colour matches; a colour replacement leaves it as it is (not one of the special ids it acts on).
		Add(11, "Stone", BubbleType.SPECIAL, typeof(Bubble), false);
		// Two portals, each the other's exit: the shot goes through, it does not stop on them.
		foreach (int id in new[] { 13, 14 })
		{
			var portal = (BubblePortal)Add(id, "Portal" + id, BubbleType.SPECIAL, typeof(BubblePortal), false).bubblePrefab;
			portal.exitBubblePortalId = 27 - id;
			portal.DoTriggerTurnProccess = false;
			portal.IsSolidToBullet = false;
		}
		LinkCell((BubbleLinked)Add(16, "Linked", BubbleType.SPECIAL, typeof(BubbleLinked), false).bubblePrefab);
		// The star that keeps its (rotating) grid turning.
		var starAuto = (BubbleStarAuto)Add(18, "StarAuto", BubbleType.TARGET, typeof(BubbleStarAuto), false).bubblePrefab;
		starAuto.currentSpeed = 0.5f;
		starAuto.MovementDirection = HexGridRotator.DIRECTION.RIGHT;
		// The page (GameConditionsUI.idPages): two cells that take a colour of the level; a shot of that colour pops it.
		var pages = (BubblePaged)Add(36, "Pages", BubbleType.PUZZLE, typeof(BubblePaged), false).bubblePrefab;
		pages.sprite = pages.visual.GetComponent<SpriteRenderer>();
		Color[] tints = { Color.red, Color.blue, Color.green, Color.yellow, Color.magenta };
		for (int i = 0; i < tints.Length; i++) pages.MetamorphosisSetup.Add(new PageData { BubbleId = i + 1, color = tints[i] });
		pages.getHitEvent = BubbleAdvancedTriggered.ON_DIRECT_HIT;
		LinkCell(pages);
		// A hit on it spins its rotating grid its own way (HexGridRotator reads the override).
		var spinner = Add(19, "Spinner", BubbleType.SPECIAL, typeof(BubbleRotateHexGridEffect), false).bubblePrefab;
		spinner.overridesHexGridRotation = true;
		spinner.hexGridRotationValue = 2f;
		spinner.hexGridRotationDirection = HexGridRotator.DIRECTION.LEFT;
		foreach (BubbleData bd in data.data)
			if (bd.bubbleType == BubbleType.BLOCKER) bd.bubblePrefab.getHitEvent = BubbleAdvancedTriggered.ON_DIRECT_HIT | BubbleAdvancedTriggered.ON_INDIRECT_HIT;
		data.hexGridPrefabs.Add(Grid("HexGrid", typeof(HexGrid)));
		// prefabIdx 1: a grid that spins round its origin when hit.
		var rotator = (HexGridRotator)Grid("HexGridRotator", typeof(HexGridRotator));
		rotator.RotationPerAngle = AnimationCurve.Linear(0f, 1f, 1f, 1f);
		rotator.SpeedPerDistance = AnimationCurve.Linear(0f, 1f, 1f, 1f);
		data.hexGridPrefabs.Add(rotator);
		// The aiming line: a portal's jump takes two of its points, so it gets one more cast than its two bounces.
		data.laserSightConfigData.maxBounces = 3;
		data.NewShooterPrefab = Shooter();
		data.wallPrefab = Wall("Wall");
		// The ceiling takes no bubble into the cells it covers: a shot that reaches it stays on the top row.
		data.wallPrefab.runtimeBlockedHexHoldersScan = true;
		data.wallSidePrefab = Wall("WallSide");
		Engine.RegisterResource("PointsPrefab", Points("PointsPrefab"));
		// Each target kind has its own "+points" pop-up.
		foreach (BubbleData bd in data.data)
			if (bd.bubbleType == BubbleType.TARGET) Engine.RegisterResource("PointsPrefab_" + bd.id, Points("PointsPrefab_" + bd.id));
		GameplayHud.Effects(data);
		return data;
	}

	// A kind of bubble: its map prefab (collider on the rays layer) and, when shot, its bullet and aiming dot prefabs.
	static BubbleData Add(int id, string name, BubbleType type, Type bubbleType, bool bullet, Type bulletType = null)
	{
		var bd = new BubbleData { id = id, descriptiveName = name, bubbleType = type, canBeInMap = true, canBeShoot = bullet };
		GameObject go = Engine.Prefab("Bubble_" + name);
		go.layer = RaysLayer;
		Transform visual = Content.Child<SpriteRenderer>(go.transform, "visual").transform;
		bd.bubblePrefab = (Bubble)go.AddComponent(bubbleType);
		bd.bubblePrefab.visual = visual;
		go.AddComponent<CircleCollider2D>().radius = 0.45f;
		if (bullet)
		{
			GameObject b = Engine.Prefab("Bullet_" + name);
			Transform bv = Content.Child<SpriteRenderer>(b.transform, "visual").transform;
			bd.bubbleBulletPrefab = (BubbleBullet)b.AddComponent(bulletType ?? typeof(BubbleBullet));
			bd.bubbleBulletPrefab.visualRepresentation = bv;
			bd.bubbleBulletPrefab.circleVirtualRadius = 0.5f;
			GameObject dot = Engine.Prefab("Dot_" + name);
			dot.AddComponent<SpriteRenderer>();
			bd.dotPrefab = dot.AddComponent<LaserSightDot>();
			// A shot left at the win goes off as this effect (bonus points).
			GameObject fx = Engine.Prefab("WinEffect_" + name);
			fx.AddComponent<Animator>();
			bd.winBubbleEffect = fx.AddComponent<BubbleExplosionFX>();
			bd.winBubbleEffect.state = "Explosion";
		}
		data.data.Add(bd);
		return bd;
	}

	// The second cell of a two-cell bubble, on the parent's right neighbour: the parent carries it (BubbleLinked).
	static void LinkCell(BubbleLinked parent)
	{
		GameObject go = Content.Child(parent.transform, "cell");
		go.layer = RaysLayer;
		go.transform.localPosition = new Vector3(1f, 0f, 0f);
		Transform visual = Content.Child<SpriteRenderer>(go.transform, "visual").transform;
		var cell = (BubbleLinked)go.AddComponent(parent.GetType());
		cell.visual = visual;
		cell.getHitEvent = parent.getHitEvent;
		cell.parentBubble = parent;
		go.AddComponent<CircleCollider2D>().radius = 0.45f;
		parent.linkedBubbles.Add(cell);
	}

	static HexGrid Grid(string name, Type type)
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		var hg = (HexGrid)go.AddComponent(type);
		hg.nhc = go.AddComponent<NewHexCoords>();
		hg.data = go.AddComponent<HexGridDataComponent>();
		hg.hexGridDisplacementControl = go.AddComponent<HexGridDisplacementControl>();
		// A bubble of this grid that overlaps another grid's bubble is destroyed; the level's objective cells get a
		// marker while free (the effect when they are freed is the HUD's, GameplayHud).
		go.AddComponent<HexGridCollisionHandler>().hexGrid = hg;
		go.AddComponent<SpecialPivotsHandler>().objectivePivotPrefab = Engine.Prefab(name + "ObjectivePivot");
		return hg;
	}

	// The shooter: body (where bullets leave), its chain of reload slots (the loaded bullet, then the next ones).
	static NewShooter Shooter()
	{
		GameObject go = Engine.Prefab("Shooter");
		Transform body = Content.Child(go.transform, "body").transform;
		Transform visual = Content.Child(go.transform, "visual").transform;
		var slots = new NewShooterReloadSlot[3];
		for (int i = 0; i < slots.Length; i++)
		{
			GameObject s = Content.Child(go.transform, "ReloadSlot" + i);
			s.transform.localPosition = new Vector3(-1.2f * i, -0.6f * i, 0f);
			slots[i] = s.AddComponent<NewShooterReloadSlot>();
			if (i > 0) slots[i - 1].nextReloadSlot = slots[i];
		}
		NewShooter ns = go.AddComponent<NewShooter>();
		ns.bulletsProvider = go.AddComponent<NewBulletsProvider>();
		ns.anim = go.AddComponent<Animator>();
		ns.body = body;
		ns.visual = visual;
		ns.reloadSlot = slots[0];
		ns.shooterAnimationInClip = Clip("Shooter_In");
		ns.shooterAnimationOutClip = Clip("Shooter_Out");
		ns.shooterAnimationIdleClip = Clip("Shooter_Idle");
		ns.shooterAnimationOffClip = Clip("Shooter_Off");
		for (int i = 1; i < slots.Length; i++) ns.ReloadSlotsGraphics.Add(Content.Child(go.transform, "SlotGraphic" + i));
		return ns;
	}

	static AnimationClip Clip(string name)
	{
		return new AnimationClip { name = name, length = 0.5f };
	}

	static BShooterWall Wall(string name)
	{
		GameObject go = Engine.Prefab(name);
		go.layer = RaysLayer;
		go.AddComponent<BoxCollider2D>();
		return go.AddComponent<BShooterWall>();
	}

	// The "+points" pop-up: its animation ends after a while and the pop-up goes back to the pool.
	static GameObject Points(string name)
	{
		GameObject go = Engine.Prefab(name);
		Content.Child<TypogenicText>(go.transform, "text");
		var anim = go.AddComponent<Animation>();
		anim.clip = new AnimationClip { name = "Points", length = 2f };
		go.AddComponent<PointsMgr>().anim = anim;
		return go;
	}
}
