using System;
using System.IO;
using System.Linq;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Player;

// The level editor, switched on by its preference, on level 1: the editor's panel in gameplay, its modes, its
// pop-up and condition rows, and a saved level played again.
public class LevelEditorTests
{
	static BubbleShooter Main { get { return BubbleShooter.Instance; } }
	static HexGrid Grid { get { return Main.level.hexGrids[0]; } }
	static string Rule(int condition) { return "Condition" + condition + "/Rules/Content/Rule(Clone)/"; }

	// A new game with the editor's preference set, the level (the one before it won) started from the map, then Edit.
	internal static void EditLevel(string level, string before = null)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "bs-tests-" + Guid.NewGuid()));
		Engine.Reset();
		LevelEditorContent.SetPreference(1);
		Content.Start(1);
		if (before != null) ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon(before);
		Player.StartLevel(level);
		Assert.Contains("+ text GamePlayScene/LevelEditorPanel/EditingCue \"editing\"", Commands.Run("click Edit"));
	}

	static void EditLevel1() { EditLevel("Level_01"); }

	internal static void Tap(int q, int r)
	{
		Vector3 s = Main.camera.WorldToScreenPoint(Grid.nhc.GetWorldPosition(new BSHexCoord(q, r)));
		Commands.Run("tap " + (int)s.x + " " + (int)s.y);
	}

	// Below the bottom row: the default bubble (red) is painted, the same bubble again erases it, another one replaces it; nothing is shot.
	[Fact]
	public void BubblesModePaintsErasesAndReplacesWithoutShooting()
	{
		EditLevel1();
		Tap(2, -5);
		Tap(3, -5);
		Tap(3, -5);
		Commands.Run("click Bubble_Purple");
		Tap(2, -5);
		Assert.Equal(5, At(2, -5).bubbleId);
		Assert.Null(At(3, -5));
		Assert.Equal(new[] { "2,-5=5" }, Grid.data.bubblePositions.Where(p => p.R == -5).Select(p => p.Q + "," + p.R + "=" + p.id));
		Assert.Equal(25, Main.gameConditionsManager.shotsRemaining);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HexHoldersModeTogglesBlockedCellsAndAnchors()
	{
		EditLevel1();
		Commands.Run("click HEXHOLDERS");
		Tap(5, -5);
		Commands.Run("click PIVOTS");
		Tap(6, -5);
		Assert.True(Grid.nhc.IsType(5, -5, BSHexCoordType.BLOCKED));
		Assert.Contains(Grid.data.specialHoldersPositions, h => h.Q == 6 && h.R == -5 && h.type == HexHolderType.SPECIALPIVOT);
		Commands.Run("click HOLDERS");
		Tap(5, -5);
		Assert.False(Grid.nhc.IsType(5, -5, BSHexCoordType.BLOCKED));
		Assert.DoesNotContain(Grid.data.specialHoldersPositions, h => h.Q == 5 && h.R == -5);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HexGridsModeMovesTheGridToTheTap()
	{
		EditLevel1();
		Commands.Run("click HEXGRIDS");
		Commands.Run("tap 360 800");
		Assert.Equal(new Vector2(0f, 2f), Grid.data.pos);
		Assert.Contains("grid 0 cell 0,0 at 360 800,", Commands.Look());
	}

	// Add gives a new wall (the newest row); its fields and the type button edit it; in WALLS mode a tap moves it.
	[Fact]
	public void WallsPopUpAddsAndEditsAWallAndWallsModeMovesIt()
	{
		EditLevel1();
		Commands.Run("click EditWalls");
		Commands.Run("click Add");
		Assert.Equal(4, Grid.walls.Count);
		Commands.Run("click Wall(Clone)");
		Commands.Run("type coordY -6");
		Commands.Run("click Popup_Walls(Clone)/Type");
		WallData added = Grid.data.walls[3];
		Assert.Equal(new Vector2(0f, -6f), added.pos);
		Assert.Equal(BShooterWallType.STICKY, added.type);
		Commands.Run("click WALLS");
		Commands.Run("tap 360 800");
		Assert.Equal(new Vector2(3.5f, -9f), added.pos);
		Assert.Contains("field GamePlayScene/LevelEditorPanel/EditorPopUps/PopUps/Popup_Walls(Clone)/coordX \"3.50\"", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}

	// Reopened, the pop-up names the first wall's type; deletes past the last wall do nothing.
	[Fact]
	public void WallsPopUpReopensOnTheFirstWallAndDeletesOnlyWallsItHas()
	{
		EditLevel1();
		Commands.Run("click EditWalls");
		Commands.Run("click Popup_Walls(Clone)/Type");
		Commands.Run("click Popup_Walls(Clone)/Close");
		Assert.Contains("+ button GamePlayScene/LevelEditorPanel/EditorPopUps/PopUps/Popup_Walls(Clone)/Type \"STICKY\"", Commands.Run("click EditWalls"));
		for (int i = 0; i < 4; i++) Commands.Run("click Delete");
		Assert.Empty(Grid.walls);
		Assert.Empty(Engine.Exceptions);
	}

	// Type flips win/lose; Add rule adds a BULLETS rule; a rule's delete pressed twice removes it; mode and operator cycle;
	// the bubble picker adds the bubble to the rule.
	[Fact]
	public void ConditionRowsEditTheLevelsConditions()
	{
		EditLevel1();
		BSGameConditionBase lose = Main.gameConditionsManager.conditions[1];
		Commands.Run("click Condition1/Type");
		Assert.Equal(BubbleGameConditionType.WIN, lose.conditionType);
		Commands.Run("click Condition1/Add");
		Assert.Equal(BubbleGameConditionMode.BULLETS, lose.inclusiveConditions[1].cMode);
		Commands.Run("click " + Rule(1) + "Delete");
		Commands.Run("click " + Rule(1) + "Delete");
		Assert.Single(lose.inclusiveConditions);
		Commands.Run("click " + Rule(0) + "Mode");
		Commands.Run("click " + Rule(0) + "Operator");
		Assert.Equal(BubbleGameConditionMode.MATCHED_BUBBLES, Main.gameConditionsManager.conditions[0].inclusiveConditions[0].cMode);
		Assert.Contains(Rule(0) + "Operator \"<\"", Commands.Look());
		Commands.Run("click " + Rule(0) + "Bubbles/Content/Toggle_Red(Clone)");
		Assert.Equal(new[] { 1 }, Main.gameConditionsManager.conditions[0].inclusiveConditions[0].bubbleIds);
	}

	// Two bubbles painted, one erased, a wall added, the win rule changed, saved; the next start plays the level from that file.
	[Fact]
	public void SavedLevelIsBuiltFromItsFileWhenPlayedAgain()
	{
		EditLevel1();
		Commands.Run("click Bubble_Purple");
		Tap(2, -5);
		Tap(3, -5);
		Tap(2, -5);
		Commands.Run("click EditWalls");
		Commands.Run("click Add");
		Commands.Run("type " + Rule(0) + "Number 3");
		Commands.Run("click Save");
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Level_01.map")));

		Content.Start(1);
		Player.StartLevel("Level_01");
		Assert.Null(At(2, -5));
		Assert.Equal(5, At(3, -5).bubbleId);
		Assert.Equal(4, Grid.walls.Count);
		Assert.Equal(3, Main.gameConditionsManager.conditions[0].inclusiveConditions[0].number);
		Assert.Empty(Engine.Exceptions);
	}

	// The level name typed in the panel is the file Save writes.
	[Fact]
	public void SaveWritesTheLevelUnderTheTypedName()
	{
		EditLevel1();
		Commands.Run("type LevelName Level_07");
		Commands.Run("click Save");
		Assert.Equal("Level_07", Main.levelFileName);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Level_07.map")));
	}

	// A wall saved over part of the ceiling, played again and moved away: the cells it shared stay blocked by the ceiling.
	[Fact]
	public void WallMovedOffTheCeilingLeavesTheCeilingsCellsBlocked()
	{
		EditLevel1();
		Commands.Run("click EditWalls");
		Commands.Run("click Add");
		Commands.Run("click Wall(Clone)");
		Commands.Run("type sizeX 4");
		Commands.Run("type coordX 3.5");
		Commands.Run("type coordY 1");
		Commands.Run("click Save");

		Content.Start(1);
		Player.StartLevel("Level_01");
		Commands.Run("click Edit");
		Commands.Run("click EditWalls");
		Commands.Run("click Wall(Clone)");
		Assert.Contains(Grid.walls[3].affectedHexHolders, h => h.q == 3 && h.r == 1);
		Commands.Run("type coordY -6");
		Assert.True(Grid.nhc.IsType(3, 1, BSHexCoordType.BLOCKED));
		Assert.Empty(Engine.Exceptions);
	}
}
