// Power-ups, boosters and unlockables as the editor holds them: the BoosterActivator on the BubbleShooter object,
// called as each game starts (before the shooter comes in), the power-up buttons' unlock state, the items the
// first levels unlock, and the item bag (its pop-up group, opened from the map by PopUpManagerItemBag).
using System;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.UI;
using P = PopUpsContent;

public static class ItemsContent
{
	// The boosters switched on in the level confirm pop-up take effect as the game starts.
	public static void Boosters(BubbleShooter main)
	{
		BoosterActivator activator = Content.Child<BoosterActivator>(main.transform);
		main.OnBubbleGameInitializationStart.AddListener(activator.ActivateUsedBoosters);
	}

	// Level i (in map order) unlocks the i-th item: the three power-ups, then the boosters.
	public static void Unlocks(GameLevelsData levels)
	{
		var items = (UnlockableTypes[])Enum.GetValues(typeof(UnlockableTypes));
		for (int i = 0; i < items.Length && i < levels.datas.Count; i++) levels.datas[i].unlocksAtThisLevel.Add(items[i]);
	}

	// A power-up button locked until its level (then three are given once): its lock beside it, the stock display.
	public static void PowerUpSlot(POWERUP_TYPES type, Button button, PowerUpCountDisplay display, Transform canvas)
	{
		UnlockableUIPowerUps u = button.gameObject.AddComponent<UnlockableUIPowerUps>();
		u.typeOfUnlockable = type == POWERUP_TYPES.Fireball ? UnlockableTypes.UNLOCK_POWERUP_FIREBALL
			: type == POWERUP_TYPES.ColorReplacement ? UnlockableTypes.UNLOCK_POWERUP_COLOR_REPLACEMENT : UnlockableTypes.UNLOCK_POWERUP_RAINBOW;
		u.mainAnimator = button.gameObject.AddComponent<Animator>();
		u.mainButtonObject = button;
		u.lockButton = P.Button(type + "Locked", canvas, type + " locked", null, null);
		P.Set(u, "countDisplay", display);
		P.Set(u, "powerAppsNumber", display.itemCountGameObject);
		P.Set(u, "AddPUpsButton", display.plusSignGameObject);
	}

	// The coins the player has, on a buy pop-up (refreshed when they change).
	public static void Coins(Transform parent)
	{
		parent.gameObject.AddComponent<CoinsTextUpdater>().text = P.Text("Coins", parent, "");
	}

	public const string BagGroup = "Popup_item_bag";

	// The bag: a slot per item kind (hidden until BagController fills it with an owned item's icon and amount; a tap
	// opens the item's info), the info pop-up prefab, Close.
	public static void BagPopUp()
	{
		PopUpLayer layer = P.Layer<PopUpLayer>(BagGroup, "Bag");
		BagController bag = P.Ui("Bag", layer.transform).gameObject.AddComponent<BagController>();
		bag.powerup = new List<ItemPowerup>();
		foreach (POWERUP_TYPES t in Enum.GetValues(typeof(POWERUP_TYPES)))
			bag.powerup.Add(new ItemPowerup { powerupType = t, icon = new Texture2D(32, 32), info = Info(t.ToString()) });
		bag.booster = new List<ItemBooster>();
		foreach (BOOSTER_TYPES t in Enum.GetValues(typeof(BOOSTER_TYPES)))
			bag.booster.Add(new ItemBooster { boosterType = t, icon = new Texture2D(32, 32), info = Info(t.ToString()) });
		bag.itemslist = new List<Items>();
		bag.itemobj = P.Ui("Items", bag.transform).gameObject;
		for (int i = 0; i < bag.powerup.Count + bag.booster.Count; i++)
		{
			Transform slot = P.Ui("Slot" + i, bag.itemobj.transform);
			slot.gameObject.AddComponent<Image>();
			slot.gameObject.AddComponent<Button>().onClick.AddPersistentListener(bag, "PopUpItemInfo", i);
			// The amount: child 0 / child 0.
			P.Text("Amount", P.Ui("Badge", slot), "");
			slot.gameObject.SetActive(false);
		}
		bag.popupiteminfo = ItemInfo();
		P.Button("Close", layer.transform, "Close", layer, "BtnClose");
		P.Group(BagGroup, layer);
	}

	// The item info pop-up: icon, text, Exit (its exit clip's end calls DoDestroy; no clips play here, so Exit calls it too).
	static GameObject ItemInfo()
	{
		GameObject go = UnityEngine.StandIn.Engine.Prefab("PopUpItemInfo");
		go.AddComponent<RectTransform>();
		PopUpItemInfoController info = go.AddComponent<PopUpItemInfoController>();
		info.icon = P.Ui("Icon", go.transform).gameObject.AddComponent<Image>();
		info.text = P.Text("Info", go.transform, "");
		info.anim = go.AddComponent<Animator>();
		P.Button("Exit", go.transform, "Exit", info, "Exit").onClick.AddPersistentListener(info, "DoDestroy");
		return go;
	}

	static string Info(string item)
	{
		switch (item)
		{
			case "Rainbow": return "Rainbow: matches any colour.";
			case "Fireball": return "Fireball: burns through every bubble on its way.";
			case "ColorReplacement": return "Colour replacement: recolours the bubbles around where it lands.";
			case "EXTRA_BUBBLES": return "Extra bubbles: more shots in the next level.";
			case "EXTRA_TIME": return "Extra time: more seconds in the next timed level.";
			case "ADD_BUBBLE_SLOT": return "Add bubble slot: one more bubble loaded in the shooter.";
			default: return "Accuracy: a longer laser sight.";
		}
	}

	// On the map: the bag's button and its manager.
	public static void Bag(Transform canvas)
	{
		Transform t = P.Ui("ItemBag", canvas);
		PopUpManagerItemBag m = t.gameObject.AddComponent<PopUpManagerItemBag>();
		m.popUpsAssetObjects = P.AssetObjects(BagGroup);
		P.Layers(m, t);
		P.Button("Bag", canvas, "Bag", m, "ShowPopUpGroup", BagGroup);
	}
}
