using System.Linq;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player;

// The special bubbles, grids and walls of the shipped levels, each met as a player meets it: a shot, then what `look` shows.
public class SpecialBubblesTests
{
	static BubbleShooter Main { get { return BubbleShooter.Instance; } }
	static HexGrid Grid(int i) { return Main.level.hexGrids[i]; }
	static NewShooter Shooter { get { return Main.newShootersManager.currentShooter; } }

	// Level n as the map's confirm pop-up starts it (the target pop-up closed).
	static void Start(int n)
	{
		GameLevelData level = GameplayContent.LevelsData().datas[n - 1];
		Player.NewGame();
		Commands.Run("click Play");
		Main.levelFileName = level.levelName;
		SingletonGameObject<CommonFlow>.Instance.popUpsMgr.NewLevel(level, level.nextLevelName);
		Commands.Settle();
		Commands.Run("click Close");
	}

	// Level 4's fogs hide a red bubble: a hit shows it.
	[Fact]
	public void FogShowsItsHiddenBubbleWhenHit()
	{
		Start(4);
		Assert.Contains(" 2,-4=9:Fog ", Commands.Look());
		string said = Shoot(Cell(2, -4));
		Assert.Contains(" 2,-4=1:Red ", said);
		Assert.Empty(Engine.Exceptions);
	}

	// Level 4's blue pair sits on its two objective cells (EMPTY_WIN_PIVOTS equals 2): popping it wins.
	[Fact]
	public void ClearingTheObjectivePivotsWinsTheLevel()
	{
		Start(4);
		Assert.Equal(0, Main.gameConditionsManager.getEmptyObjectivePivots());
		Assert.Equal(2, Shooter.selectedBubble.bubbleId);
		string said = Shoot(Cell(6, -4));
		Assert.Equal(2, Main.gameConditionsManager.getEmptyObjectivePivots());
		Assert.Contains("Popup_you_won", said);
		Assert.Empty(Engine.Exceptions);
	}

	// Level 6's mimetic sits beside a red pair: the red match that reaches it turns it red.
	[Fact]
	public void MimeticTakesTheColourOfTheMatchBesideIt()
	{
		Start(6);
		Swap();
		Assert.Equal(1, Shooter.selectedBubble.bubbleId);
		string said = Shoot(Cell(2, -4));
		Assert.Null(At(2, -4));
		Assert.Contains(" 4,-4=1:Red", said);
	}

	// A direct hit cracks the frost (its clip for one life left); the next shot beside it breaks it.
	[Fact]
	public void FrostNeedsItsTwoHits()
	{
		Start(7);
		string said = Shoot(Cell(6, -3));
		Assert.Contains(" 6,-3=8:Frost(lives 1) ", said);
		Assert.True(((BubbleIce)At(6, -3)).animator.GetCurrentAnimatorStateInfo(0).IsName("Frost_Cracked"));
		Shoot(Cell(7, -3));
		Assert.Null(At(6, -3));
		Assert.DoesNotContain("Frost", Commands.Look());
	}

	// The page (two linked cells) takes a colour of the level: a shot of another colour makes it take a new one and
	// leaves it; a shot of its colour pops both its cells.
	[Fact]
	public void PageGroupPopsWholeOnlyToItsColour()
	{
		Start(7);
		var page = (BubblePaged)At(4, -3);
		Assert.Same(page, At(5, -3).GetComponent<BubbleLinked>().parentBubble);
		Assert.Contains(" 4,-3=36:Pages(pops to 2:Blue) ", Commands.Look());
		Shoot(Cell(6, -3));
		Swap();
		Assert.Equal(4, Shooter.selectedBubble.bubbleId);
		string said = Shoot(Cell(4, -3));
		Assert.Contains("+ grid 0 row -3: 2,-3=16:Linked 3,-3=16:Linked 4,-3=36:Pages(pops to ", said);
		Assert.NotEqual(2, page.MySelectedData.id);

		Start(7);
		Assert.Equal(2, Shooter.selectedBubble.bubbleId);
		said = Shoot(Cell(4, -3));
		Assert.Null(At(4, -3));
		Assert.Null(At(5, -3));
		Assert.DoesNotContain("Pages", said.Split('\n').Where(l => l.StartsWith("+ ")));
	}

	// Portal 13 (main grid, right) sends the shot out of portal 14 (the child grid, left); the sight jumps the same way.
	[Fact]
	public void PortalSendsTheShotOutOfItsExit()
	{
		Start(7);
		Vector3 landed = Vector3.zero;
		Main.OnBubbleCreated.AddListener(b => landed = b.transform.position);
		Shoot(Cell(8, -3));
		Assert.Equal(Cell(1, 0, 1).x, Shooter.bounceDatas[2].worldPoint.x, 1);
		Assert.True(landed.x < -1f && landed.y > Cell(1, 0, 1).y, "landed at " + landed);
		Assert.True(Vector3.Distance(Shooter.bounceDatas.Last().worldPoint, landed) < 1f, "sight ends at " + Shooter.bounceDatas.Last().worldPoint);
		Assert.Equal(Grid(0).transform.position + new Vector3(0f, -5f), Grid(1).transform.position);
	}

	// The left wall of level 3 is sticky: the shot stops on it and stays there; the sight ends on it too. The ceiling
	// blocks the cells it covers (the row above the top one).
	[Fact]
	public void StickyWallKeepsTheShot()
	{
		Start(3);
		Assert.True(Grid(0).nhc.IsType(3, 1, BSHexCoordType.BLOCKED));
		Assert.False(Grid(0).nhc.IsType(3, 0, BSHexCoordType.BLOCKED));
		string said = Shoot(new Vector3(-4f, 0f));
		Assert.Equal(2, Shooter.bounceDatas.Count);
		Assert.Contains("+ grid 0 row -9: 4,-9=3:Green", said);
	}

	// Level 9's grid spins when hit; its spinner bubble sets the spin's way itself (HexGridRotator.CollidedNew).
	[Fact]
	public void SpinnerTurnsTheGridItsWayAndOverlappedBubblesGo()
	{
		Start(9);
		var grid = (HexGridRotator)Grid(0);
		Assert.Contains("\ngrid 0 turned 0 degrees\n", Commands.Look());
		string said = Shoot(Cell(0, -2));
		Assert.Equal(HexGridRotator.DIRECTION.LEFT, grid.MovementDirection);
		Assert.Contains("+ grid 0 turned ", said);
		Assert.NotEqual(0, Mathf.RoundToInt(grid.transform.eulerAngles.z));
		// The still grid 1 holds a bubble on the spinning grid's ring: what the spin brings over it is destroyed with it.
		Assert.Contains("- grid 1 row 2: -2,2=1:Red", said);
		Assert.Empty(Grid(1).bubbles);
		Assert.Empty(Engine.Exceptions);
	}

	// A star is freed once no bubble beside it is falling (BubbleStar.FreeIfNoOrphanNeighbour after each shot): both stars of level 5 at once.
	[Fact]
	public void StarsFreeThemselvesAfterTheShot()
	{
		Start(5);
		string said = Shoot(Cell(4, -4));
		Assert.Contains("Popup_you_won", said);
		Assert.DoesNotContain("=7:Star", Commands.Look());
	}

	// The hit gives level 9's grid its spin; the grid turns as far whether the physics steps come slower or faster than
	// the frames (a new game puts the step back).
	[Fact]
	public void SpinTurnsTheGridAsFarAtAnyFrameRate()
	{
		var turned = new float[2];
		float[] steps = { 0.02f, 0.01f };
		for (int i = 0; i < 2; i++)
		{
			Start(9);
			Time.fixedDeltaTime = steps[i];
			Shoot(Cell(0, -2));
			Commands.Run("wait 1");
			turned[i] = Grid(0).transform.eulerAngles.z;
		}
		Assert.InRange(turned[1], turned[0] - 2f, turned[0] + 2f);
	}

	// In the level editor an anchor cell toggled to a blocked holder is blocked: no bubble can go there.
	[Fact]
	public void EditorHolderOnAnAnchorCellBlocksIt()
	{
		LevelEditorTests.EditLevel("Level_01");
		Commands.Run("click HEXHOLDERS");
		Commands.Run("click PIVOTS");
		LevelEditorTests.Tap(6, -5);
		Commands.Run("click HOLDERS");
		LevelEditorTests.Tap(6, -5);
		Assert.True(Grid(0).nhc.IsType(6, -5, BSHexCoordType.BLOCKED));
		Assert.False(Grid(0).nhc.IsEmpty(6, -5));
	}
}
