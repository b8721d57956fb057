using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The title's rewards: the daily sign-in reward (the time from the time service stand-in), the redeem code (its
// server refuses), the spin wheel.
public class RewardsTests
{
	static PersistentDataSystem Data { get { return SingletonGameObject<PersistentDataSystem>.Instance; } }

	// The first start of a day shows the panel and grants day 1's reward (extra time, in the stock the level's extra
	// bubbles booster shows once unlocked); a second start that day shows none; on the next day the panel grants day 2's (20 coins);
	// a clock set back to an earlier date shows none.
	[Fact]
	public void SignRewardShowsOncePerDayAndGrantsTheNextDaysReward()
	{
		Player.NewGame();
		Assert.Contains("text MainScene/Canvas/SignReward/SignRewardUI(Clone)/Days/Day1/Claimed \"claimed\"", Commands.Look());
		Assert.Equal(1, Data.GetCurrSignRewardID());
		Commands.Run("click OK");
		Assert.DoesNotContain("SignRewardUI", Commands.Look());
		Data.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_BOOSTER_EXTRA_BUBBLES, true);
		Commands.Run("click Play");
		Player.TapLevel("Level_01");
		Assert.Contains("/ExtraBubblesSlot/Count \"1\"\n", Commands.Look());

		PlayerPrefs.Save();
		Content.Start(1);
		Assert.DoesNotContain("SignRewardUI", Commands.Look());

		Data.SetLastSignRewardTime(DdTimeController.ConvertDateTimeInt(System.DateTime.Now.AddDays(-1)));
		PlayerPrefs.Save();
		Content.Start(1);
		Assert.Contains("SignRewardUI(Clone)/Days/Day2/Claimed \"claimed\"", Commands.Look());
		Assert.Equal(20, Data.GetCoins());

		// The clock moved back (the last reward a year ahead, less a day): no new day, no panel.
		Data.SetLastSignRewardTime(DdTimeController.ConvertDateTimeInt(System.DateTime.Now.AddYears(1).AddDays(-1)));
		PlayerPrefs.Save();
		Content.Start(1);
		Assert.DoesNotContain("SignRewardUI", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}

	// The redeem server refuses the code: input error, no coins; its yes ("1") gives 50 coins.
	[Fact]
	public void RedeemCodeIsRefusedAndAYesGivesFiftyCoins()
	{
		Player.NewGame();
		Commands.Run("type Code GIFT2026");
		Assert.Contains("+ text MainScene/Canvas/RedeemCode/Message \"输入错误…\"", Commands.Run("click Redeem"));
		Assert.Equal(0, Data.GetCoins());
		Object.FindObjectOfType<RedeemCodeReward>().CallBack("1");
		Assert.Equal(50, Data.GetCoins());
	}

	[Fact]
	public void SpinToWinTurnsAboutItsUpAxis()
	{
		Player.NewGame();
		Transform wheel = Object.FindObjectOfType<SpinToWin>().transform;
		float before = wheel.eulerAngles.y;
		Commands.Run("wait 1");
		Assert.Equal(10f, (wheel.eulerAngles.y - before + 360f) % 360f, 0);
	}
}
