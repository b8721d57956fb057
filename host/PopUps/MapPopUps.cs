// The pop-up groups of the title and the map: loading, exit, the level confirm pop-up with its boosters and the
// booster guided tutorials, buying boosters, power-ups and coins, and the short message pop-ups.
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.UI;
using P = PopUpsContent;

public static class MapPopUps
{
	public static void Register()
	{
		P.Group(CommonFlowPopUpsManager.POPUP_LOADING, P.Layer<PopUpLayer>(CommonFlowPopUpsManager.POPUP_LOADING, "Loading..."));
		ExitGame exit = P.Layer<ExitGame>(CommonFlowPopUpsManager.MASK_TUTORIAL_EXIT_GAME, "Exit the game?");
		P.Button("Exit", exit.transform, "Exit", exit, "OnClickExit");
		P.Button("Close", exit.transform, "Close", exit, "BtnClose");
		P.Group(CommonFlowPopUpsManager.MASK_TUTORIAL_EXIT_GAME, exit);

		PlayLevelFromMapConfirmPopUpLayer confirm = Confirm();
		P.Group(CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM, confirm);
		BoosterTutorial(CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_01, confirm, UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES);
		BoosterTutorial(CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_01B, confirm, UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES);
		BoosterTutorial(CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_02, confirm, UnlockableTypes.UNLOCK_BOOSTER_ADD_BUBBLE_SLOT);
		BoosterTutorial(CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_03, confirm, UnlockableTypes.UNLOCK_BOOSTER_ACCURACY);
		MaskTutorialBoosterNext next = P.Layer<MaskTutorialBoosterNext>("Popup_GuidedTutorial_Booster_Continue", "Now start the level");
		Tutorials.Position(next);
		P.Button("Tap", next.transform, "Play", next, "DoTutorialTapAction");
		P.Group(CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_NEXT, confirm, next);

		PopUpBuyBooster booster = P.Layer<PopUpBuyBooster>(CommonFlowPopUpsManager.POPUP_BUY_BOOSTER, "Buy booster");
		booster.AddBubbleSlotGameObject = P.Text("AddBubbleSlot", booster.transform, "Add bubble slot").gameObject;
		booster.ExtraBubblesGameObject = P.Text("ExtraBubbles", booster.transform, "Extra bubbles").gameObject;
		booster.ExtraTimeGameObject = P.Text("ExtraTime", booster.transform, "Extra time").gameObject;
		booster.LongerLaserSightGameObject = P.Text("Accuracy", booster.transform, "Longer laser sight").gameObject;
		booster.priceText = P.Text("Price", booster.transform, "");
		P.Button("Buy", booster.transform, "Buy", booster, "CheckCoins");
		ItemsContent.Coins(booster.transform);
		P.Button("Close", booster.transform, "Close", booster, "CheckCloseButton");
		P.Group(CommonFlowPopUpsManager.POPUP_BUY_BOOSTER, booster);

		PopUpBuyPowerUp power = P.Layer<PopUpBuyPowerUp>(CommonFlowPopUpsManager.POPUP_BUY_POWERUP, "Buy power-up");
		power.FireballPowerupGameObject = P.Text("Fireball", power.transform, "Fireball").gameObject;
		power.RainbowPowerupGameObject = P.Text("Rainbow", power.transform, "Rainbow").gameObject;
		power.ColorReplacementPowerupGameObject = P.Text("ColorReplacement", power.transform, "Color replacement").gameObject;
		for (int i = 1; i <= 3; i++) P.Button("Pack" + i, power.transform, "Buy pack " + i, power, "BuyPack" + i);
		ItemsContent.Coins(power.transform);
		P.Button("Close", power.transform, "Close", power, "BtnClose");
		P.Group(CommonFlowPopUpsManager.POPUP_BUY_POWERUP, power);
		ItemsContent.BagPopUp();

		// Not enough coins: the coin store (its Escape check knows the prefab as "Popup_buy_sunsets").
		PopUpBuySunsets coins = P.Layer<PopUpBuySunsets>("Popup_buy_sunsets", "Not enough coins");
		for (int i = 1; i <= 5; i++) CoinsPack(coins, "coins_pack_" + i, "Coins" + i);
		P.Button("Close", coins.transform, "Close", coins, "OnClickClose");
		coins.loadingGO = P.Text("Buying", coins.transform, "Buying...").gameObject;
		coins.loadingGO.SetActive(false);
		P.Group(CommonFlowPopUpsManager.POPUP_NEED_SUNSETS, coins);

		PopUpError error = P.Layer<PopUpError>(CommonFlowPopUpsManager.POPUP_ERROR, "Something went wrong");
		P.Button("Close", error.transform, "Close", error, "CheckOnCloseRedirection");
		P.Group(CommonFlowPopUpsManager.POPUP_ERROR, error);
		Message<PopUpLayerOKCancel>(CommonFlowPopUpsManager.POPUP_SUCCESSFUL, "Purchase successful");
		// No lives left: ask friends for some (the asking pop-up) or close.
		PopUpAddLifes noLives = Message<PopUpAddLifes>(CommonFlowPopUpsManager.POPUP_USING_SUNSETS, "No lives left");
		P.Button("Ask", noLives.transform, "Ask friends", noLives, "GoTo", CommonFlowPopUpsManager.POPUP_BUY_LIVES);
		Message<PopUpLayerOKCancel>(CommonFlowPopUpsManager.POPUP_VIDEO, "Watch a video");
		PopUpAskLives lives = Message<PopUpAskLives>(CommonFlowPopUpsManager.POPUP_BUY_LIVES, "Ask friends for lives");
		P.Button("Ask", lives.transform, "Ask", lives, "AskForLivesFB");
	}

	// A coins pack's button: labelled with its coins (from the config), and its price (once the store lists the products).
	static void CoinsPack(PopUpBuySunsets coins, string localID, string name)
	{
		ButtonPurchase b = P.Button<ButtonPurchase>(name, coins.transform, "", coins, "Buy", localID);
		b.localID = localID;
		b.amountCoins = b.GetComponentInChildren<Text>();
		b.price = P.Text("Price", b.transform, "");
	}

	/// <summary>A message pop-up with a Close button.</summary>
	static T Message<T>(string id, string title) where T : PopUpLayer
	{
		T layer = P.Layer<T>(id, title);
		P.Button("Close", layer.transform, "Close", layer, "BtnClose");
		P.Group(id, layer);
		return layer;
	}

	// The level confirm pop-up: the goal (localized by the level's condition), its condition, three stars, the
	// boosters and Play / Close.
	static PlayLevelFromMapConfirmPopUpLayer Confirm()
	{
		var c = P.Layer<PlayLevelFromMapConfirmPopUpLayer>(CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM, null);
		c.nextLevel = "Gameplay_dyn";
		c.localizationLevelInfo = P.Localized(P.Text("Goal", c.transform, ""), "");
		P.Set(c, "TargetText", P.Text("Target", c.transform, ""));
		for (int i = 1; i <= 3; i++) c.stars.Add(P.Text("Star" + i, c.transform, "*").transform);
		Transform boosters = P.Ui("Boosters", c.transform);
		Booster(c, boosters, "ExtraBubbles", BOOSTER_TYPES.EXTRA_BUBBLES, UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES);
		Booster(c, boosters, "ExtraTime", BOOSTER_TYPES.EXTRA_TIME, UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES);
		Booster(c, boosters, "AddBubbleSlot", BOOSTER_TYPES.ADD_BUBBLE_SLOT, UnlockableTypes.UNLOCK_BOOSTER_ADD_BUBBLE_SLOT);
		Booster(c, boosters, "Accuracy", BOOSTER_TYPES.ACCURACY, UnlockableTypes.UNLOCK_BOOSTER_ACCURACY);
		P.Button("Play", c.transform, "Play", c, "OnClickPlay");
		P.Button("Close", c.transform, "Close", c, "BtnClose");
		SocialContent.Leaderboard(c.transform);
		return c;
	}

	// A booster slot (animated by its unlock state): its button selects the booster (or offers to buy one), a lock,
	// the count, the selected mark, the "add more" mark.
	static void Booster(PlayLevelFromMapConfirmPopUpLayer c, Transform parent, string name, BOOSTER_TYPES type, UnlockableTypes unlock)
	{
		Transform slot = P.Ui(name + "Slot", parent);
		UnlockableUIBooster u = slot.gameObject.AddComponent<UnlockableUIBooster>();
		u.plPopUp = c;
		u.bType = type;
		u.typeOfUnlockable = unlock;
		u.mainAnimator = slot.gameObject.AddComponent<Animator>();
		u.mainButtonObject = P.Button(name, slot, name, u, "OnClickBooster");
		u.lockButton = P.Button("Locked", slot, "locked", null, null);
		u.numberOfUnitsText = P.Text("Count", slot, "0");
		u.selectedBoosterGO = P.Text("Selected", slot, "selected").gameObject;
		u.selectedBoosterGO.SetActive(false);
		u.addMoreGO = P.Text("AddMore", slot, "+").gameObject;
	}

	// A booster guided tutorial: the confirm pop-up under a mask whose tap selects that booster.
	static void BoosterTutorial(string id, PlayLevelFromMapConfirmPopUpLayer confirm, UnlockableTypes type)
	{
		MaskTutorialBooster mask = P.Layer<MaskTutorialBooster>(id, "Tap the booster");
		mask.boosterType = type;
		Tutorials.Position(mask);
		P.Button("Tap", mask.transform, "Booster", mask, "DoTutorialTapAction");
		P.Group(id, confirm, mask);
	}
}
