using System;
using System.IO;
using System.Linq;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Analytics, UC and Umeng, native messages and video offers, through their stand-ins as the game calls them.
public class ServicesTests
{
	// Level start, first move and a lost level's end: the analytics events (no completion or first victory), UC's activity
	// calls and Umeng's level events with the values the code computes, the end sent once; no video offers, so the video
	// button stays off.
	[Fact]
	public void LevelStartFirstMoveAndEndReachAnalyticsUcAndUmeng()
	{
		Player.NewGame();
		string start = Player.Logged(() => Player.StartLevel("Level_01"));
		Assert.Contains("--- Analytics: MovesAtStartOfGame ---", start);
		Assert.Contains("[Umeng] StartLevel Level_01\n", start);
		Assert.Contains("UnityPlayerActivity ucSendStartActivity(, 01, 1, Level_01)\n", start);

		int shots = 0;
		// After the first shot, the player is down to the last one.
		string play = Player.Logged(() => { Commands.Run("shoot 200 1000"); shots++; BubbleShooter.Instance.gameConditionsManager.bulletsShot += BubbleShooter.Instance.gameConditionsManager.shotsRemaining - 1;
			while (shots < 40 && !Commands.Look().Contains("Popup_AddMovements(Clone) (IDLE)")) { Commands.Run("shoot 200 1000"); shots++; } });
		UserGameplayStats stats = UnityEngine.Object.FindObjectOfType<UserGameplayStats>();
		Assert.Equal(shots, stats.movesUsed);
		Assert.Single(play.Split('\n'), l => l.Contains("Analytics: FirstMoveSpent"));
		Assert.Contains("NO_OFFERS_AVAILABLE\n", play);
		Assert.False(UnityEngine.Object.FindObjectOfType<PopUpAddMovements>().WatchVideoButton.interactable);

		int score = BubbleShooter.Instance.gameConditionsManager.score;
		string end = Player.Logged(() => { Commands.Run("click Close"); Commands.Run("click Map"); });
		Assert.Contains("[Umeng] FailLevel Level_01\n", end);
		Assert.Contains("ucSendFinishActivity(, 01, 1, Level_01, False, " + BubbleShooter.Instance.levelTime + ")\n", end);
		Assert.Single(end.Split('\n'), l => l.Contains("End_puzzle:lose:Continue_False:PowerUp_False:Points," + score + " "));
		Assert.Contains("End_puzzle:lose:Continue_False:PowerUp_False:Duration," + (int)stats.gameDuration + " ", end);
		Assert.Contains("--- Analytics: LevelFail ---", end);
		Assert.DoesNotContain("Analytics: LevelCompleted", end);
		Assert.DoesNotContain("Tries Before First Victory", end);
		Assert.DoesNotContain("End_puzzle:exit", end);
		Assert.Empty(Engine.Exceptions);
	}

	// Leaving the app schedules the day and week reminders, coming back cancels them; so does a new start after the
	// app was left. Notifications are registered on the first run only.
	[Fact]
	public void RemindersAreScheduledOnLeavingAndCancelledOnComingBack()
	{
		Player.NewGame();
		string day = LocalizationManager.Instance.GetLocalizedString("KEY_NOTIFICATION_TIME_DAY_MESSAGE");
		string week = LocalizationManager.Instance.GetLocalizedString("KEY_NOTIFICATION_TIME_WEEK_MESSAGE");
		Assert.False(NativeMessagesSystem.Scheduled.ContainsKey(day));
		Engine.Pause(true);
		Assert.Equal(24 * 60 * 60, NativeMessagesSystem.Scheduled[day]);
		Assert.Equal(7 * 24 * 60 * 60, NativeMessagesSystem.Scheduled[week]);
		Engine.Pause(false);
		Assert.False(NativeMessagesSystem.Scheduled.ContainsKey(day) || NativeMessagesSystem.Scheduled.ContainsKey(week));

		Engine.Pause(true);
		PlayerPrefs.Save();
		string restart = Player.Logged(() => Content.Start(1));
		Assert.False(NativeMessagesSystem.Scheduled.ContainsKey(day) || NativeMessagesSystem.Scheduled.ContainsKey(week));
		Assert.DoesNotContain("RegisterForNotifications", restart);
	}

	// The rate-app prompt shows at the configured level (levelFirstRateApp); "Not now" moves it to levelSecondRateApp,
	// so the level does not ask again.
	[Fact]
	public void RateAppPromptShowsAtTheConfiguredLevelUntilAnswered()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon("Level_04");
		string first = Player.Logged(() => Player.StartLevel("Level_05"));
		Assert.Single(first.Split('\n'), l => l == "[NativeMessages] ShowMessage Rate this app: Enjoying the game? Please take a moment to rate it. [Not now] [Rate now] []");
		NativeMessagesSystem.Press(0);
		Assert.Equal(SingletonGameObject<ManagerAppConfig>.Instance.configData.levelSecondRateApp, PlayerPrefs.GetString("TLP_Level_Rate_Us"));

		PlayerPrefs.Save();
		Content.Start(1);
		Assert.DoesNotContain("ShowMessage", Player.Logged(() => Player.StartLevel("Level_05")));
		Assert.Empty(Engine.Exceptions);
	}
}
