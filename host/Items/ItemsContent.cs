// Power-ups, boosters and unlockables as the editor holds them: the BoosterActivator on the BubbleShooter object,
// called as each game starts (before the shooter comes in), the power-up buttons' unlock state, and the items the
// first levels unlock.
using System;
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
}
