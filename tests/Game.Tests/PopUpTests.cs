using System.Linq;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player;

// Pop-ups, pause, settings, exit and the guided tutorials, through the host's commands as a player goes.
public class PopUpTests
{
	static PersistentDataSystem Data { get { return SingletonGameObject<PersistentDataSystem>.Instance; } }

	static PopUpsManager Pause { get { return Object.FindObjectOfType<PopUpManagerPauseGame>(); } }

	// In play: the level's win (or lose) rule becomes "fewer than 100 shots left", so the next shot ends the level so.
	internal static void EndAtTheNextShot(BubbleGameConditionType end)
	{
		var rule = new GameConditionData { cMode = BubbleGameConditionMode.BULLETS, cOperator = BubbleGameConditionOperator.LESSTHAN, number = 100 };
		BSGameConditionBase c = BubbleShooter.Instance.gameConditionsManager.conditions.First(w => w.conditionType == end);
		c.inclusiveConditions.Clear();
		c.inclusiveConditions.Add(rule);
	}

	// Opens the group as a button wired to it in the editor would, and lets it settle.
	static void Open(string group)
	{
		SingletonGameObject<CommonFlow>.Instance.ShowPopUpGroup(group);
		Commands.Settle();
	}

	// The pause pop-up plays its in and out animations in real time while the game's time stands (near) still.
	[Fact]
	public void PopUpsAnimateWhileTheGameIsPaused()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		PopUpsManager pause = Pause;
		pause.ShowPopUpGroup(GamePopUps.Pause, null);
		Assert.Equal(0.0001f, Time.timeScale);
		Engine.RunSeconds(0.15f);
		Animation anim = pause.currentGroupPopUps[0].anim;
		Assert.True(anim.IsPlaying("PopUpIn"));
		Assert.Equal(PopUpsManagerState.OPENING, pause.state);
		Engine.RunSeconds(0.2f);
		Assert.Equal(PopUpsManagerState.IDLE, pause.state);

		Commands.Run("click Close");
		Assert.Empty(pause.currentGroupPopUps);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.Exceptions);
	}

	// The fireball's buy pop-up (none in stock) and the pause pop-up over it: closing the first leaves the game paused
	// under the second, until that closes too.
	[Fact]
	public void TheGameStaysPausedWhileAnotherManagersPopUpIsOpen()
	{
		Player.NewGame();
		Data.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_FIREBALL, true);
		Player.StartLevel("Level_01");
		Commands.Run("click Fireball");
		Commands.Run("click Pause");
		Assert.Equal(0.0001f, Time.timeScale);
		Commands.Run("click FireballManager/PopUps/Popup_buy_PowerUp(Clone)/Close");
		Assert.Null(Object.FindObjectOfType<PopUpManagerPowerupGameplay>().currentGroup);
		Assert.Equal(0.0001f, Time.timeScale);
		Commands.Run("click PauseParent/PopUp_pause_game(Clone)/Close");
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.Exceptions);
	}

	// While a CommonFlow group is open the level clock stands, even one that leaves the game's time running (loading).
	[Fact]
	public void TheLevelClockStandsWhileACommonFlowGroupIsOpen()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		Commands.Run("shoot 360 900");
		Open(CommonFlowPopUpsManager.POPUP_LOADING);
		Assert.Equal(1f, Time.timeScale);
		int time = BubbleShooter.Instance.levelTime;
		Commands.Run("wait 3");
		Assert.Equal(time, BubbleShooter.Instance.levelTime);
		SingletonGameObject<CommonFlow>.Instance.popUpsMgr.CloseCurrentPopUp();
		Commands.Run("wait 3");
		Assert.InRange(BubbleShooter.Instance.levelTime, time + 2, time + 4);
	}

	// The level's target pop-up hides the top bars of the game's conditions until it closes.
	[Fact]
	public void TheTargetPopUpHidesTheTopBarsWhileOpen()
	{
		Player.NewGame();
		Commands.Run("click Play");
		Player.TapLevel("Level_01");
		Commands.Run("click Play");
		GameConditionsUI ui = Object.FindObjectOfType<GameConditionsUI>();
		Assert.Equal("Popup_Target_ClearTop", Group());
		Assert.False(ui.menuUpLeft.activeSelf || ui.menuUpRight.activeSelf);
		Commands.Run("click Close");
		Assert.True(ui.menuUpLeft.activeSelf && ui.menuUpRight.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	// After a lost level, back on the map (a load that starts no game), the next level's target pop-up stays until closed.
	[Fact]
	public void TheNextTargetStaysAfterTheMap()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		EndAtTheNextShot(BubbleGameConditionType.LOSE);
		Commands.Run("shoot 360 900");
		Commands.Run("click Close");
		Commands.Run("wait 3");
		Commands.Run("click Map");
		Player.TapLevel("Level_01");
		Commands.Run("click Play");
		Assert.Equal("Popup_Target_ClearTop", Group());
		Assert.Empty(Engine.Exceptions);
	}

	// Under the open pause pop-up a shot does nothing; once it closes the same shot goes.
	[Fact]
	public void GameplayIgnoresTapsUnderAPopUp()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		int shots = BubbleShooter.Instance.gameConditionsManager.shotsRemaining;
		Commands.Run("click Pause");
		Commands.Run("shoot 360 900");
		Assert.Equal(shots, BubbleShooter.Instance.gameConditionsManager.shotsRemaining);
		Commands.Run("click Close");
		Commands.Run("shoot 360 900");
		Assert.Equal(shots - 1, BubbleShooter.Instance.gameConditionsManager.shotsRemaining);
	}

	// Exit in the pause (settings) pop-up ends the game the player left and goes back to the title through the loading
	// pop-up; the level then starts again from the map.
	[Fact]
	public void ExitFromSettingsReturnsToTheTitle()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		Commands.Run("click Pause");
		Commands.Run("click Exit");
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Null(Group());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(BubbleShooter.Instance.bubbleShooterGameStarted);
		Player.StartLevel("Level_01");
		Assert.Null(Group());
		Assert.True(BubbleShooter.Instance.bubbleShooterGameStarted);
		Assert.Empty(Engine.Exceptions);
	}

	// Escape on the title calls UC's exit on the Android activity and asks whether to leave; Close keeps the game, Exit
	// ends the program (its own process: the game's singletons stay quitting for good).
	[Fact]
	public void EscapeOnTheTitleAsksAndExitEndsTheProgram()
	{
		Player.NewGame();
		Assert.Contains("UnityPlayerActivity ucGameExitGame()\n", Player.Logged(() => Commands.Run("key Escape")));
		Assert.Equal(CommonFlowPopUpsManager.MASK_TUTORIAL_EXIT_GAME, Group());
		Commands.Run("click Close");
		Assert.Null(Group());

		var start = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
			{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
		start.Environment["GAME_DATA_PATH"] = System.Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		using (var host = System.Diagnostics.Process.Start(start))
		{
			host.StandardInput.Write("key Escape\nclick Exit\nlook\n");
			string output = host.StandardOutput.ReadToEnd();
			Assert.True(host.WaitForExit(60000));
			Assert.Contains("clicked CommonFlow/Canvas/PopUps/Popup_ExitGame(Clone)/Exit", output);
			Assert.DoesNotContain("clicked CommonFlow/Canvas/PopUps/Popup_ExitGame(Clone)/Exit\nscene Main", output);
		}
	}

	// Closing the error pop-up in play offers to continue (more moves); elsewhere it just closes.
	[Fact]
	public void TheErrorPopUpLeadsBackToContinuingInPlay()
	{
		Player.NewGame();
		Commands.Run("click Play");
		Open(CommonFlowPopUpsManager.POPUP_ERROR);
		Commands.Run("click Close");
		Assert.Null(Group());
		Commands.Run("tap 360 640");
		Commands.Run("click Play");
		Commands.Run("click Close");
		Open(CommonFlowPopUpsManager.POPUP_ERROR);
		Commands.Run("click Close");
		Assert.Equal(CommonFlowPopUpsManager.POPUP_ADD_MOVEMENTS, Group());
		Assert.Empty(Engine.Exceptions);
	}

	// The level that unlocks a booster shows its guided tutorial once, its mask placed for the screen: the tap selects the
	// booster, the next one starts the level.
	[Fact]
	public void ABoosterTutorialShowsOnceAtItsLevel()
	{
		Player.NewGame();
		Data.SetBetterLevelWon("Level_03");
		Commands.Run("click Play");
		Player.TapLevel("Level_04");
		Assert.Equal(CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_01, Group());
		Assert.Equal(new Vector3(0f, -400f, 0f), ((RectTransform)Object.FindObjectOfType<MaskTutorialBooster>().transform.Find("Mask")).anchoredPosition3D);
		Commands.Run("click Tap");
		Assert.True(Data.IsBoosterActive(BOOSTER_TYPES.EXTRA_BUBBLES));
		Assert.Equal(CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_NEXT, Group());
		Commands.Run("click Tap");
		Assert.Equal("Gameplay_dyn", Application.loadedLevelName);

		PlayerPrefs.Save();
		Content.Start(1);
		Commands.Run("click Play");
		Player.TapLevel("Level_04");
		Assert.Equal(CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM, Group());
		Assert.Empty(Engine.Exceptions);
	}

	// From the map into the level, the target pop-up closed: what opens then.
	static string PastTheTarget(string level)
	{
		Commands.Run("click Play");
		Player.TapLevel(level);
		Commands.Run("click Play");
		return Commands.Run("click Close");
	}

	// Level 1's swap tutorial pop-up follows its target; its Close opens the guided tutorial, whose tap swaps the loaded
	// bubbles. Played again, the level shows the pop-up, and its Close just closes.
	[Fact]
	public void ATutorialPopUpGuidesOnceAndItsTapSwapsTheBubbles()
	{
		Player.NewGame();
		Assert.Contains("opened " + Tutorials.BallChange + "\n", PastTheTarget("Level_01"));
		Commands.Run("click Close");
		Assert.Equal(CommonFlowPopUpsManager.MASK_TUTORIAL_BALL_CHANGE, Group());
		string tapped = Commands.Run("click Tap");
		Assert.Contains("- shooter 1:Red, 2:Blue\n", tapped);
		Assert.Contains("+ shooter 2:Blue, 1:Red\n", tapped);
		Assert.Null(Group());

		Commands.Run("click Pause");
		Commands.Run("click Exit");
		Assert.Contains("opened " + Tutorials.BallChange + "\n", PastTheTarget("Level_01"));
		Commands.Run("click Close");
		Assert.Null(Group());
		Assert.Empty(Engine.Exceptions);
	}

	// Level 2's rainbow tutorial pop-up follows its target; its guided tutorial loads a rainbow from stock, then aims it
	// off the wall and shoots it.
	[Fact]
	public void TheRainbowTutorialUsesThePowerUpAndShootsIt()
	{
		Player.NewGame();
		Data.SetPowerUpAmount(POWERUP_TYPES.Rainbow, 1);
		Data.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_RAINBOW, true);
		Data.SetBetterLevelWon("Level_01");
		Assert.Contains("opened " + Tutorials.Rainbow + "\n", PastTheTarget("Level_02"));
		Commands.Run("click Close");
		Assert.Contains("+ shooter 20:Rainbow, ", Commands.Run("click Tap"));
		Assert.Equal(0, Data.GetPoweUpAmount(POWERUP_TYPES.Rainbow));
		Assert.Equal(CommonFlowPopUpsManager.MASK_TUTORIAL_RAINBOW_SHOOT, Group());
		Assert.Contains("- shooter 20:Rainbow, ", Commands.Run("click Tap"));
		Assert.Null(Group());
		Assert.Empty(Engine.Exceptions);
	}
}
