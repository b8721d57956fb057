/*
 * Wraps GameAnalytics calls in one static class so that gameplay, store and settings code report
 * progression, resource, design and business events with the same names. Enum members become the
 * currency and item-type strings through ToString. GetLevelIndexFormat rewrites level names into
 * zero-padded progress indexes read from PersistentDataSystem. Most public methods wrap their SDK
 * call between DebugStart and DebugEnd, which write to the Unity console while showDebug is true.
 * Some methods also pass tokens to PersistentDataSystem.AdjustEvent, and the coin-spending methods
 * update the player dimension stored there before they report.
 */
using System;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using GameAnalyticsSDK;
using UnityEngine;

public static class AnalyticsManager {
    /// <summary>
    /// Member names are sent through ToString as the currency of resource events, so renaming a
    /// member changes the reported currency. The power-up and booster methods use their member as
    /// the currency, which tracks each kind as its own resource.
    /// </summary>
    public enum RESOURCE_CURRENCIES {
        MainCurrency,
        Lives,
        Moves,
        PowerUpFireball,
        PowerUpColorReplacement,
        PowerUpRainbow,
        BoosterAddBubbleSlot,
        BoosterExtraBubbles,
    }

    /// <summary>
    /// Member names are sent as the item type of resource events, so renaming one changes the
    /// reported category.
    /// </summary>
    public enum RESOURCE_ITEM_TYPES {
        Purchase,
        Reward,
        Time,
        Game,
        Lives,
        PowerUp,
        Booster,
        Use,
        Moves,
        Video
    }

    /// <summary>
    /// These names are stored as the player dimension by CheckIfChangeDimensionToSpender and sent
    /// by SetDimension01. Checks compare the name strings, so the spelling of Payer and Spender
    /// matters.
    /// </summary>
    public enum DIMENSION01_TYPES {
        Spender,
        Payer
    }

    private static Dictionary<string, int> rp;

    /// <summary>
    /// While true, DebugStart and DebugEnd write coloured rich-text lines to the Unity console
    /// around every reported event.
    /// </summary>
    private static bool showDebug = true;

    /// <summary>
    /// Logs a header naming the event. With the default empty msg, the header carries no name.
    /// </summary>
    private static void DebugStart (string msg = "") {
        if (showDebug) {
            Debug.Log ("<color=aqua> <b>--- Analytics: " + msg + " ---\\</b> </color>");
        }
    }

    private static void DebugEnd () {
        if (showDebug) {
            Debug.Log ("<color=aqua> <b>-----------------------------------/</b> </color>");
        }
    }

    /// <summary>
    /// Reports a progression start. Names that begin with Menu are sent unchanged. Any other name
    /// becomes Level plus its index, so a level with progressValue 4 is sent as Level_0005.
    /// </summary>
    public static void LevelStarted (string levelName) {
        DebugStart ("LevelStarted");
        string level = levelName;
        if (!levelName.StartsWith ("Menu")) {
            level = "Level" + GetLevelIndexFormat (levelName);
        }
        // The best level won is formatted without the minusOne shift. A name that gameLevelsData
        // does not know yields Completed_0000.
        string lastLevel = "Completed" + GetLevelIndexFormat (SingletonGameObject<PersistentDataSystem>.Instance.GetBestLevelWon ());
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GA_Progression.GAProgressionStatus.GAProgressionStatusStart, level, lastLevel);
        DebugEnd ();
    }

    /// <summary>
    /// Reports a progression completion with the score. It then sends an AdjustEvent token when the
    /// finished level is the first or the fifth entry of gameLevelsData.datas.
    /// </summary>
    public static void LevelCompleted (string levelName, int score) {
        DebugStart ("LevelCompleted");
        string level = levelName;
        if (!levelName.StartsWith ("Menu")) {
            level = "Level" + GetLevelIndexFormat (levelName);
        }
        // Unlike start and fail, this call formats the best level with minusOne. A best level with
        // progressValue 4 therefore gives Completed_0004 here but Completed_0005 in LevelStarted
        // and LevelFail.
        string lastLevel = "Completed" + GetLevelIndexFormat (SingletonGameObject<PersistentDataSystem>.Instance.GetBestLevelWon (), true);
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, level, lastLevel, score);
        // Entries 0 and 4 are indexed directly, so datas must hold at least five entries whenever
        // the level is not the first one; otherwise the else-if indexing throws.
        if (levelName == SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.datas[0].levelName) {
            SingletonGameObject<PersistentDataSystem>.Instance.AdjustEvent ("ADJUST_EVENT_TOKEN_LEVEL_1");
        } else if (levelName == SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.datas[4].levelName) {
            SingletonGameObject<PersistentDataSystem>.Instance.AdjustEvent ("ADJUST_EVENT_TOKEN_LEVEL_5");
        }
        DebugEnd ();
    }

    /// <summary>
    /// Reports a progression failure with the same level and best-level formatting as LevelStarted.
    /// UserGameplayStats calls it when a level ends in a loss.
    /// </summary>
    public static void LevelFail (string level) {
        DebugStart ("LevelFail");
        string newLevel = level;
        if (!level.StartsWith ("Menu")) {
            newLevel = "Level" + GetLevelIndexFormat (level);
        }
        string lastLevel = "Completed" + GetLevelIndexFormat (SingletonGameObject<PersistentDataSystem>.Instance.GetBestLevelWon ());
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GA_Progression.GAProgressionStatus.GAProgressionStatusFail, newLevel, lastLevel);
        DebugEnd ();
    }

    /// <summary>
    /// Stores Spender as the player dimension unless it is already Payer, so spending coins never
    /// downgrades a payer. Only PersistentDataSystem is updated here; SetDimension01 is the method
    /// that sends a dimension to GameAnalytics.
    /// </summary>
    static void CheckIfChangeDimensionToSpender () {
        PersistentDataSystem playerSaveSystem = PersistentDataSystem.Instance;
        if (playerSaveSystem.GetPlayerDimension () != AnalyticsManager.DIMENSION01_TYPES.Payer.ToString ()) {
            playerSaveSystem.SetPlayerDimension (AnalyticsManager.DIMENSION01_TYPES.Spender.ToString ());
        }
    }

    /// <summary>
    /// Sink events record currency leaving the balance. The four SinkCoins methods differ only in
    /// item type and item id, and each one runs CheckIfChangeDimensionToSpender first.
    /// </summary>
    public static void SinkCoinsPurchasePowerUp (int coins, string itemId) {
        DebugStart ("PurchasePowerUp");
        CheckIfChangeDimensionToSpender ();
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, RESOURCE_CURRENCIES.MainCurrency.ToString (), coins, RESOURCE_ITEM_TYPES.PowerUp.ToString (), itemId);
        DebugEnd ();
    }

    public static void SinkCoinsPurchaseBooster (int coins, string itemId) {
        DebugStart ("PurchaseBooster");
        CheckIfChangeDimensionToSpender ();
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, RESOURCE_CURRENCIES.MainCurrency.ToString (), coins, RESOURCE_ITEM_TYPES.Booster.ToString (), itemId);
        DebugEnd ();
    }

    public static void SinkCoinsPurchaseLives (int coins) {
        DebugStart ("PurchaseLives");
        CheckIfChangeDimensionToSpender ();
        // Lives refills are reported with the fixed item id Refill.
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, RESOURCE_CURRENCIES.MainCurrency.ToString (), coins, RESOURCE_ITEM_TYPES.Lives.ToString (), "Refill");
        DebugEnd ();
    }

    public static void SinkCoinsPurchaseMoves (int coins) {
        DebugStart ("PurchaseMoves");
        CheckIfChangeDimensionToSpender ();
        // The item id is the MainCurrency enum name, the same id that MovesGainedByPurchase
        // reports for the moves received.
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, RESOURCE_CURRENCIES.MainCurrency.ToString (), coins, RESOURCE_ITEM_TYPES.Moves.ToString (), RESOURCE_CURRENCIES.MainCurrency.ToString ());
        DebugEnd ();
    }

    /// <summary>
    /// Source events record currency entering the balance. Rewarded coins and purchased coins
    /// differ only in item type.
    /// </summary>
    public static void RewardCoins (int coins, string itemId) {
        DebugStart ("RewardCoins");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, RESOURCE_CURRENCIES.MainCurrency.ToString (), coins, RESOURCE_ITEM_TYPES.Reward.ToString (), itemId);
        DebugEnd ();
    }

    /// <summary>
    /// Reports coins gained from a store purchase. For the six known pack ids it also sends the
    /// matching token to AdjustEvent; any other itemId produces only the GameAnalytics event.
    /// </summary>
    public static void PurchaseCoins (int coins, string itemId) {
        DebugStart ("PurchaseCoins");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, RESOURCE_CURRENCIES.MainCurrency.ToString (), coins, RESOURCE_ITEM_TYPES.Purchase.ToString (), itemId);
        switch (itemId) {
            case "10_coins_pack":
                SingletonGameObject<PersistentDataSystem>.Instance.AdjustEvent ("ADJUST_EVENT_TOKEN_COINS_10");
                break;
            case "34_coins_pack":
                SingletonGameObject<PersistentDataSystem>.Instance.AdjustEvent ("ADJUST_EVENT_TOKEN_COINS_34");
                break;
            case "72_coins_pack":
                SingletonGameObject<PersistentDataSystem>.Instance.AdjustEvent ("ADJUST_EVENT_TOKEN_COINS_72");
                break;
            case "150_coins_pack":
                SingletonGameObject<PersistentDataSystem>.Instance.AdjustEvent ("ADJUST_EVENT_TOKEN_COINS_150");
                break;
            case "320_coins_pack":
                SingletonGameObject<PersistentDataSystem>.Instance.AdjustEvent ("ADJUST_EVENT_TOKEN_COINS_320");
                break;
            case "680_coins_pack":
                SingletonGameObject<PersistentDataSystem>.Instance.AdjustEvent ("ADJUST_EVENT_TOKEN_COINS_680");
                break;
        }
        DebugEnd ();
    }

    /// <summary>
    /// Moves are tracked as a resource. These Source methods add moves from the level start, a
    /// purchase, a booster or a video, and the Sink methods below remove them, each with its own
    /// item id.
    /// </summary>
    public static void MovesAtStartOfGame (int moves) {
        DebugStart ("MovesAtStartOfGame");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, RESOURCE_CURRENCIES.Moves.ToString (), moves, RESOURCE_ITEM_TYPES.Game.ToString (), "Start");
        DebugEnd ();
    }

    public static void MovesGainedByPurchase (int moves) {
        DebugStart ("MovesGainedByPurchase");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, RESOURCE_CURRENCIES.Moves.ToString (), moves, RESOURCE_ITEM_TYPES.Purchase.ToString (), RESOURCE_CURRENCIES.MainCurrency.ToString ());
        DebugEnd ();
    }

    public static void MovesGainedByBooster (int moves) {
        DebugStart ("MovesByPowerup");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, RESOURCE_CURRENCIES.Moves.ToString (), moves, RESOURCE_ITEM_TYPES.Booster.ToString (), "ExtraBubbles");
        DebugEnd ();
    }

    public static void MovesGainedByVideo (int moves) {
        DebugStart ("MovesByVideo");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, RESOURCE_CURRENCIES.Moves.ToString (), moves, RESOURCE_ITEM_TYPES.Video.ToString (), "Ad");
        DebugEnd ();
    }

    /// <summary>
    /// won selects the item id win_game or lose_game. UserGameplayStats passes the number of shots
    /// taken in the level.
    /// </summary>
    public static void MovesSpentOnThisLevel (int moves, bool won) {
        DebugStart ("MovesSpent");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, RESOURCE_CURRENCIES.Moves.ToString (), moves, RESOURCE_ITEM_TYPES.Game.ToString (), won ? "win_game" : "lose_game");
        DebugEnd ();
    }

    /// <summary>
    /// Sinks a single move under the item id first_move, separately from MovesSpentOnThisLevel.
    /// </summary>
    public static void FirstMoveSpent () {
        DebugStart ("FirstMoveSpent");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, RESOURCE_CURRENCIES.Moves.ToString (), 1, RESOURCE_ITEM_TYPES.Game.ToString (), "first_move");
        DebugEnd ();
    }

    /// <summary>
    /// Sinks the unused moves under the item id leftover.
    /// </summary>
    public static void MovesLeftover (int moves) {
        DebugStart ("MovesLeftover");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, RESOURCE_CURRENCIES.Moves.ToString (), moves, RESOURCE_ITEM_TYPES.Game.ToString (), "leftover");
        DebugEnd ();
    }

    /// <summary>
    /// Sinks exactly one life with item type Game and item id Lose.
    /// </summary>
    public static void LoseOneLife () {
        DebugStart ("LoseOneLife");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, RESOURCE_CURRENCIES.Lives.ToString (), 1, RESOURCE_ITEM_TYPES.Game.ToString (), "Lose");
        DebugEnd ();
    }

    /// <summary>
    /// Sources lives under the Lives currency, with the caller's item type string and the item id
    /// life.
    /// </summary>
    public static void GainLives (int amount, string itemType, string itemId) {
        DebugStart ("GainLives");
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Lives", amount, itemType, "life");
        DebugEnd ();
    }
    
    /// <summary>
    /// Converts the enum to its name and delegates, so both overloads send identical events.
    /// </summary>
    public static void GainLives (int amount, AnalyticsManager.RESOURCE_ITEM_TYPES itemType, string itemId) {
        GainLives(amount, itemType.ToString (), itemId);
    }

    /// <summary>
    /// Sources power-ups or boosters bought with coins. The type is used as the currency, and the
    /// item type is always Purchase.
    /// </summary>
    public static void GainPowerupOrBooster (int amount, AnalyticsManager.RESOURCE_CURRENCIES type) {
        DebugStart ("Gain " + type.ToString ());
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, type.ToString (), amount, AnalyticsManager.RESOURCE_ITEM_TYPES.Purchase.ToString (), "mainCurrency");
        DebugEnd ();
    }

    /// <summary>
    /// Works like GainPowerupOrBooster but uses item type Reward and item id Reward.
    /// </summary>
    public static void RewardPowerupOrBooster (int amount, AnalyticsManager.RESOURCE_CURRENCIES type) {
        DebugStart ("Reward " + type.ToString ());
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, type.ToString (), amount, RESOURCE_ITEM_TYPES.Reward.ToString (), "Reward");
        DebugEnd ();
    }

    /// <summary>
    /// Sinks exactly one unit of the given kind per call, so using several units takes several
    /// calls.
    /// </summary>
    public static void UsePowerupOrBooster (AnalyticsManager.RESOURCE_CURRENCIES type) {
        DebugStart ("Use " + type.ToString ());
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, type.ToString (), 1, RESOURCE_ITEM_TYPES.Use.ToString (), "Use");
        DebugEnd ();
    }

    /// <summary>
    /// Design event ids are colon-separated hierarchies. This event and VideoWatched carry no value
    /// and mark two steps of the same video flow.
    /// </summary>
    public static void VideoClicked () {
        DebugStart ("[DSGN] VideoClicked");
        string eventString = "Navigation:Ads:VideoForMovements:Clicked";
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString);
        DebugEnd ();
    }

    public static void VideoWatched () {
        DebugStart ("[DSGN] VideoWatched");
        string eventString = "Navigation:Ads:VideoForMovements:Watched";
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString);
        DebugEnd ();
    }

    /// <summary>
    /// Sends LevelTracking:&lt;levelId&gt;:TriesBeforeFirstVictory with the try count as its value.
    /// For example, levelId L3 after 4 tries sends LevelTracking:L3:TriesBeforeFirstVictory with
    /// value 4.
    /// </summary>
    public static void TriesBeforeFirstVictory (string levelId, int numberOfTries) {
        DebugStart ("[DSGN] Tries Before First Victory: " + levelId + "x" + numberOfTries);
        string eventString = "LevelTracking:" + levelId + ":TriesBeforeFirstVictory";
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString, numberOfTries);
        DebugEnd ();
    }

    /// <summary>
    /// Sends Settings:Music with value 1 for on and 0 for off.
    /// </summary>
    public static void SettingsToggleMusic (bool on) {
        DebugStart ("[DSGN] Turning music: " + (on ? "on" : "off"));
        string category = "Settings";
        string setting = "Music";
        string eventString = category + ":" + setting;
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString, on ? 1f : 0f);
        DebugEnd ();
    }

    /// <summary>
    /// Uses the same 1 and 0 encoding as music, under Settings:Sounds.
    /// </summary>
    public static void SettingsToggleSounds (bool on) {
        DebugStart ("[DSGN] Turning sounds: " + (on ? "on" : "off"));
        string category = "Settings";
        string setting = "Sounds";
        string eventString = category + ":" + setting;
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString, on ? 1f : 0f);
        DebugEnd ();
    }

    public static void StartGame () {
        DebugStart ("[DSGN] StartGame");
        string eventString = "Start_puzzle";
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString);
        DebugEnd ();
    }

    /// <summary>
    /// The three EndGameData methods build
    /// End_puzzle:&lt;result&gt;:Continue_&lt;flag&gt;:PowerUp_&lt;flag&gt;:&lt;metric&gt; and send
    /// the number as the value. For example, ("win", true, false, 7) sends
    /// End_puzzle:win:Continue_True:PowerUp_False:Moves with value 7. The result text is inserted
    /// as given, and UserGameplayStats passes win, lose or exit.
    /// </summary>
    public static void EndGameDataGameMoves (string winLoseORExit, bool continuedUsed, bool powerupUsed, int mremaining) {
        DebugStart ("[DSGN] EndgameData, duration: " + mremaining);
        string category = "End_puzzle";
        string cont = continuedUsed ? "Continue_True" : "Continue_False";
        string powUp = powerupUsed ? "PowerUp_True" : "PowerUp_False";
        string metric = "Moves";
        string eventString = category + ":" + winLoseORExit + ":" + cont + ":" + powUp + ":" + metric;
        // A second log line shows the full event id and the value before sending.
        DebugStart (eventString + "," + mremaining);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString, mremaining);
        DebugEnd ();
    }

    /// <summary>
    /// The value is in whole seconds. UserGameplayStats truncates its float timer with an int cast
    /// before it calls.
    /// </summary>
    public static void EndGameDataGameDuration (string winLoseORExit, bool continuedUsed, bool powerupUsed, int seconds) {
        DebugStart ("[DSGN] EndgameData, duration: " + seconds);
        string category = "End_puzzle";
        string cont = continuedUsed ? "Continue_True" : "Continue_False";
        string powUp = powerupUsed ? "PowerUp_True" : "PowerUp_False";
        string metric = "Duration";
        string eventString = category + ":" + winLoseORExit + ":" + cont + ":" + powUp + ":" + metric;
        DebugStart (eventString + "," + seconds);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString, seconds);
        DebugEnd ();
    }

    /// <summary>
    /// Builds the same id with the metric Points and sends the final score as the value.
    /// </summary>
    public static void EndGameDataGameScore (string winLoseORExit, bool continuedUsed, bool powerupUsed, int points) {
        DebugStart ("[DSGN] EndgameData, points: " + points);
        string category = "End_puzzle";
        string cont = continuedUsed ? "Continue_True" : "Continue_False";
        string powUp = powerupUsed ? "PowerUp_True" : "PowerUp_False";
        string metric = "Points";
        string eventString = category + ":" + winLoseORExit + ":" + cont + ":" + powUp + ":" + metric;
        DebugStart (eventString + "," + points);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString, points);
        DebugEnd ();
    }

    /// <summary>
    /// Builds IAP:&lt;cartType&gt;:&lt;iapID&gt;:ok. cartType is default when the caller omits it.
    /// </summary>
    public static void IAPFlowOK (string iapID, string cartType = "default") {
        string category = "IAP";
        string type = "ok";
        string eventString = category + ":" + cartType + ":" + iapID + ":" + type;
        DebugStart ("IAP Flow: " + eventString);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString);
        DebugEnd ();
    }

    /// <summary>
    /// Builds IAP:cartType:&lt;iapID&gt;:error/cancel:&lt;error&gt;. The second segment is the
    /// literal text cartType, and the caller's error text is the last segment.
    /// </summary>
    public static void IAPFlowError (string iapID, string error) {
        string category = "IAP";
        string cart = "cartType";
        string type = "error/cancel";
        string eventString = category + ":" + cart + ":" + iapID + ":" + type + ":" + error;
        DebugStart ("IAP Flow: " + eventString);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString);
        DebugEnd ();
    }

    /// <summary>
    /// Builds Navigation:Store:&lt;windowId&gt; for the opened store window.
    /// </summary>
    public static void NavigationStoreWindowOpen (string windowId) {
        string category = "Navigation";
        string screen = "Store";
        string eventString = category + ":" + screen + ":" + windowId;
        DebugStart ("Navigation window: " + eventString);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent (eventString);
        DebugEnd ();
    }

    /// <summary>
    /// Sends a Google Play business event. costInCents is the price in minor units, so 1.99 is
    /// passed as 199. The item type is fixed to mainCurrency, and the receipt and signature go to
    /// the SDK unchanged.
    /// </summary>
    public static void PurchaseCoinsWithRealMoney (string currencyCode, int costInCents, string itemId, string cartType, string receipt, string signature = "") {
        DebugStart ("IAP purchase: " + itemId + ";" + costInCents + currencyCode);
        string itemType = "mainCurrency";
        GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay (currencyCode, costInCents, itemType, itemId, cartType, receipt, signature);
        DebugEnd ();
    }

    /// <summary>
    /// Sends the dimension name to GameAnalytics custom dimension 01. Unlike
    /// CheckIfChangeDimensionToSpender, it does not update PersistentDataSystem.
    /// </summary>
    public static void SetDimension01 (DIMENSION01_TYPES dimension) {
        DebugStart ("Setting dimension01: " + dimension.ToString ());
        GameAnalyticsSDK.GameAnalytics.SetCustomDimension01 (dimension.ToString ());
        DebugEnd ();
    }

    /// <summary>
    /// Returns an underscore plus a four-digit index: the level's progressValue plus one, minus one
    /// again when minusOne is set. progressValue 4 gives _0005, or _0004 with minusOne. An unknown
    /// name gives _0000 either way. Values longer than four digits are kept whole, so 12345 gives
    /// _12345.
    /// </summary>
    private static string GetLevelIndexFormat (string levelName, bool minusOne = false) {
        PersistentDataSystem playerSaveSystem = PersistentDataSystem.Instance;
        GameLevelData levelData = playerSaveSystem.gameLevelsData.getLevelDataByName (levelName);
        int levelProgress = 1;
        if (levelData != null) {
            levelProgress = playerSaveSystem.gameLevelsData.getLevelDataByName (levelName).progressValue + 1;
            if (minusOne) {
                levelProgress -= 1;
            }
        } else {
            levelProgress = 0;
        }
        string result = levelProgress.ToString ();
        while (result.Length < 4) {
            result = "0" + result;
        }

        return "_" + result;
    }
}
