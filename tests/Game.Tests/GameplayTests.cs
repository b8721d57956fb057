using System;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player;

// Level 1 as a player gets there; its bottom row R=-4 holds pairs (Q 2,3 / 4,5 / 6,7 / 8,9), the shooter stands below.
public class GameplayTests
{
	static BubbleShooter Main { get { return BubbleShooter.Instance; } }
	static HexGrid Grid { get { return Main.level.hexGrids[0]; } }
	static NewShooter Shooter { get { return Main.newShootersManager.currentShooter; } }
	static Vector2 OnScreen(Vector3 world) { return Main.camera.WorldToScreenPoint(world); }

	static void StartLevel1()
	{
		Player.NewGame();
		Player.StartLevel("Level_01");
	}

	// The pair is shot from the side towards the shooter, so the bullet lands below the pair: three pop, 10 points each.
	[Fact]
	public void ShotAtPairOfLoadedColourPopsTheThreeAndScores()
	{
		StartLevel1();
		int id = Shooter.selectedBubble.bubbleId, q = 2, count = Grid.bubbles.Count;
		while (At(q, -4).bubbleId != id || At(q + 1, -4).bubbleId != id) q += 2;
		string said = Shoot(Cell(q < 5 ? q : q + 1, -4));
		Assert.Contains("- grid 0 row -4: ", said);
		Assert.DoesNotContain(" " + q + ",-4=", Commands.Look());
		Assert.Null(At(q + 1, -4));
		Assert.Equal(count - 2, Grid.bubbles.Count);
		Assert.Equal(30, Main.gameConditionsManager.score);
		Assert.Empty(Engine.Exceptions);
	}

	// A red shot under the blue pair matches nothing and sticks there; a blue shot that pops the pair leaves it hanging: it falls.
	[Fact]
	public void NonMatchingShotSticksAndFallsWhenWhatHoldsItPops()
	{
		StartLevel1();
		// The swap tutorial's tap loaded the blue first: swapped back.
		Swap();
		Assert.Contains("\nshooter 1:Red, 2:Blue\n", Commands.Look());
		Shoot(Cell(7, -4));
		Assert.Equal(1, At(7, -5).bubbleId);
		Assert.Equal(0, Main.gameConditionsManager.score);
		Shoot(Cell(6, -5) - new Vector3(0.1f, 0f));
		Assert.Null(At(6, -4));
		Assert.Null(At(7, -5));
		Assert.DoesNotContain(" 7,-5=", Commands.Look());
	}

	[Fact]
	public void TapOnShooterSwapsLoadedBulletsAndAfterAShotTheNextComesUp()
	{
		StartLevel1();
		BubbleBullet first = Shooter.selectedBubble, second = Shooter.reloadSlot.nextReloadSlot.currentBullet;
		Vector2 shooter = OnScreen(Shooter.body.position);
		Commands.Run("tap " + shooter.x + " " + shooter.y);
		Assert.Same(second, Shooter.selectedBubble);
		Assert.Same(first, Shooter.reloadSlot.nextReloadSlot.currentBullet);
		Shoot(Cell(2, -4));
		Assert.Same(first, Shooter.selectedBubble);
		Assert.NotNull(Shooter.reloadSlot.nextReloadSlot.currentBullet);
		Assert.Equal(24, Main.gameConditionsManager.shotsRemaining);
	}

	[Fact]
	public void ShotAtSideWallBouncesAndLandsWhereTheSightEnded()
	{
		StartLevel1();
		Vector3 landed = Vector3.zero;
		Main.OnBubbleCreated.AddListener(b => landed = b.transform.position);
		Shoot(new Vector3(-3.5f, -1f));
		List<BounceData> sight = Shooter.bounceDatas;
		Assert.True(sight.Count >= 3);
		Assert.Equal(-4f, sight[1].worldPoint.x, 1);
		Assert.True(Vector3.Distance(sight[sight.Count - 1].worldPoint, landed) < 0.6f);
	}

	[Fact]
	public void ReleaseInsideCancelBandShootsNothing()
	{
		StartLevel1();
		BubbleBullet loaded = Shooter.selectedBubble;
		Vector2 body = OnScreen(Shooter.body.position), above = OnScreen(Shooter.body.position + Vector3.up * 1.5f);
		Commands.Run("drag " + above.x + " " + above.y + " " + body.x + " " + body.y);
		Assert.Same(loaded, Shooter.selectedBubble);
		Assert.False(Main.newShootersManager.shootInProgress);
		Assert.Equal(25, Main.gameConditionsManager.shotsRemaining);
	}

	// Rules on bubbles put below the board: a group of exactly three matches, two do not; a bubble is an orphan unless a
	// chain of bubbles links it to an anchor cell (the top row), even when the anchor's bubble is all that is left.
	[Fact]
	public void MatchNeedsThreeAndOnlyWhatAnAnchorHoldsStays()
	{
		StartLevel1();
		BSMatchConditionBase rules = Main.conditions[0];
		BubbleData red = Main.GetBubbleDataById(1);
		Func<int, int, Bubble> put = (q, r) => Grid.CreateBubbleOn(new BSHexCoord(q, r), red, false);
		Func<Bubble, bool> matches = b => rules.ValidMatch(Grid.GetMatchForNew(b, b.newHexCoord, new List<Bubble>(), b.bubbleId, rules, false));
		put(3, -9);
		put(4, -9);
		put(8, -9);
		Assert.True(matches(put(4, -10)));
		Assert.False(matches(put(8, -10)));

		Grid.DestroyBubble(At(1, 0), false);
		Grid.DestroyBubble(At(1, -1), false);
		Bubble hanging = put(0, -1);
		var orphans = new List<Bubble>();
		Grid.GetOrphans(ref orphans, true);
		Assert.Equal(5, orphans.Count);
		Assert.DoesNotContain(At(0, 0), orphans);
		Assert.DoesNotContain(hanging, orphans);
		Assert.All(orphans, b => Assert.True(b.newHexCoord.r <= -9));
	}

	// The shot flies at the shooter's speed: it lands once the aiming line's length at that speed has gone by.
	[Fact]
	public void ShotFliesAtTheShootersSpeed()
	{
		StartLevel1();
		float shot = 0f, landed = 0f;
		Main.OnBulletShot.AddListener((s, b) => shot = Time.time);
		Main.OnBubbleCreated.AddListener(b => landed = Time.time);
		Shoot(Cell(5, -4));
		float flight = Shooter.bounceDatas[Shooter.bounceDatas.Count - 1].distance / Shooter.speed;
		Assert.InRange(landed - shot, flight - 0.05f, flight + 0.05f);
	}

	// The pool is filled at the start with its amount of each plain colour: level 1 takes none of the yellow ones.
	[Fact]
	public void PoolHoldsItsAmountOfEachColour()
	{
		StartLevel1();
		Transform pool = Main.sProvider.transform;
		int yellow = 0;
		for (int i = 0; i < pool.childCount; i++)
		{
			Bubble b = pool.GetChild(i).GetComponent<Bubble>();
			if (b != null && !b.gameObject.activeSelf && b.bubbleId == 4) yellow++;
		}
		Assert.Equal(Main.bShooterData.bubblePoolAmmoutById, yellow);
	}

	// Level 1 saved with "out of time" losing only under 20 points, its score rule listed first: the clock counts to
	// the TIME rule's 1 second, and a player who scored 30 plays on past it.
	[Fact]
	public void TimeRuleAfterAScoreRuleSetsTheLimitAndLosesOnlyWithBoth()
	{
		Player.NewGame();
		Player.SaveLevel("Level_01", "{\"cMode\":7,\"cOperator\":2,\"number\":25,\"bubbleIds\":[]}",
			"{\"cMode\":5,\"cOperator\":4,\"number\":20,\"bubbleIds\":[]},{\"cMode\":8,\"cOperator\":2,\"number\":1,\"bubbleIds\":[]}");
		Player.StartLevel("Level_01");
		Assert.Contains("\nscore 0 shots left 0 time 0 of 1\n", Commands.Look());
		int id = Shooter.selectedBubble.bubbleId, q = 2;
		while (At(q, -4).bubbleId != id || At(q + 1, -4).bubbleId != id) q += 2;
		Shoot(Cell(q < 5 ? q : q + 1, -4));
		Assert.Equal(30, Main.gameConditionsManager.score);
		Commands.Run("wait 2");
		Assert.False(Main.bubbleLosed);
		Assert.Null(Group());
		Assert.True(Main.levelTime > 1);
	}

	// A green hung under the loaded colour's pair falls when the shot pops the pair, and below the screen goes back to the
	// effects pool. The next green dropped reuses it: it starts afresh with its small random push, so it ends its fall
	// as fast as the first did, not faster from the speed that one ended with.
	[Fact]
	public void ReusedFallingBubbleStartsItsFallAfresh()
	{
		StartLevel1();
		Action<int> drop = q =>
		{
			Grid.CreateBubbleOn(new BSHexCoord(q + 1, -5), Main.GetBubbleDataById(3), false);
			Assert.Equal(At(q, -4).bubbleId, Shooter.selectedBubble.bubbleId);
			Shoot(Cell(q, -5) - new Vector3(0.1f, 0f));
		};
		drop(6);
		var pooled = LPEffectsPool.Instance.effectById[3]["Falling_Green"];
		OnOrphanDeadBehaviour falling = (OnOrphanDeadBehaviour)Assert.Single(pooled);
		Assert.False(falling.gameObject.activeSelf);
		Vector2 v1 = falling.GetComponent<Rigidbody2D>().velocity;
		drop(4);
		Assert.Same(falling, Assert.Single(pooled));
		Assert.InRange(falling.GetComponent<Rigidbody2D>().velocity.y, v1.y - 5f, v1.y + 5f);
	}
}
