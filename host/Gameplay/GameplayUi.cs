// The gameplay scene's own objects as the editor holds them: the UIGamePlay prefab (score bar, condition widgets,
// power-up buttons and the pause button with their pop-up managers), the mascot and backdrop prefabs that
// DynamicLevelLoader places, and the win party. Registered as Resources "Gameplay/<name>".
using System.Collections.Generic;
using com.CYNORIX.AssetObjects;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using P = PopUpsContent;

public static class GameplayUi
{
	public const string Path = "Gameplay/";

	/// <summary>An AssetObject for the gameplay prefab registered under name.</summary>
	public static AssetObject Asset(string name)
	{
		return new AssetObject { assetName = name, path = Path + name };
	}

	public static void Register()
	{
		Engine.RegisterResource(Path + "UIGamePlay", UiPrefab());
		Engine.RegisterResource(Path + "Character", Character());
		GameObject backdrop = Engine.Prefab("Backdrop");
		backdrop.AddComponent<SpriteRenderer>();
		Engine.RegisterResource(Path + "Backdrop", backdrop);
	}

	// The mascot: its Animator and state machine (CharacterAnimationHandler; the lose pop-up shows a copy). The controller's
	// states carry the tags the handler reads; the mascot comes in (4 s), then idles; each trigger leads to its state, the
	// short ones go back to idle by themselves, IDLE brings it back from the others.
	static GameObject Character()
	{
		GameObject go = Engine.Prefab("Character");
		go.AddComponent<StateMachine>();
		Animator anim = go.AddComponent<Animator>();
		go.AddComponent<CharacterAnimationHandler>().anim = anim;
		var c = new RuntimeAnimatorController { name = "Character" };
		c.AddState("In", null, 4f, "Idle");
		c.AddState("Idle", "IDLE", 2f);
		c.AddState("Attention", "GET_ATTEMPTION", 2f, "Idle");
		c.AddState("PowerUp", "POWER_UP", 1f, "Idle");
		c.AddState("Nervous", "NERVUS", 2f, "Idle");
		c.AddState("Win", "WIN", 2f);
		c.AddState("Lose", "LOSE", 2f);
		c.AddTrigger("IDLE", "Idle", "Attention", "PowerUp", "Nervous", "Win", "Lose");
		foreach (string[] t in new[] { new[] { "ATTENTION", "Attention" }, new[] { "POW", "PowerUp" }, new[] { "Nervous", "Nervous" },
			new[] { "WIN", "Win" }, new[] { "LOSE", "Lose" } })
			c.AddTrigger(t[0], t[1]);
		anim.runtimeAnimatorController = c;
		return go;
	}

	// The in-game UI. Its root carries the ClosablePopsUpMgr whose buttons GamePlayScene turns on and off.
	static GameObject UiPrefab()
	{
		GameObject go = Engine.Prefab("UIGamePlay");
		go.AddComponent<RectTransform>();
		Transform canvas = P.Canvas("Canvas", go.transform);
		ScoreBar(go, canvas);
		Conditions(canvas);
		GameplayHud.Add(canvas);
		CreatePowerUp creator = P.Ui("PowerUps", canvas).gameObject.AddComponent<CreatePowerUp>();
		foreach (POWERUP_TYPES t in new[] { POWERUP_TYPES.Rainbow, POWERUP_TYPES.Fireball, POWERUP_TYPES.ColorReplacement })
			PowerUp(t, creator, canvas);
		PopUpManagerPauseGame pause = Manager<PopUpManagerPauseGame>("PauseManager", canvas, GamePopUps.Pause);
		pause.PauseParent = P.Ui("PauseParent", canvas);
		P.Button("Pause", canvas, "Pause", pause, "ShowPopUpGroup", GamePopUps.Pause);
		go.AddComponent<ClosablePopsUpMgr>();
		return go;
	}

	// On the root: GameResultConfirm.Retry finds it there.
	static void ScoreBar(GameObject root, Transform canvas)
	{
		ScoreBarMgr bar = root.AddComponent<ScoreBarMgr>();
		Transform holder = P.Ui("ScoreBar", canvas);
		bar.anim = P.Ui("Bar", holder).gameObject.AddComponent<Animator>();
		// The bar's state is scrubbed by the script (Play at a normalized time); it does not play by itself.
		bar.anim.speed = 0f;
		// A star lights up (and stays lit) as the bar passes it; it goes out on a retry.
		var lit = new AnimationClip { name = "Stars_Progress", length = 0.5f, wrapMode = WrapMode.ClampForever };
		var back = new AnimationClip { name = "Stars_Retrun", length = 0.3f };
		for (int i = 1; i <= 3; i++)
		{
			Animation star = P.Ui("Star" + i, holder).gameObject.AddComponent<Animation>();
			star.AddClip(lit, lit.name);
			star.AddClip(back, back.name);
			bar.Stars.Add(star);
		}
		bar.audioPlayer = bar.gameObject.AddComponent<PlayAudioFromAnimMultiple>();
		bar.audioPlayer.audioClips = new[] { new AudioClip { name = "score_star_1" }, new AudioClip { name = "score_star_2" }, new AudioClip { name = "score_star_3" } };
	}

	// One widget prefab per kind of condition; GameConditionsUI places the level's widgets under the top bar.
	static void Conditions(Transform canvas)
	{
		GameConditionsUI ui = P.Ui("GameConditions", canvas).gameObject.AddComponent<GameConditionsUI>();
		ui.menuUpLeft = P.Ui("TopLeft", ui.transform).gameObject;
		ui.menuUpRight = P.Ui("TopRight", ui.transform).gameObject;
		P.Set(ui, "visualProgressParent1", P.Ui("Goals", ui.menuUpLeft.transform));
		P.Set(ui, "visualProgressParent2", P.Ui("Goals2", ui.menuUpRight.transform));
		foreach (string kind in new[] { "clearTop", "score", "freeStar", "freeRose", "snowGlobes", "time", "pages" })
		{
			GameObject w = Engine.Prefab(char.ToUpper(kind[0]) + kind.Substring(1) + "Goal");
			w.AddComponent<RectTransform>();
			GameConditionsVisualProgress vp = w.AddComponent<GameConditionsVisualProgress>();
			vp.text = P.Text("Value", w.transform, "");
			vp.targetBoingAnimation = w.AddComponent<Animation>();
			vp.targetBoingAnimation.clip = new AnimationClip { name = "Boing", length = 0.3f };
			P.Set(ui, kind + "VisualPrefab", vp);
		}
	}

	// A power-up button: its count display, and its manager (uses one from stock or opens the buy pop-up).
	static void PowerUp(POWERUP_TYPES type, CreatePowerUp creator, Transform canvas)
	{
		PopUpManagerPowerupGameplay m = Manager<PopUpManagerPowerupGameplay>(type + "Manager", canvas,
			CommonFlowPopUpsManager.POPUP_BUY_POWERUP, CommonFlowPopUpsManager.POPUP_NEED_SUNSETS,
			CommonFlowPopUpsManager.POPUP_SUCCESSFUL, CommonFlowPopUpsManager.POPUP_ERROR);
		m.powerup = type;
		m.buyPowerupPopUpGroup = CommonFlowPopUpsManager.POPUP_BUY_POWERUP;
		m.powerUpCreator = creator;
		Button b = P.Button(type.ToString(), canvas, type.ToString(), m, "CheckPowerupAmount");
		m.display = P.Ui(type + "Count", canvas).gameObject.AddComponent<PowerUpCountDisplay>();
		m.display.plusSignGameObject = P.Text("Plus", m.display.transform, "+").gameObject;
		m.display.itemCountGameObject = P.Ui("Count", m.display.transform).gameObject;
		m.display.itemCountText = m.display.itemCountGameObject.AddComponent<Text>();
		ItemsContent.PowerUpSlot(type, b, m.display, canvas);
	}

	// A pop-up manager with its groups, main layer and placeholder.
	static T Manager<T>(string name, Transform canvas, params string[] groups) where T : PopUpsManager
	{
		Transform t = P.Ui(name, canvas);
		T m = t.gameObject.AddComponent<T>();
		m.popUpsAssetObjects = P.AssetObjects(groups);
		P.Layers(m, t);
		return m;
	}

	// The win party and its fireworks, which remove themselves after a while.
	public static WinPartyObjectHandler Party(string name)
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<ParticleSystem>();
		return go.AddComponent<WinPartyObjectHandler>();
	}

	public static List<DynamicLevelLoaderData> Entries(Transform parent, params string[] names)
	{
		var list = new List<DynamicLevelLoaderData>();
		foreach (string n in names) list.Add(new DynamicLevelLoaderData { parent = parent, asset = Asset(n) });
		return list;
	}
}
