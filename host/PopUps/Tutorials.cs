// The guided tutorials as the editor holds them. On the map: the level that unlocks a booster shows that booster's
// guided tutorial once (WorldButton.showGuidedTutorial; the masks are MapPopUps.BoosterTutorial). In play: a tutorial
// pop-up (TutorialPopUpLayer, the level's tutorialPopupId, opened after its target pop-up) whose Close opens its guided
// tutorial the first time: swapping the bullets, and the rainbow aimed off the left wall. Each mask layer places its
// mask by the screen's aspect ratio (CameraAspectRatioSetter, with CommonFlow).
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using UnityEngine;
using P = PopUpsContent;

public static class Tutorials
{
	// Where the rainbow tutorial aims: up and left, off the left wall.
	static readonly Vector3 LookPoint = new Vector3(-4f, 0f, 0f);

	// The guided tutorial of each booster, by the unlock that brings it.
	static readonly Dictionary<UnlockableTypes, MenuTutorialMaskType> boosterTutorials = new Dictionary<UnlockableTypes, MenuTutorialMaskType>
	{
		{ UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES, MenuTutorialMaskType.BOOSTER_01 },
		{ UnlockableTypes.UNLOCK_BOOSTER_ADD_BUBBLE_SLOT, MenuTutorialMaskType.BOOSTER_02 },
		{ UnlockableTypes.UNLOCK_BOOSTER_ACCURACY, MenuTutorialMaskType.BOOSTER_03 }
	};

	/// <summary>A map button: the level that unlocks a booster shows that booster's guided tutorial.</summary>
	public static void Guide(WorldButton button, GameLevelData level)
	{
		foreach (UnlockableTypes unlock in level.unlocksAtThisLevel)
			if (boosterTutorials.ContainsKey(unlock))
			{
				button.showGuidedTutorial = true;
				button.guidedTutorial = boosterTutorials[unlock];
			}
	}

	public const string BallChange = "Popup_Tutorial_BallChange", Rainbow = "Popup_Tutorial_Rainbow";

	/// <summary>The gameplay tutorials: the tutorial pop-ups and their guided groups.</summary>
	public static void Register()
	{
		MaskTutorialNextBullet next = Mask<MaskTutorialNextBullet>(CommonFlowPopUpsManager.MASK_TUTORIAL_BALL_CHANGE, "Tap to swap the bubbles");
		P.Group(CommonFlowPopUpsManager.MASK_TUTORIAL_BALL_CHANGE, next);
		MaskTutorialGameplayPow rainbow = Mask<MaskTutorialGameplayPow>(CommonFlowPopUpsManager.MASK_TUTORIAL_RAINBOW, "Tap to load the rainbow");
		rainbow.powerup = POWERUP_TYPES.Rainbow;
		P.Group(CommonFlowPopUpsManager.MASK_TUTORIAL_RAINBOW, rainbow);
		MaskTutorialBounceWall shoot = Mask<MaskTutorialBounceWall>(CommonFlowPopUpsManager.MASK_TUTORIAL_RAINBOW_SHOOT, "Tap to shoot off the wall");
		shoot.lookPoint = LookPoint;
		P.Group(CommonFlowPopUpsManager.MASK_TUTORIAL_RAINBOW_SHOOT, shoot);

		Teach(BallChange, "Swap the bubbles", TutorialMaskType.BALL_CHANGE);
		Teach(Rainbow, "The rainbow matches any colour", TutorialMaskType.RAINBOW);
	}

	// A tutorial pop-up: its Close opens the guided tutorial once, later it just closes.
	static void Teach(string id, string title, TutorialMaskType type)
	{
		TutorialPopUpLayer t = P.Layer<TutorialPopUpLayer>(id, title);
		t.hasForcedTutorial = t.forceTutorialOneShot = true;
		t.maskTutorialType = type;
		P.Button("Close", t.transform, "Close", t, "ClickClose");
		P.Group(id, t);
	}

	/// <summary>A guided tutorial's mask layer: the mask, placed for portrait phones, and the tap that does its action.</summary>
	static T Mask<T>(string id, string title) where T : MaskTutorialPopUpLayer
	{
		T mask = P.Layer<T>(id, title);
		Position(mask);
		P.Button("Tap", mask.transform, "Tap", mask, "DoTutorialTapAction");
		return mask;
	}

	/// <summary>The mask (the hole over what the tutorial points at), placed for portrait phones.</summary>
	public static void Position(MaskTutorialPopUpLayer mask)
	{
		var band = new AspectRatioData { deviceName = "portrait phones", minAspectRatio = 1.5f, maxAspectRatio = 2.2f };
		band.positionByTransform.Add(new PosByTransform { transform = P.Ui("Mask", mask.transform), pos = new Vector3(0f, -400f, 0f) });
		mask.aspectRatioData.Add(band);
	}

	/// <summary>The aspect ratio setter (the masks read its ratio), built with the persistent CommonFlow; it leaves the cameras as they are.</summary>
	public static void AspectRatio(Transform parent)
	{
		Content.Child<CameraAspectRatioSetter>(parent).aspectRatios = new List<AspectRatioData>
			{ new AspectRatioData { deviceName = "all", minAspectRatio = 0f, maxAspectRatio = 10f, camerasSettings = new List<CameraSettings>() } };
	}
}
