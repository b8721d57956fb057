using System;
using System.IO;
using System.Linq;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Win, lose, continue, lives and time, played through the host's commands as a player would.
public class ResultTests
{
	static PersistentDataSystem Data { get { return SingletonGameObject<PersistentDataSystem>.Instance; } }
	static BShooterGameConditionsManager Conditions { get { return BubbleShooter.Instance.gameConditionsManager; } }

	static void NewGame()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "bs-tests-" + Guid.NewGuid()));
		Content.Start(1);
	}

	// From the title to the level's confirm pop-up, Play (and the target pop-up closed when the level starts).
	static void StartLevel(string level)
	{
		Commands.Run("click Play");
		string tap = Commands.Look().Split('\n').Single(l => l.StartsWith("tap ") && l.Contains("/" + level + " at "));
		string[] at = tap.Substring(tap.IndexOf(" at ") + 4).Split(' ');
		Commands.Run("tap " + at[0] + " " + at[1]);
		Commands.Run("click Play");
		if (Application.loadedLevelName == "Gameplay_dyn") Commands.Run("click Close");
	}

	static string Group()
	{
		PopUpGroupAsset g = SingletonGameObject<CommonFlow>.Instance.popUpsMgr.currentGroup;
		return g == null ? null : g.name;
	}

	// Shoots straight at a bubble of the loaded colour (match) or of another one, preferring one no other bubble hides
	// and, to match, one with a neighbour of its colour (waits when nothing is loaded).
	static void Shoot(bool match)
	{
		BubbleShooter bs = BubbleShooter.Instance;
		BubbleBullet bullet = bs.newShootersManager.currentShooter.selectedBubble;
		var bubbles = bs.level.hexGrids.SelectMany(g => g.bubbles).Where(b => b != null).ToList();
		if (bullet == null || bubbles.Count == 0) { Commands.Run("wait 1"); return; }
		Vector2 from = bs.newShootersManager.currentShooter.transform.position;
		Func<Bubble, Vector2> at = b => b.transform.position;
		float size = bubbles.Count < 2 ? 1f : bubbles.SelectMany(b => bubbles.Where(o => o != b).Select(o => Vector2.Distance(at(b), at(o)))).Min();
		Func<Bubble, Vector2, bool> hides = (b, to) => Vector2.Distance(at(b), from + Vector2.ClampMagnitude(Vector2.Dot(at(b) - from, (to - from).normalized) * (to - from).normalized, (to - from).magnitude)) < size;
		Bubble target = bubbles.OrderBy(t => (t.bubbleId == bullet.bData.id) == match ? 0 : 2)
			.ThenBy(t => bubbles.Any(b => b != t && hides(b, at(t))) ? 1 : 0)
			.ThenBy(t => match && bubbles.Any(b => b != t && b.bubbleId == t.bubbleId && Vector2.Distance(at(b), at(t)) < size * 1.1f) ? 0 : 1)
			.ThenBy(t => at(t).y).First();
		Vector3 s = bs.camera.WorldToScreenPoint(at(target));
		Commands.Run("shoot " + (int)s.x + " " + (int)s.y);
	}

	static void ShootUntil(string popUp, bool match)
	{
		for (int i = 0; i < 40 && Group() != popUp; i++) Shoot(match);
		Assert.Equal(popUp, Group());
	}

	[Fact]
	public void WinningLevelOneShowsScoreAndStarsAndUnlocksLevelTwoForGood()
	{
		NewGame();
		StartLevel("Level_01");
		ShootUntil("Popup_you_won", true);
		Commands.Run("wait 10");
		int stars = Data.GetLevelStars("Level_01");
		Assert.InRange(stars, 1, 3);
		Assert.Equal(Conditions.score, Data.GetLevelScore("Level_01"));
		Assert.Contains("/Popup_you_won(Clone)/Score \"" + Conditions.score + "\"", Commands.Look());
		Assert.Equal(stars, UnityEngine.Object.FindObjectOfType<GameResultConfirm>().Stars.Count(a => a.GetCurrentAnimatorStateInfo(0).IsName("Stars_win")));

		Commands.Run("click Map");
		string[] map = Commands.Look().Split('\n');
		Assert.Contains(map, l => l.Contains("/Level_01 at ") && l.EndsWith(" open stars " + stars));
		Assert.Contains(map, l => l.Contains("/Level_02 at ") && l.EndsWith(" open stars 0"));
		Assert.Empty(Engine.Exceptions);

		// A new start keeps both (the map's stars beside level 1 are not set up again then: WorldButton, see report).
		PlayerPrefs.Save();
		Content.Start(1);
		Commands.Run("click Play");
		Assert.Contains("/Level_02 at ", Commands.Look().Split('\n').Single(l => l.EndsWith(" open stars 0")));
		Assert.Equal(stars, Data.GetLevelStars("Level_01"));
	}

	[Fact]
	public void LosingByShotsAndPayingCoinsGivesMoreShots()
	{
		NewGame();
		Data.SetCurrencyAmount(20);
		StartLevel("Level_01");
		ShootUntil("Popup_AddMovements", false);
		Assert.Equal(0, Conditions.shotsRemaining);
		Commands.Run("click Buy");
		Assert.Equal("Popup_Successful", Group());
		Assert.Equal(3, Conditions.shotsRemaining);
		Assert.Equal(20 - 6, Data.GetCoins());
		Commands.Run("click Close");
		ShootUntil("Popup_AddMovements", false);
		Assert.Equal(5, Data.GetLives());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LosingWithTooFewCoinsAsksForCoinsAndGivingUpTakesALife()
	{
		NewGame();
		Data.SetCurrencyAmount(5);
		StartLevel("Level_01");
		ShootUntil("Popup_AddMovements", false);
		Commands.Run("click Buy");
		Assert.Equal("Popup_need_sunsets", Group());
		Assert.Equal(5, Data.GetCoins());
		Commands.Run("click Close");
		Commands.Run("click Close");
		Assert.Equal("Popup_you_lose_time", Group());
		Assert.Equal(AppData.maxLives - 1, Data.GetLives());
		Commands.Run("wait 3");
		Assert.Equal("Popup_youlose_score", Group());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WithNoLivesTheLevelDoesNotStart()
	{
		NewGame();
		Data.SetLives(0);
		StartLevel("Level_01");
		Assert.Equal("worldscroll 1", Application.loadedLevelName);
		Assert.Equal("Popup_Using_sunsets", Group());
	}

	// Level 2 loses when its clock reaches 90 s; more time is measured from the limit (90 of 100 after +10 s).
	[Fact]
	public void ATimedLevelEndsByTimeAndContinuesFromTheLimit()
	{
		NewGame();
		Data.SetBetterLevelWon("Level_01");
		Data.SetCurrencyAmount(6);
		StartLevel("Level_02");
		Shoot(true);
		Commands.Run("wait 85");
		Assert.Null(Group());
		Commands.Run("wait 10");
		Assert.Equal("Popup_AddMovements", Group());
		Assert.Contains("\"Out of time! Get more and keep playing?\"", Commands.Look());
		Commands.Run("click Buy");
		Assert.Equal(90, BubbleShooter.Instance.levelTime);
		Assert.Equal(100, Conditions.GetMaxTime());
		Assert.Empty(Engine.Exceptions);
	}

	// A LOSE rule "shots MORETHAN 20" allows 21 shots, the other operators 20; each operator as a WIN rule on the score.
	[Theory]
	[InlineData(BubbleGameConditionOperator.MORETHAN, 21, "001")]
	[InlineData(BubbleGameConditionOperator.EQUAL_OR_MORETHAN, 20, "011")]
	[InlineData(BubbleGameConditionOperator.LESSTHAN, 20, "100")]
	[InlineData(BubbleGameConditionOperator.EQUAL_OR_LESSTHAN, 20, "110")]
	[InlineData(BubbleGameConditionOperator.EQUALS, 20, "010")]
	[InlineData(BubbleGameConditionOperator.DIFFERENT, 20, "101")]
	public void ConditionOperators(BubbleGameConditionOperator op, int shots, string winsAtScores)
	{
		NewGame();
		var rule = new GameConditionData { cMode = BubbleGameConditionMode.BULLETS, cOperator = op, number = 20 };
		Conditions.InitTimeConditions(new System.Collections.Generic.List<BSGameConditionBase> { new BSGameConditionBase { conditionType = BubbleGameConditionType.LOSE, inclusiveConditions = { rule } } });
		Assert.Equal(shots, Conditions.shotsRemaining);

		rule.cMode = BubbleGameConditionMode.SCORE;
		Conditions.conditions[0].conditionType = BubbleGameConditionType.WIN;
		string wins = "";
		foreach (int score in new[] { 19, 20, 21 })
		{
			PlayerPrefs.DeleteKey("WIN");
			Conditions.score = score;
			Conditions.CheckPostConditions();
			wins += PlayerPrefs.GetInt("WIN", 0);
		}
		Assert.Equal(winsAtScores, wins);
	}
}
