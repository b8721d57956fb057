using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter.PurchasesSystem;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The app config's sources and buying coins with real money (UC billing from the coins pop-up, Prime31 through
// ManagerPurchases); billing answers unpaid unless the test says paid.
public class StoreTests
{
	static PersistentDataSystem Data { get { return SingletonGameObject<PersistentDataSystem>.Instance; } }

	// No remote config: the first start takes the shipped file and caches it; the next start takes the cache, whose
	// override gives level 1 seven shots.
	[Fact]
	public void ConfigFallsBackToTheCacheThenTheShippedFile()
	{
		Player.NewGame();
		Assert.False(SingletonGameObject<ManagerAppConfig>.Instance.IsReady);
		string shipped = Resources.Load<TextAsset>(AppConfigJson.GetJsonReadPath()).text;
		Assert.Equal(shipped, PlayerPrefs.GetString("TLP_AppConfig"));

		PlayerPrefs.SetString("TLP_AppConfig", shipped.Replace("\"overrideLevelsInfo\": []",
			"\"overrideLevelsInfo\": [{ \"levelName\": \"Level_01\", \"overridedTime\": 0, \"overridedBullets\": 7 }]"));
		PlayerPrefs.Save();
		Content.Start(1);
		Player.StartLevel("Level_01");
		Assert.Equal(7, BubbleShooter.Instance.gameConditionsManager.shotsRemaining);
		Assert.Empty(Engine.Exceptions);
	}

	// Not enough coins for a power-up: the coins pop-up shows the packs' coins; buying one asks UC billing, which
	// answers unpaid: the error pop-up, no coins.
	[Fact]
	public void CoinsPopUpBuyEndsInTheErrorPopUpWithNoCoins()
	{
		Player.NewGame();
		// Unlocked before: level 1 gives no rainbows, so the button offers to buy them.
		Data.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_RAINBOW, true);
		Player.StartLevel("Level_01");
		Commands.Run("click Rainbow");
		Commands.Run("click Pack1");
		Assert.Contains("/Popup_buy_sunsets(Clone)/Coins3 \"72\"", Commands.Look());
		Commands.Run("click Coins3");
		Assert.Contains("pop-ups RainbowManager: Popup_error(Clone)", Commands.Look());
		Assert.Equal(0, Data.GetCoins());
		Assert.Empty(Engine.Exceptions);
	}

	static bool? paid;
	static PurchaseCallbackInfo answer;

	static void Buy(string localID)
	{
		paid = null;
		SingletonGameObject<ManagerPurchases>.Instance.purchaseItem(localID, (ok, info) => { paid = ok; answer = info; });
	}

	[Fact]
	public void Prime31PurchaseAnswersUnpaidWithNoCoins()
	{
		Player.NewGame();
		Buy("coins_pack_2");
		Assert.False(paid);
		Assert.Equal(PurchaseCallbackInfo.STORE_ERROR, answer);
		Assert.Equal(0, Data.GetCoins());
	}

	[Fact]
	public void Prime31PaidPurchaseCreditsThePacksCoins()
	{
		Player.NewGame();
		Prime31.IAP.purchasesPaid = true;
		try { Buy("coins_pack_3"); }
		finally { Prime31.IAP.purchasesPaid = false; }
		Assert.True(paid);
		Assert.Equal(PurchaseCallbackInfo.PURCHASE_COMPLETED, answer);
		Assert.Equal(72, Data.GetCoins());
		Assert.Empty(Engine.Exceptions);
	}
}
