using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElmeNex.BubbleShooter.Internal;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Persistence through PersistentDataSystem as the game calls it: what survives a restart, the ordering rules, the
// cloud mirror (never signed in) and its merge of remote data, and the title's debug buttons.
public class PersistenceTests
{
	static PersistentDataSystem Data { get { return SingletonGameObject<PersistentDataSystem>.Instance; } }

	static void Restart()
	{
		PlayerPrefs.Save();
		Content.Start(1);
	}

	// Half a second into today: the sign-in reward (shown on a new day only) leaves the stored time and id alone at the restart.
	static readonly double Today = DdTimeController.ConvertDateTimeInt(DateTime.Now.Date) + 0.5;

	// Each stored kind, by the data object that keeps it: written, then read back after a restart.
	static readonly Dictionary<string, Tuple<Action, Func<bool>>> kinds = new Dictionary<string, Tuple<Action, Func<bool>>>
	{
		{ "coins and lives", Tuple.Create<Action, Func<bool>>(
			() => { Data.SetCurrencyAmount(37); Data.SetLives(2); },
			() => Data.GetCoins() == 37 && Data.GetLives() == 2) },
		{ "power-up and booster stock, tries", Tuple.Create<Action, Func<bool>>(
			() => { Data.SetPowerUpAmount(POWERUP_TYPES.Fireball, 4); Data.SetBoosterAmount(BOOSTER_TYPES.ACCURACY, 2); Data.SetTriesForLevel("Level_02", 3); },
			() => Data.GetPoweUpAmount(POWERUP_TYPES.Fireball) == 4 && Data.GetPoweUpAmount(POWERUP_TYPES.Rainbow) == 0
				&& Data.GetBoosterAmount(BOOSTER_TYPES.ACCURACY) == 2 && Data.GetTriesForLevel("Level_02") == 3) },
		{ "booster active, mutes and tutorial flags", Tuple.Create<Action, Func<bool>>(
			() => { Data.SetBoosterActive(BOOSTER_TYPES.ACCURACY, true); Data.SetSoundGroupMuted("SFX", true); Data.SetTutorialShowed("TUTORIAL_01", true); },
			() => Data.IsBoosterActive(BOOSTER_TYPES.ACCURACY) && !Data.IsBoosterActive(BOOSTER_TYPES.EXTRA_BUBBLES)
				&& Data.GetSoundGroupMuted("SFX") && !Data.GetSoundGroupMuted("Music") && Data.IsTutorialShowed("TUTORIAL_01")) },
		{ "last level played and dimension", Tuple.Create<Action, Func<bool>>(
			() => { Data.SetLastLevelPlayed("Level_03"); Data.SetPlayerDimension("Spender"); },
			() => Data.GetLastLevelPlayed() == "Level_03" && Data.GetPlayerDimension() == "Spender") },
		{ "sign-reward time and id", Tuple.Create<Action, Func<bool>>(
			() => { Data.SetLastSignRewardTime(Today); Data.SetCurrSignRewardID(3); },
			() => Data.GetLastSignRewardTime() == Today && Data.GetCurrSignRewardID() == 3) },
		{ "unlocked items", Tuple.Create<Action, Func<bool>>(
			() => Data.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_BOOSTER_ACCURACY, true),
			() => Data.IsUnlockableItemUnlocked(UnlockableTypes.UNLOCK_BOOSTER_ACCURACY) && !Data.IsUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_FIREBALL)) },
		{ "scores, stars and star-reward flags", Tuple.Create<Action, Func<bool>>(
			() => { Data.SetLevelScore("Level_02", 2600); Data.SetLevelStarsReward("Level_02", 1); },
			() => Data.GetLevelScore("Level_02") == 2600 && Data.GetLevelStars("Level_02") == 2 && Data.GetLevelStarsReward("Level_02") == 1) },
	};

	[Theory]
	[InlineData("coins and lives")]
	[InlineData("power-up and booster stock, tries")]
	[InlineData("booster active, mutes and tutorial flags")]
	[InlineData("last level played and dimension")]
	[InlineData("sign-reward time and id")]
	[InlineData("unlocked items")]
	[InlineData("scores, stars and star-reward flags")]
	public void StoredKindSurvivesARestart(string kind)
	{
		Player.NewGame();
		kinds[kind].Item1();
		Assert.True(kinds[kind].Item2());
		Restart();
		Assert.True(kinds[kind].Item2());
		Assert.Empty(Engine.Exceptions);
	}

	// The best level keeps the furthest in GameLevelsData order (unknown names ignored), the next one opens and the
	// final one stays the last; a score only rises, stars come from it, and the Parse register keeps nothing while
	// Facebook is not logged in.
	[Fact]
	public void BestLevelKeepsTheFurthestAndScoresOnlyRise()
	{
		Player.NewGame();
		Data.SetBetterLevelWon("Level_03");
		Data.SetBetterLevelWon("Level_02");
		Data.SetBetterLevelWon("Level_49");
		Assert.Equal("Level_03", Data.GetBestLevelWon());
		Assert.Equal("Level_04", Data.GetLastLevelUnblocked());
		Assert.False(Data.IsLevelBlocked("Level_04"));
		Assert.True(Data.IsLevelBlocked("Level_05"));
		Data.SetBetterLevelWon("Level_09");
		Assert.Equal("Level_09", Data.GetLastLevelUnblocked());

		Data.SetLevelScore("Level_01", 3000);
		Data.SetLevelScore("Level_01", 1200);
		Assert.Equal(3000, Data.GetLevelScore("Level_01"));
		Assert.Equal(2, Data.GetLevelStars("Level_01"));
		Assert.Equal(-1, com.CYNORIX.GameManagerFramework.SingletonGameObject<SocialManager>.Instance.GetIntValue("Level_01"));
	}

	// Play Games signs nobody in: the mirror says so, its saves only log, and the game runs on PlayerPrefs. Remote data
	// (what a saved game would hold, given through the game's remote provider) is merged by RefreshWithBetterValues:
	// both copies rise to the better values, so the device keeps them after a restart (the mirror empty again), and a
	// merged score reaches the Parse register (Facebook logged in by the test) under the level's name.
	[Fact]
	public void MirrorIsNotSignedInAndRemoteDataMergesToTheBetterValues()
	{
		Player.NewGame();
		Assert.Equal(RemoteStorageState.NotLogged, Data.remoteStorageState);
		Data.SetBetterLevelWon("Level_01");
		Data.SetLevelScore("Level_01", 3000);
		DataProviderOSRemote remote = Data.OSRemoteDataProvider;
		remote.setIntValue("TLD_Score_Level_01", 1500);
		remote.setIntValue("TLD_Score_Level_02", 2600);
		remote.setStringValue("TLD_CurrentLevel", "Level_03");

		try
		{
			SocialTests.TestFacebook.SetLoggedIn(true);
			Data.RefreshWithBetterValues(new[] { "TLD_Score_Level_01", "TLD_Score_Level_02", "TLD_CurrentLevel" });
			Commands.Run("wait 0.1");
			Assert.Equal(2600, SocialManager.Instance.GetIntValue("Level_02"));
		}
		finally { SocialTests.TestFacebook.SetLoggedIn(false); }
		Assert.Equal(RemoteStorageState.Ready, Data.remoteStorageState);
		Assert.Equal(3000, remote.getIntValue("TLD_Score_Level_01"));
		Assert.Equal(2600, Data.GetLevelScore("Level_02"));
		Assert.Equal("Level_04", Data.GetLastLevelUnblocked());
		Assert.Equal(3000, PlayerPrefs.GetInt("TLD_Score_Level_01"));
		Restart();
		Assert.Equal(2600, Data.GetLevelScore("Level_02"));
		Assert.Equal("Level_04", Data.GetLastLevelUnblocked());
		Assert.Empty(Engine.Exceptions);
	}

	class Resolver : IConflictResolver
	{
		public void ChooseMetadata(ISavedGameMetadata chosenMetadata) { }
	}

	static byte[] SavedGame(string currentLevel, params object[] scores)
	{
		var data = new AndroidGameData();
		data.stringPlayerPrefs["TLD_CurrentLevel"] = currentLevel;
		for (int i = 0; i < scores.Length; i += 2)
			data.scoresByLevel["TLD_Score_" + scores[i]] = (int)scores[i + 1];
		return data.ToBytes();
	}

	// Progress made on two devices: the saved-game client (never signed in here) is answered by the test as it would
	// answer a conflict, with both versions' data. The mirror keeps the best of both and of this device, and this
	// device keeps the other device's progress after a restart.
	[Fact]
	public void SavedGameConflictKeepsTheProgressOfBothDevices()
	{
		Player.NewGame();
		Data.SetBetterLevelWon("Level_02");
		Data.SetLevelScore("Level_01", 3000);
		object storage = typeof(DataProviderOSRemote).GetField("_remoteStorage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Data.OSRemoteDataProvider);
		storage.GetType().GetMethod("ConflictHandler", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(storage, new object[] { new Resolver(),
			null, SavedGame("Level_03", "Level_01", 1500, "Level_02", 2600), null, SavedGame("Level_02", "Level_01", 3000, "Level_03", 900) });
		Commands.Run("wait 0.1");

		DataProviderOSRemote remote = Data.OSRemoteDataProvider;
		Assert.Equal(new[] { 3000, 2600, 900 }, new[] { 1, 2, 3 }.Select(l => remote.getIntValue("TLD_Score_Level_0" + l)));
		Assert.Equal("Level_03", remote.getStringValue("TLD_CurrentLevel"));
		Restart();
		Assert.Equal(new[] { 3000, 2600, 900 }, new[] { 1, 2, 3 }.Select(l => Data.GetLevelScore("Level_0" + l)));
		Assert.Equal("Level_03", Data.GetBestLevelWon());
		Assert.Empty(Engine.Exceptions);
	}

	// The iCloud backend, when chosen, keeps the level scores as one JSON under TLP_LevelScoresDatas in the jCloud
	// store and other values under their own keys; a new one reads the scores back on refresh and merges them.
	[Fact]
	public void ICloudStorageKeepsScoresAsOneBundleAndMergesThemOnRefresh()
	{
		Player.NewGame();
		var icloud = new ICloudRemoteStorage();
		icloud.setIntValue("TLD_Score_Level_01", 900);
		icloud.setBoolValue("TLD_UnlockableItemUNLOCK_POWERUP_FIREBALL", true);
		Assert.Equal("{\"TLD_Score_Level_01\":900}", JCloudData.GetString("TLP_LevelScoresDatas"));

		var again = new ICloudRemoteStorage();
		bool refreshed = false;
		again.refreshCachedData(done => refreshed = done);
		Commands.Run("wait 0.1");
		Assert.True(refreshed);
		Assert.Equal(900, again.getIntValue("TLD_Score_Level_01"));
		Assert.True(again.getBoolValue("TLD_UnlockableItemUNLOCK_POWERUP_FIREBALL"));
		Assert.Equal(RemoteStorageState.Ready, Data.remoteStorageState);

		// Cleared, or a score deleted, the scores stay gone when another score is written.
		again.clearAll();
		again.setIntValue("TLD_Score_Level_02", 500);
		again.deleteKey("TLD_Score_Level_02");
		again.setIntValue("TLD_Score_Level_03", 700);
		Assert.Equal("{\"TLD_Score_Level_03\":700}", JCloudData.GetString("TLP_LevelScoresDatas"));
		again.clearAll();
	}

	// With the cloud copy ahead of this device, a lower win writes the best level to the copies behind it, so the
	// device keeps the furthest level after a restart (the mirror is empty again).
	[Fact]
	public void ALowerWinDoesNotLowerTheDeviceCopy()
	{
		Player.NewGame();
		Data.SetBetterLevelWon("Level_03");
		Data.OSRemoteDataProvider.setStringValue("TLD_CurrentLevel", "Level_05");
		Data.SetBetterLevelWon("Level_02");
		Restart();
		Assert.Equal("Level_05", Data.GetBestLevelWon());
	}

	// The title's debug buttons: Unlock clears the progress and sets Level_49, which the level list lacks (ignored);
	// Clear removes the best level and the scores; the map shows level 1 open and level 2 locked again.
	[Fact]
	public void TitleUnlockAndClearDoWhatTheirCodeSays()
	{
		Player.NewGame();
		Data.SetBetterLevelWon("Level_02");
		Commands.Run("click Unlock");
		Assert.Equal("Level_01", Data.GetLastLevelUnblocked());

		Data.SetBetterLevelWon("Level_02");
		Data.SetLevelScore("Level_01", 3000);
		Commands.Run("click Clear");
		Commands.Run("click Play");
		Assert.EndsWith(" open stars 0", Player.MapButton("Level_01"));
		Assert.EndsWith(" locked stars 0", Player.MapButton("Level_02"));
		Assert.Equal(0, Data.GetLevelScore("Level_01"));
	}

	// The persistence debug panel, placed on the title: its buttons change lives, the test score and the best level as
	// coded (its lives text counts on past the clamp until Refresh).
	[Fact]
	public void DebugPanelButtonsWriteThroughPersistentDataSystem()
	{
		Player.NewGame();
		DataTestPanel.Build(UnityEngine.Object.FindObjectOfType<MainScene>().transform.Find("Canvas"));
		Engine.Frame();
		Commands.Run("click AddLive");
		Assert.Contains("text MainScene/Canvas/PersistentDataSystemTest/Lives \"Lives: 6\"", Commands.Look());
		Assert.Equal(AppData.maxLives, Data.GetLives());
		Commands.Run("click RestLive");
		Commands.Run("click RestLive");
		Assert.Equal(AppData.maxLives - 1, Data.GetLives());
		Commands.Run("click AddScore");
		Assert.Equal(1, Data.GetLevelScore("test_Level_01"));
		Commands.Run("click SetCurrentLevel2");
		Assert.Contains("\"CurrentLevel: Level_03\"", Commands.Look());
		Commands.Run("click ForceSetCurrentLevel1");
		Assert.Contains("\"CurrentLevel: Level_02\"", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}
}
