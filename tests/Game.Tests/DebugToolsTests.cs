using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.CYNORIX.AssetObjects;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The debug tools, cheats, scratch scripts and visual helpers, each placed on objects as a scene would hold them.
public class DebugToolsTests
{
	static PersistentDataSystem Data { get { return SingletonGameObject<PersistentDataSystem>.Instance; } }

	// The boot's console keeps the last 25 log lines; F1 shows it, then full screen, then hides it; its Clear empties it.
	// FPS draws the frame rate, DisplayFPS writes it and the lowest of the last frames.
	[Fact]
	public void ConsoleShowsTheRecentLogLinesAndFpsTheFrameRate()
	{
		Player.NewGame();
		for (int i = 0; i < 30; i++) Debug.Log("line " + i);
		Assert.DoesNotContain("gui window", Commands.Look());
		string look = Commands.Run("key F1");
		Assert.Contains("gui window ------GAME-CONSOLE------", look);
		Assert.Contains("gui label line 29", look);
		Assert.DoesNotContain("gui label line 4\n", look);
		Assert.Contains("gui label line 5\n", look);
		Commands.Run("key F1");
		Assert.Equal(Console.Mode.FullScreen, Object.FindObjectOfType<Console>().mode);
		Commands.Run("click gui Clear");
		Assert.DoesNotContain("gui label line", Commands.Look());
		Commands.Run("key F1");
		Assert.DoesNotContain("gui window", Commands.Look());

		var go = new GameObject("Fps", typeof(FPS));
		DisplayFPS display = go.AddComponent<DisplayFPS>();
		display.label = go.AddComponent<TextMesh>();
		display.lowerFps = new GameObject("Lower").AddComponent<TextMesh>();
		Commands.Run("wait 0.5");
		Assert.Contains("gui label 60\n", Commands.Look());
		Assert.Equal(((int)(1d / Time.deltaTime)).ToString(), display.label.text);
		Assert.Equal(display.label.text, display.lowerFps.text);
	}

	// Cheats sets lives and coins on start; CheatsManager's keypad picks the coins cheat and adds or removes one, never
	// below zero; TempPruebaBoosters switches boosters on and BoosterActivator uses them (a unit of stock, one more slot).
	[Fact]
	public void CheatsSetCoinsAndLivesAndKeysChangeThem()
	{
		Player.NewGame();
		Data.SetLives(1);
		new GameObject("Cheats").AddComponent<Cheats>();
		new GameObject("CheatsManager").AddComponent<CheatsManager>();
		Commands.Run("wait 0.1");
		Assert.Equal(5, Data.GetLives());
		Assert.Equal(10000, Data.GetCoins());
		Assert.Contains("Cheat:SUNSETS", Player.Logged(() => Commands.Run("key Keypad2")));
		Commands.Run("key Keypad6");
		Assert.Equal(10001, Data.GetCoins());
		Data.SetCurrencyAmount(0);
		Commands.Run("key Keypad3");
		Assert.Equal(0, Data.GetCoins());
		Assert.Contains("Cheat:NONE", Player.Logged(() => Commands.Run("key Keypad1")));
		Commands.Run("key Keypad6");
		Assert.Equal(0, Data.GetCoins());

		Data.SetBoosterAmount(BOOSTER_TYPES.ADD_BUBBLE_SLOT, 1);
		int slots = BubbleShooter.Instance.shootersReloadSlots;
		var boosters = new GameObject("Boosters", typeof(BoosterActivator));
		boosters.AddComponent<TempPruebaBoosters>().addBubbleSlot = true;
		Commands.Run("wait 0.1");
		Assert.Equal(slots + 1, BubbleShooter.Instance.shootersReloadSlots);
		Assert.Equal(0, Data.GetBoosterAmount(BOOSTER_TYPES.ADD_BUBBLE_SLOT));
	}

	// CheatsPowerups, beside the BubbleShooter, puts every power-up back to 9 after a shot.
	[Fact]
	public void CheatsPowerupsRefillAfterAShot()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		BubbleShooter.Instance.gameObject.AddComponent<CheatsPowerups>();
		Commands.Run("shoot 360 900");
		Assert.Equal(9, Data.GetPoweUpAmount(POWERUP_TYPES.Fireball));
		Assert.Equal(9, Data.GetPoweUpAmount(POWERUP_TYPES.ColorReplacement));
		Assert.Equal(9, Data.GetPoweUpAmount(POWERUP_TYPES.Rainbow));
	}

	// The scratch scripts: TestRegex turns prices into numbers (A, I; the currency before or after the number), TestWWW
	// checks its URL (Z; no server answers it), TestDimension follows the saved dimension, testcode turns the UVs,
	// MainSceneTest opens its pop-up (Space), Example's OnGUI buttons reach Umeng, Test schedules a notification.
	[Fact]
	public void ScratchScriptsDoWhatTheirCodeDoes()
	{
		Player.NewGame();
		var go = new GameObject("Scratch");
		go.AddComponent<TestRegex>().testSubjects = new[] { "4.99 USD", "$1.25" };
		go.AddComponent<TestWWW>();
		TestDimension dimension = go.AddComponent<TestDimension>();
		Mesh mesh = new Mesh { uv = new[] { new Vector2(1, 0) } };
		float since = Time.time;
		go.AddComponent<testcode>().DeckMeshFilder = go.AddComponent<MeshFilter>();
		go.GetComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<Example>();
		go.AddComponent<Test>().PushInFiveSeconds();
		Data.SetPlayerDimension("Tester");
		Assert.Contains("4.99\n1.25\n", Player.Logged(() => Commands.Run("key A")));
		Assert.Contains("4.99\n", Player.Logged(() => Commands.Run("key I")));
		Assert.Contains("Connected: False", Player.Logged(() => Commands.Run("key Z")));
		Assert.Equal("Tester", dimension.Dimension);
		Vector2 turned = Quaternion.Euler(0, 0, -90 * (Time.time - since)) * new Vector3(1, 0, 0);
		Assert.True((turned - mesh.uv[0]).magnitude < 0.01f, "the UVs turned -90 degrees a second");
		Assert.Contains("clicked gui StartLevel", Commands.Run("click gui StartLevel"));

		// MainSceneTest's own scene: a pop-ups manager holding the confirm pop-up under the name it asks for.
		MainSceneTest main = null;
		Engine.Build(() =>
		{
			main = new GameObject("MainSceneTest").AddComponent<MainSceneTest>();
			main.buttonsAnimator = main.gameObject.AddComponent<Animator>();
			main.pm = new GameObject("TestPopUps").AddComponent<PopUpsManager>();
			main.pm.popUpsAssetObjects = new List<AssetObject> { new AssetObject { assetName = "POPUP_PLAYLEVELFROMMAP_CONFIRM", path = PopUpsContent.Path + CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM } };
			PopUpsContent.Layers(main.pm, PopUpsContent.Canvas("Canvas", main.pm.transform));
		});
		BubbleShooter.Instance.levelFileName = "Level_01";
		Assert.Contains("pop-ups TestPopUps: " + CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM, Commands.Run("key Space"));
		Assert.Empty(Engine.Exceptions);
	}

	// Camera helpers: the aspect-ratio setter picks the entry for the screen (720x1280: 1.78) and sets the camera, moves,
	// switches and loads what it lists; the width control fits the viewport and the distance; a canvas gets its camera
	// by name; the sort mode is set; a billboard faces the camera's view plane; FogSetup puts its fog in the render
	// settings; AnimationToTarget places by the same ratio, plays, and ends once its clip has played through.
	[Fact]
	public void CameraHelpersFollowTheScreenAndTheCamera()
	{
		Player.NewGame();
		Camera cam = new GameObject("HelperCamera").AddComponent<Camera>();
		cam.transform.rotation = Quaternion.Euler(10, 20, 0);
		Transform moved = new GameObject("Moved").transform;
		GameObject hidden = new GameObject("Hidden");
		var ratios = new GameObject("Ratios", typeof(RectTransform));
		var wide = new AspectRatioData { minAspectRatio = 0.5f, maxAspectRatio = 1.5f, camerasSettings = new List<CameraSettings>() };
		var tall = new AspectRatioData { minAspectRatio = 1.5f, maxAspectRatio = 2f, camerasSettings = new List<CameraSettings> { new CameraSettings { camera = cam, cameraSize = 7, cameraPos = new Vector3(1, 2, -10) } } };
		tall.positionByTransform.Add(new PosByTransform { transform = moved, pos = new Vector3(3, 4, 0) });
		tall.activations.Add(new TransformActive { transform = hidden.transform, activation = false });
		tall.resourcesPrefabs.Add(new AssetObject { assetName = "PointsPrefab", path = "PointsPrefab" });
		ratios.SetActive(false);
		ratios.AddComponent<CameraAspectRatioSetter>().aspectRatios = new List<AspectRatioData> { wide, tall };
		ratios.SetActive(true);
		Assert.Equal(7f, cam.orthographicSize);
		Assert.Equal(new Vector3(1, 2, -10), cam.transform.position);
		Assert.Equal(new Vector3(3, 4, 0), moved.localPosition);
		Assert.False(hidden.activeSelf);
		Assert.NotNull(GameObject.Find("PointsPrefab(Clone)"));

		var canvas = new GameObject("HelperCanvas").AddComponent<Canvas>();
		var helpers = new GameObject("Helpers");
		helpers.SetActive(false);
		AssignCameraByNameToCanvas assign = helpers.AddComponent<AssignCameraByNameToCanvas>();
		assign.canvas = canvas;
		assign.cameraName = "HelperCamera";
		CameraTransparencySortMode sort = helpers.AddComponent<CameraTransparencySortMode>();
		sort.camera = cam;
		sort.transparencySortMode = TransparencySortMode.Orthographic;
		CameraWidthControl width = helpers.AddComponent<CameraWidthControl>();
		PopUpsContent.Set(width, "myCamera", cam);
		helpers.AddComponent<CameraFacingBillboard>().m_Camera = cam;
		FogSetup fog = helpers.AddComponent<FogSetup>();
		fog.ActivateFog = true;
		fog.LinearFogEnd = 0.8f;
		helpers.SetActive(true);
		Commands.Run("wait 0.1");
		Assert.Same(cam, canvas.worldCamera);
		Assert.Equal(TransparencySortMode.Orthographic, cam.transparencySortMode);
		// Letterboxed to the 640x320 design: the screen's aspect over the design's.
		Assert.Equal(new Rect(0, 0, 1, (720 / 1280f) / (640 / 320f)), cam.rect);
		Assert.Equal(-9f * 1280 / 720 / (2 * Mathf.Tan(0.5f * cam.fieldOfView * Mathf.Deg2Rad)), cam.transform.position.z, 3);
		Assert.True(Vector3.Angle(-cam.transform.forward, helpers.transform.forward) < 0.1f, "faces the camera's view plane");
		Assert.True(RenderSettings.fog);
		Assert.Equal(0.8f, RenderSettings.fogEndDistance);

		var animated = new GameObject("ToTarget", typeof(RectTransform));
		AnimationToTarget toTarget = animated.AddComponent<AnimationToTarget>();
		toTarget.myAnimator = animated.AddComponent<Animator>();
		var place = new AspectRatioData { minAspectRatio = 1.5f, maxAspectRatio = 2f };
		place.positionByTransform.Add(new PosByTransform { transform = animated.transform, pos = new Vector3(5, 6, 0) });
		toTarget.aspectRatioData.Add(place);
		bool finished = false;
		toTarget.OnAnimationFinished += a => finished = true;
		toTarget.StartAnimation();
		Assert.Equal(new Vector3(5, 6, 0), ((RectTransform)animated.transform).anchoredPosition3D);
		Assert.True(toTarget.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Play"));
		Commands.Run("wait 1.2");
		Assert.True(finished);
		Assert.True(animated == null);
		Assert.Empty(Engine.Exceptions);
	}

	// Transform helpers: FixedAngle holds its angles, the shadow follows x, SpinAroundAxis spins on its own, the tilt
	// turns towards the device's tilt, ParabolToPosition flies to its target and says so, the controlled rotation eases
	// up to its speed and brakes, the UI gradient colours its quad from bottom to top.
	[Fact]
	public void TransformHelpersMoveAsTheirCodeComputes()
	{
		Player.NewGame();
		float since = Time.time;
		var fixedAngle = new GameObject("Fixed").AddComponent<FixedAngle>();
		fixedAngle.rotation = new Vector3(0, 0, 30);
		Transform followed = new GameObject("Followed").transform;
		followed.position = new Vector3(4, 9, 0);
		var shadow = new GameObject("Shadow").AddComponent<shadowfollower>();
		shadow.transform.position = new Vector3(0, -1, 0);
		shadow.Follower = followed;
		var spin = new GameObject("Spin").AddComponent<SpinAroundAxis>();
		spin.uiText = PopUpsContent.Text("Drag", new GameObject("SpinCanvas", typeof(RectTransform)).transform, "");
		spin.rotateOnItsOwn = true;
		spin.axis = Vector3.forward;
		spin.rotationSpeed = 90;
		var tilt = new GameObject("Tilt").AddComponent<TiltWithAccelerometer>();
		Engine.SetAttitude(Quaternion.Euler(0, 0, 40));
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(0, 5, 0);
		var flight = new GameObject("Flight").AddComponent<ParabolToPosition>();
		flight.target = target;
		flight.maxVelocity = 0.5f;
		flight.gravity = 0;
		flight.accelerationCurve = AnimationCurve.Linear(0, 1, 1, 1);
		bool arrived = false;
		flight.OnArrivedToPosition += p => arrived = true;
		flight.StartMovement();
		var rotation = new GameObject("Rotation").AddComponent<AnimationControlledRotation>();
		rotation.easeIn = AnimationCurve.Linear(0, 0, 0.5f, 1);
		rotation.easeOut = AnimationCurve.Linear(0, 1, 0.5f, -0.1f);
		rotation.maxSpeed = 180;
		rotation.StartToRotate();
		Image image = PopUpsContent.Ui("Gradient", spin.uiText.transform.parent).gameObject.AddComponent<Image>();
		global::Gradient gradient = image.gameObject.AddComponent<global::Gradient>();
		gradient.topColor = Color.red;
		gradient.bottomColor = Color.blue;

		Commands.Run("wait 1");
		Assert.Equal(30f, fixedAngle.transform.eulerAngles.z, 2);
		Assert.Equal(new Vector3(4, -1, 0), shadow.transform.position);
		// The axis form of RotateAround turns by radians.
		Assert.Equal(Quaternion.AngleAxis(90 * (Time.time - since) * Mathf.Rad2Deg, Vector3.forward).eulerAngles.z, spin.transform.eulerAngles.z, 0);
		Assert.Equal("0", spin.uiText.text);
		Assert.True(tilt.transform.eulerAngles.y > 1 && tilt.transform.eulerAngles.y <= 10.01f, "turned right, at most maxAngle");
		Assert.True(arrived);
		Assert.Equal(target.position, flight.transform.position);
		Assert.Equal(180f, rotation.currentSpeed);
		rotation.StartToBrake();
		Commands.Run("wait 1");
		Assert.True(rotation.currentSpeed <= 0);
		UIVertex[] quad = Engine.Mesh(image);
		Assert.Equal((Color32)Color.blue, quad[0].color);
		Assert.Equal((Color32)Color.red, quad[1].color);
		Assert.Empty(Engine.Exceptions);
	}

	// Animation helpers: AnimationInOut plays its in and out clips; the loopers jump their state or clip to a point;
	// the animation event plays its listed state; the booster animation plays "Main" and goes after its seconds.
	[Fact]
	public void AnimationHelpersPlayWhatTheyName()
	{
		Player.NewGame();
		var go = new GameObject("Animated");
		AnimationInOut inOut = go.AddComponent<AnimationInOut>();
		inOut.animation = go.AddComponent<Animation>();
		inOut.InAnimation = new AnimationClip { name = "In", length = 1 };
		inOut.OutAnimation = new AnimationClip { name = "Out", length = 2 };
		inOut.animation.AddClip(inOut.InAnimation, "In");
		inOut.animation.AddClip(inOut.OutAnimation, "Out");
		inOut.DoIn();
		Assert.True(inOut.animation.IsPlaying("In"));
		inOut.DoOut();
		Assert.True(inOut.animation.IsPlaying("Out"));
		inOut.animation.clip = inOut.OutAnimation;
		LegacyAnimationLooper legacy = go.AddComponent<LegacyAnimationLooper>();
		legacy.myAnimation = inOut.animation;
		legacy.loopTo = 0.5f;

		var other = new GameObject("Animator");
		AnimationLooper looper = other.AddComponent<AnimationLooper>();
		looper.myAnimator = other.AddComponent<Animator>();
		looper.myAnimator.Play("Idle");
		looper.loopTo = 0.25f;
		AnimatorEventControl events = other.AddComponent<AnimatorEventControl>();
		Animator target = new GameObject("EventTarget").AddComponent<Animator>();
		events.animationEvents.Add(new AnimEventDefinition { animatedObject = target, state = "Jump" });
		OnBoosterActiveAnimation booster = new GameObject("Booster").AddComponent<OnBoosterActiveAnimation>();
		booster.myAnimator = booster.gameObject.AddComponent<Animator>();
		booster.seconds = 0.5f;
		booster.StartAnimation();
		Engine.Frame();
		events.AnimationEvent(0);
		Assert.Equal(0.5f, inOut.animation["Out"].normalizedTime, 2);
		Assert.True(looper.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
		Assert.Equal(0.25f, looper.myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime, 2);
		Assert.True(target.GetCurrentAnimatorStateInfo(0).IsName("Jump"));
		Assert.True(booster.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Main"));
		Commands.Run("wait 0.5");
		Assert.True(booster == null);
		Assert.Empty(Engine.Exceptions);
	}
}
