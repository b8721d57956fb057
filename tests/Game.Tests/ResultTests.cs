using System;
using System.Linq;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player;

// Win, lose, continue, lives and time, played through the host's commands as a player would.
public class ResultTests
{
	static PersistentDataSystem Data { get { return SingletonGameObject<PersistentDataSystem>.Instance; } }
	static BShooterGameConditionsManager Conditions { get { return BubbleShooter.Instance.gameConditionsManager; } }

	// To match: at the empty cell, reachable in a straight line, beside a bubble of the loaded colour, one with a
	// neighbour of its colour first. To lose: straight at the lowest bubble of another colour.
	static void Shoot(bool match)
	{
		BubbleShooter bs = BubbleShooter.Instance;
		BubbleBullet bullet = bs.newShootersManager.currentShooter.selectedBubble;
		NewHexCoords hex = bs.level.hexGrids[0].nhc;
		Func<BSHexCoord, Bubble> at = c => hex.GetBubbleFromHexCoord(c);
		Func<BSHexCoord, Vector2> pos = c => hex.GetWorldPosition(c);
		Func<Bubble, BSHexCoord> cell = b => new BSHexCoord(b.hexCoordQ, b.hexCoordR);
		var bubbles = bs.level.hexGrids[0].bubbles.Where(b => b != null && at(cell(b)) == b).ToList();
		if (bullet == null || bubbles.Count == 0) { Commands.Run("wait 1"); return; }
		Vector2 from = bs.newShootersManager.currentShooter.transform.position;
		// Nothing but the cell's own neighbours within a bubble of the straight path to it.
		Func<BSHexCoord, bool> reachable = c => bubbles.All(b => c.Neighbors().Contains(cell(b)) ? true
			: Vector2.Distance(b.transform.position, from + Vector2.ClampMagnitude(Vector2.Dot((Vector2)b.transform.position - from, (pos(c) - from).normalized) * (pos(c) - from).normalized, (pos(c) - from).magnitude)) > 1.05f);
		Vector2 aim;
		if (match)
		{
			var cells = bubbles.Where(b => b.bubbleId == bullet.bData.id)
				.OrderBy(b => cell(b).Neighbors().Any(n => at(n) != null && at(n).bubbleId == b.bubbleId) ? 0 : 1)
				.SelectMany(b => cell(b).Neighbors()).Where(c => at(c) == null && pos(c).y > from.y + 2f && Mathf.Abs(pos(c).x - from.x) < 4f && reachable(c));
			if (!cells.Any()) { Commands.Run("wait 1"); Commands.Run("shoot " + Screen.width / 2 + " " + Screen.height * 3 / 4); return; }
			aim = pos(cells.First());
		}
		else aim = bubbles.Where(b => b.bubbleId != bullet.bData.id).OrderBy(b => b.transform.position.y).Select(b => (Vector2)b.transform.position).DefaultIfEmpty(pos(cell(bubbles[0]))).First();
		Vector3 s = bs.camera.WorldToScreenPoint(aim);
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
		Player.NewGame();
		Player.StartLevel("Level_01");
		ShootUntil("Popup_you_won", true);
		Commands.Run("wait 10");
		int stars = Data.GetLevelStars("Level_01");
		Assert.InRange(stars, 1, 3);
		Assert.Equal(Conditions.score, Data.GetLevelScore("Level_01"));
		Assert.Contains("/Popup_you_won(Clone)/Score \"" + Conditions.score + "\"", Commands.Look());
		Assert.Equal(stars, UnityEngine.Object.FindObjectOfType<GameResultConfirm>().Stars.Count(a => a.GetCurrentAnimatorStateInfo(0).IsName("Stars_win")));

		// Back on the map, level 1's stars come in one by one with their sounds; it turns to the new level and opens it by itself.
		Commands.Run("click Map");
		Commands.Run("wait 6");
		string[] map = Commands.Look().Split('\n');
		Assert.Contains(map, l => l.Contains("/Level_01 at ") && l.EndsWith(" open stars " + stars));
		Assert.Contains(map, l => l.Contains("/Level_02 at ") && l.EndsWith(" open stars 0"));
		Assert.Contains("pop-ups CommonFlow: PopupPlayLevelFromMapConfirmPopUp(Clone) (IDLE)", map);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip != null && a.clip.name == "map_star_" + stars);
		Assert.Empty(Engine.Exceptions);

		// A new start keeps both.
		PlayerPrefs.Save();
		Content.Start(1);
		Commands.Run("click Play");
		Commands.Run("wait 3");
		map = Commands.Look().Split('\n');
		Assert.Contains(map, l => l.Contains("/Level_01 at ") && l.EndsWith(" open stars " + stars));
		Assert.Contains(map, l => l.Contains("/Level_02 at ") && l.EndsWith(" open stars 0"));
	}

	[Fact]
	public void LosingByShotsAndPayingCoinsGivesMoreShots()
	{
		Player.NewGame();
		Data.SetCurrencyAmount(20);
		Player.StartLevel("Level_01");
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
		Player.NewGame();
		Data.SetCurrencyAmount(5);
		Player.StartLevel("Level_01");
		ShootUntil("Popup_AddMovements", false);
		Commands.Run("click Buy");
		Assert.Equal("Popup_need_sunsets", Group());
		Assert.Equal(5, Data.GetCoins());
		Commands.Run("click Close");
		Commands.Run("click Close");
		Assert.Equal("Popup_you_lose_time", Group());
		Assert.Equal(AppData.maxLives - 1, Data.GetLives());
		Commands.Run("wait 6");
		Assert.Equal("Popup_youlose_score", Group());
		// Retry (a life is left) plays the level again from its start.
		Commands.Run("click Retry");
		Assert.Equal("Gameplay_dyn", Application.loadedLevelName);
		Assert.Null(Group());
		Assert.Equal(25, Conditions.shotsRemaining);
		Assert.Equal(0, Conditions.score);
		Assert.Empty(Engine.Exceptions);
	}

	// Level 2 loses when its clock reaches 90 s; more time is measured from the limit (90 of 100 after +10 s).
	[Fact]
	public void ATimedLevelEndsByTimeAndContinuesFromTheLimit()
	{
		Player.NewGame();
		Data.SetBetterLevelWon("Level_01");
		Data.SetCurrencyAmount(6);
		Player.StartLevel("Level_02");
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
		Player.NewGame();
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
