using System.Linq;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player;

// Power-ups, boosters, unlocks, spending coins and the item bag, as a player meets them.
public class ItemTests
{
	static PersistentDataSystem Pds { get { return SingletonGameObject<PersistentDataSystem>.Instance; } }

	static HexGrid Grid { get { return BubbleShooter.Instance.level.hexGrids[0]; } }

	static int Id(int q, int r)
	{
		Bubble b = Grid.nhc.GetBubbleFromHexCoord(new BSHexCoord(q, r));
		return b == null ? 0 : b.bubbleId;
	}

	// Shot up through level 1 (columns 4..5), the fireball burns the bubbles it passes up to the ceiling and leaves
	// no bubble of its own; the stock it took stays taken after a restart.
	[Fact]
	public void FireballBurnsItsWayAndIsGone()
	{
		Player.NewGame();
		Pds.SetPowerUpAmount(POWERUP_TYPES.Fireball, 1);
		Pds.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_FIREBALL, true);
		Player.StartLevel("Level_01");
		Assert.Contains("+ shooter 22:FireBall, ", Commands.Run("click Fireball"));
		Shoot(Cell(4, -2));
		Assert.Equal(0, Id(4, -2));
		Assert.Equal(0, Id(4, -3));
		Assert.DoesNotContain("FireBall", Commands.Look());
		Assert.Empty(Engine.Exceptions);
		Content.Start(1);
		Assert.Equal(0, Pds.GetPoweUpAmount(POWERUP_TYPES.Fireball));
	}

	// Level 3 unlocks it with three: shot under the mixed bottom rows, it turns the plain bubbles around where it lands
	// (two steps deep) into one colour and leaves no bubble of its own; a shot of that colour then pops them.
	[Fact]
	public void ColorReplacementRecoloursAroundWhereItLands()
	{
		Player.NewGame();
		Pds.metodoChorraParaUnlockButton("Level_02");
		Player.StartLevel("Level_03");
		Assert.Contains("+ shooter 21:ColorReplacement, ", Commands.Run("click ColorReplacement"));
		string said = Shoot(Cell(6, -6));
		int colour = Id(6, -5);
		int[] around = { Id(4, -5), Id(5, -5), Id(7, -5), Id(4, -4), Id(5, -4), Id(6, -4) };
		Assert.All(around, id => Assert.Equal(colour, id));
		Assert.Contains(" 6,-5=" + colour + ":", said);
		Assert.DoesNotContain("ColorReplacement", Commands.Look().Split("\ngrid ")[1]);
		Assert.Equal(2, Pds.GetPoweUpAmount(POWERUP_TYPES.ColorReplacement));
		if (BubbleShooter.Instance.newShootersManager.currentShooter.selectedBubble.bubbleId != colour) Swap();
		Shoot(Cell(6, -6));
		Assert.All(new[] { Id(6, -5), Id(4, -5), Id(7, -5), Id(4, -4), Id(6, -4) }, id => Assert.Equal(0, id));
		Assert.Empty(Engine.Exceptions);
	}

	// None in stock: the button opens the buy pop-up; pack 1 (vcp_pwup_pack1: 6 coins, 1 item) takes the coins and
	// the button shows the one bought.
	[Fact]
	public void BuyPopUpSellsAPackForCoins()
	{
		Player.NewGame();
		Pds.SetCurrencyAmount(10);
		Pds.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_FIREBALL, true);
		Player.StartLevel("Level_01");
		Assert.Contains("Popup_buy_PowerUp(Clone)", Commands.Run("click Fireball"));
		Assert.Contains("+ pop-ups FireballManager: Popup_Successful(Clone)", Commands.Run("click Pack1"));
		Assert.Contains("Canvas/FireballCount/Count \"1\"\n", Commands.Look());
		Assert.Equal(4, Pds.GetCoins());
		Assert.Equal(1, Pds.GetPoweUpAmount(POWERUP_TYPES.Fireball));
		Assert.Empty(Engine.Exceptions);
	}

	// Too few coins: nothing is taken and the coin store opens.
	[Fact]
	public void BuyPopUpRefusesWhenCoinsAreShort()
	{
		Player.NewGame();
		Pds.SetCurrencyAmount(5);
		Pds.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_RAINBOW, true);
		Player.StartLevel("Level_01");
		Assert.Contains("Canvas/RainbowCount/Plus \"+\"\n", Commands.Look());
		Commands.Run("click Rainbow");
		Assert.Contains("+ pop-ups RainbowManager: Popup_buy_sunsets(Clone)", Commands.Run("click Pack1"));
		Assert.Equal(5, Pds.GetCoins());
		Assert.Equal(0, Pds.GetPoweUpAmount(POWERUP_TYPES.Rainbow));
		Assert.Empty(Engine.Exceptions);
	}

	// One booster unlocked and in stock, switched on in the level's confirm pop-up; then Play (and the target closed).
	static void PlayWithBooster(string level, BOOSTER_TYPES booster, UnlockableTypes unlock, string button)
	{
		Player.NewGame();
		Pds.SetUnlockableItemUnlocked(unlock, true);
		Pds.SetBoosterAmount(booster == BOOSTER_TYPES.EXTRA_TIME ? BOOSTER_TYPES.EXTRA_BUBBLES : booster, 1);
		if (level != "Level_01") Pds.metodoChorraParaUnlockButton(level);
		Commands.Run("click Play");
		Player.TapLevel(level);
		Assert.Contains("/" + button + "Slot/Selected \"selected\"", Commands.Run("click " + button));
		Commands.Run("click Play");
		Commands.Run("click Close");
		Assert.Equal(0, Pds.GetBoosterAmount(booster == BOOSTER_TYPES.EXTRA_TIME ? BOOSTER_TYPES.EXTRA_BUBBLES : booster));
	}

	// Level 1 deals two bullets and 25 shots; level 2 (timed) gives 90 seconds.
	[Fact]
	public void AddBubbleSlotBoosterLoadsAThirdBullet()
	{
		PlayWithBooster("Level_01", BOOSTER_TYPES.ADD_BUBBLE_SLOT, UnlockableTypes.UNLOCK_BOOSTER_ADD_BUBBLE_SLOT, "AddBubbleSlot");
		Assert.Equal(3, Commands.Look().Split("\nshooter ")[1].Split('\n')[0].Split(", ").Length);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ExtraBubblesBoosterAddsShots()
	{
		PlayWithBooster("Level_01", BOOSTER_TYPES.EXTRA_BUBBLES, UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES, "ExtraBubbles");
		Assert.Contains("shots left 28 ", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ExtraTimeBoosterAddsSeconds()
	{
		PlayWithBooster("Level_02", BOOSTER_TYPES.EXTRA_TIME, UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES, "ExtraTime");
		Assert.Contains(" of 100\n", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}

	// The shooter comes in with the long laser sight (BubbleShooter.forceGuillermoRataSinPro): 40 bounces.
	[Fact]
	public void AccuracyBoosterLengthensTheLaserSight()
	{
		PlayWithBooster("Level_01", BOOSTER_TYPES.ACCURACY, UnlockableTypes.UNLOCK_BOOSTER_ACCURACY, "Accuracy");
		Assert.Equal(40, BubbleShooter.Instance.newShootersManager.currentShooter.laserSightConfigData.maxBounces);
		Assert.Empty(Engine.Exceptions);
	}

	// Level 1 unlocks the rainbow: a new player finds three on its button, once (not again after a restart), while
	// the fireball's button is locked until level 2.
	[Fact]
	public void FirstLevelUnlocksTheRainbowWithThreeOnce()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		Assert.Equal(3, Pds.GetPoweUpAmount(POWERUP_TYPES.Rainbow));
		Assert.Contains("Canvas/RainbowCount/Count \"3\"\n", Commands.Look());
		string look = Commands.Look();
		Assert.Contains("Canvas/FireballLocked \"Fireball locked\"\n", look);
		Assert.DoesNotContain("Canvas/Fireball \"", look);
		Assert.Empty(Engine.Exceptions);
		Content.Start(1);
		Player.StartLevel("Level_01");
		Assert.Equal(3, Pds.GetPoweUpAmount(POWERUP_TYPES.Rainbow));
	}

	// Level 4 unlocks extra bubbles: its confirm pop-up shows the booster open with three more than the first day's
	// reward (one extra time, kept in the same stock), given once.
	[Fact]
	public void LevelFourUnlocksExtraBubblesWithThreeOnce()
	{
		Player.NewGame();
		Pds.metodoChorraParaUnlockButton("Level_03");
		Commands.Run("click Play");
		Player.TapLevel("Level_04");
		Assert.Contains("ExtraBubblesSlot/Count \"4\"", Commands.Look());
		Assert.Equal(4, Pds.GetBoosterAmount(BOOSTER_TYPES.EXTRA_BUBBLES));
		Commands.Run("click Close");
		Player.TapLevel("Level_04");
		Assert.Equal(4, Pds.GetBoosterAmount(BOOSTER_TYPES.EXTRA_BUBBLES));
		Assert.Empty(Engine.Exceptions);
	}

	// A timed level that unlocks extra bubbles shows the extra time slot instead: its three go to the stock it shows.
	[Fact]
	public void ATimedLevelUnlocksExtraTimeIntoTheSharedStock()
	{
		Player.NewGame();
		Pds.metodoChorraParaUnlockButton("Level_02");
		Pds.gameLevelsData.getLevelDataByName("Level_02").unlocksAtThisLevel.Add(UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES);
		Commands.Run("click Play");
		int had = Pds.GetBoosterAmount(BOOSTER_TYPES.EXTRA_BUBBLES);
		Player.TapLevel("Level_02");
		Assert.Equal(had + 3, Pds.GetBoosterAmount(BOOSTER_TYPES.EXTRA_BUBBLES));
		Assert.Contains("ExtraTimeSlot/Count \"" + (had + 3) + "\"", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}

	// An open booster with none in stock offers to buy some: vcp_boosters, 6 coins for 5; the coins shown drop.
	[Fact]
	public void BoosterBuyPopUpSellsForCoins()
	{
		Player.NewGame();
		Pds.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_BOOSTER_ADD_BUBBLE_SLOT, true);
		Pds.SetCurrencyAmount(10);
		Commands.Run("click Play");
		Player.TapLevel("Level_01");
		Assert.Contains("/Popup_buy_Booster(Clone)/AddBubbleSlot \"Add bubble slot\"", Commands.Run("click AddBubbleSlot"));
		string bought = Commands.Run("click Buy");
		Assert.Contains("+ pop-ups CommonFlow: Popup_Successful(Clone)", bought);
		Assert.Contains("+ text Canvas/Coins \"4\"", bought);
		Assert.Equal(4, Pds.GetCoins());
		Assert.Equal(5, Pds.GetBoosterAmount(BOOSTER_TYPES.ADD_BUBBLE_SLOT));
		Assert.Empty(Engine.Exceptions);
	}

	// On the map the bag lists what is owned (icon and amount), nothing else; a slot opens the item's info, Exit closes it.
	[Fact]
	public void BagShowsWhatIsOwned()
	{
		Player.NewGame();
		Pds.SetPowerUpAmount(POWERUP_TYPES.Fireball, 2);
		Pds.SetBoosterAmount(BOOSTER_TYPES.ACCURACY, 1);
		Commands.Run("click Play");
		string bag = Commands.Run("click Bag");
		Assert.Contains("/Bag/Items/Fireball \"2\"\n", bag);
		Assert.Contains("/Bag/Items/ACCURACY \"1\"\n", bag);
		Assert.DoesNotContain("Rainbow", bag);
		Assert.Contains("/PopUpItemInfo(Clone)/Info \"Accuracy: a longer laser sight.\"", Commands.Run("click ACCURACY"));
		Commands.Run("click Exit");
		Assert.DoesNotContain("PopUpItemInfo", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}
}
