using System.Linq;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player;

// The gameplay screen's HUD and effects as `look` shows them, played through the host's commands.
public class HudTests
{
	static BubbleShooter Main { get { return BubbleShooter.Instance; } }
	static HexGrid Grid { get { return Main.level.hexGrids[0]; } }

	// Level 1's bottom row holds pairs; shot from the side, the bullet lands below the pair of its colour and the three pop.
	static string ShootAtPair()
	{
		int id = Main.newShootersManager.currentShooter.selectedBubble.bubbleId, q = 2;
		while (At(q, -4).bubbleId != id || At(q + 1, -4).bubbleId != id) q += 2;
		Vector2 p = Main.camera.WorldToScreenPoint(Grid.nhc.GetWorldPosition(new BSHexCoord(q < 5 ? q : q + 1, -4)));
		return Commands.Run("shoot " + (int)p.x + " " + (int)p.y);
	}

	[Fact]
	public void BubblesPopInWhenTheTargetPopUpCloses()
	{
		Player.NewGame();
		Commands.Run("click Play");
		Player.TapLevel("Level_01");
		Commands.Run("click Play");
		Assert.Contains("\nbubbles popping in 40\n", Commands.Look());
		Assert.All(Grid.bubbles, b => Assert.True(b.transform.localScale.x < 1f));
		// The level's swap tutorial follows the target: closed, its guided tap done.
		Commands.Run("click Close");
		Commands.Run("click Close");
		Assert.Contains("- bubbles popping in 40", Commands.Run("click Tap"));
		Assert.All(Grid.bubbles, b => Assert.Equal(Vector3.one, b.transform.localScale));
	}

	[Fact]
	public void AMatchShowsPointsAtThePoppedBubblesAComboWordAndOneShotLessOnTheCounter()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		Assert.Contains("\nshots counter 25\n", Commands.Look());
		string said = ShootAtPair();
		Assert.Contains("+ shots counter 24\n", said);
		Assert.Contains("+ combo word Good\n", said);
		Assert.True(said.Split('\n').Count(l => l.StartsWith("+ +points 10 at ")) >= 2);
		Assert.Empty(Engine.Exceptions);
	}

	// Each matching shot in a row raises the multiplier (Turns calls AddNewMatch); from x3 on its word shows the number,
	// also in a level played again in the same scene (the retry).
	[Fact]
	public void ThirdMatchInARowShowsTheMultiplierWordAlsoAfterARetry()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		Main.Retry();
		Commands.Run("wait 1");
		for (int i = 0; i < 3; i++) Main.gameConditionsManager.AddNewMatch();
		Assert.Contains("\ncombo word Multiplier 3\n", Commands.Look());
	}

	[Fact]
	public void ScoreBarFillsAndLightsTheStarsThatTheScorePasses()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		Main.gameConditionsManager.score = 2700;
		Commands.Run("wait 2.5");
		Assert.Contains("\nscore bar 45% stars lit Star1,Star2\n", Commands.Look());
	}

	// The hint shows once the level is ready, a shot hides it; 25 s without a shot the mascot asks for attention and it comes back.
	[Fact]
	public void HintComesBackWhenTheMascotAsksForAttentionAfterIdle()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		Assert.Contains("\nhint shown\n", Commands.Look());
		Assert.Contains("- hint shown\n", ShootAtPair());
		Commands.Run("wait 21");
		Assert.DoesNotContain("\nhint shown\n", Commands.Look());
		Assert.Contains("+ hint shown\n", Commands.Run("wait 3"));
	}

	[Fact]
	public void TimeGoalCountsDownAndTurnsRedUnderTenSeconds()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon("Level_01");
		Player.StartLevel("Level_02");
		Assert.Contains("\ngoal TIME 90\n", Commands.Look());
		// The clock runs from the first shot, the one the level's rainbow tutorial guides as it starts.
		Commands.Run("wait 80");
		Assert.DoesNotContain(" red\n", Commands.Look());
		Commands.Run("wait 1.5");
		Assert.Matches("\ngoal TIME [0-9] red\n", Commands.Look());
	}

	// Level 5's stars free themselves after the first shot and the level is won: each flies to the screen's star
	// target and, when its star has played there, the goal counts it.
	[Fact]
	public void FreedStarsFlyToTheTargetAndTheGoalCountsThem()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon("Level_04");
		Player.StartLevel("Level_05");
		Assert.Contains("\ngoal FREE_STAR 0/2\n", Commands.Look());
		Assert.Contains("Popup_you_won", Shoot(Cell(4, -4)));
		Assert.Contains("\ngoal FREE_STAR 2/2\n", Commands.Look());
	}

	// Level 4 starts with the extra bubbles its booster tutorial switches on: the counter shows them from the start.
	// Its blue pair sits on its two objective cells: popping it frees them, each sends a star to the target, the goal counts.
	[Fact]
	public void ClearTopGoalCountsTheFreedObjectiveCells()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon("Level_03");
		Player.StartLevel("Level_04");
		Assert.Contains("\ngoal CLEAR_TOP 0/2\n", Commands.Look());
		Assert.Matches("shots left 33 (.|\n)*\nshots counter 33\n", Commands.Look());
		Vector2 p = Main.camera.WorldToScreenPoint(Grid.nhc.GetWorldPosition(new BSHexCoord(6, -4)));
		Assert.Contains("+ goal CLEAR_TOP 2/2\n", Commands.Run("shoot " + (int)p.x + " " + (int)p.y));
	}

	// Level 7's page pops to the loaded blue: a page flies to the target and the pages goal counts it.
	[Fact]
	public void PagesGoalCountsThePoppedPage()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon("Level_06");
		Player.StartLevel("Level_07");
		Assert.Contains("\ngoal PAGES 0/1\n", Commands.Look());
		Assert.Equal(2, Main.newShootersManager.currentShooter.selectedBubble.bubbleId);
		Vector2 p = Main.camera.WorldToScreenPoint(Grid.nhc.GetWorldPosition(new BSHexCoord(4, -3)));
		Assert.Contains("+ goal PAGES 1/1\n", Commands.Run("shoot " + (int)p.x + " " + (int)p.y));
	}

	// Won with shots left: the party fires them for points, and the result pop-up opens after it with the saved score.
	// The next level (timed) shows no shot count.
	[Fact]
	public void WinPartyScoresTheShotsLeftBeforeTheResultPopUpShowsTheSavedScore()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
		GameConditionData win = Main.gameConditionsManager.conditions.First(c => c.conditionType == BubbleGameConditionType.WIN).inclusiveConditions[0];
		win.cMode = BubbleGameConditionMode.SCORE;
		win.cOperator = BubbleGameConditionOperator.EQUAL_OR_MORETHAN;
		win.number = 30;
		int atWin = -1, shotsAtEnd = -1;
		string groupAtEnd = "";
		Main.OnBubbleGameWin.AddListener(() => atWin = Main.gameConditionsManager.score);
		Main.OnGameplayFinishEvent.AddListener((won, s) => { shotsAtEnd = Main.gameConditionsManager.shotsRemaining; groupAtEnd = Group(); });
		Assert.Contains("Popup_you_won", ShootAtPair());
		Assert.Equal(0, shotsAtEnd);
		Assert.Null(groupAtEnd);
		int score = Main.gameConditionsManager.score;
		Assert.True(score >= atWin + 24 * 20);
		Assert.Equal(score, SingletonGameObject<PersistentDataSystem>.Instance.GetLevelScore("Level_01"));
		Commands.Run("wait 3");
		Assert.Contains("/Popup_you_won(Clone)/Score \"" + score + "\"", Commands.Look());

		Commands.Run("click Next");
		Commands.Run("click Close");
		Assert.Contains("\nshots counter infinite\n", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}

	// Level 4 (clear the top) given a time rule too in the level editor, saved and played: a retry shows the two goals once.
	[Fact]
	public void ARetryShowsEachGoalOnce()
	{
		LevelEditorTests.EditLevel("Level_04", "Level_03");
		Commands.Run("click Condition1/Add");
		Commands.Run("click Condition1/Rules/Content/Rule(Clone)/Mode");
		Commands.Run("click Save");
		Commands.Run("click Play");
		Main.Retry();
		Commands.Run("wait 1");
		Assert.Equal(new[] { "goal CLEAR_TOP", "goal TIME" }, Commands.Look().Split('\n').Where(l => l.StartsWith("goal ")).Select(l => string.Join(" ", l.Split(' ').Take(2))).OrderBy(l => l));
		Assert.Empty(Engine.Exceptions);
	}
}
