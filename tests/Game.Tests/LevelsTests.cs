using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine.StandIn;
using Xunit;

// Every shipped level loads as the map's confirm pop-up loads it: its grids are built, the shooter is loaded, nothing throws.
public class LevelsTests
{
	[Fact]
	public void EveryLevelLoadsWithItsGridAndShooter()
	{
		foreach (GameLevelData level in GameplayContent.LevelsData().datas)
		{
			Player.NewGame();
			Commands.Run("click Play");
			BubbleShooter.Instance.levelFileName = level.levelName;
			SingletonGameObject<CommonFlow>.Instance.popUpsMgr.NewLevel(level, level.nextLevelName);
			Commands.Settle();
			string look = Commands.Look();
			Assert.True(look.Contains("scene Gameplay_dyn") && look.Contains("grid 0 row ") && look.Contains("\nshooter "), level.levelName + ":\n" + look);
			Assert.Equal(level.levelName, BubbleShooter.Instance.levelFileName);
			Assert.Empty(Engine.Exceptions);
		}
	}

	// Level 1 saved with its grid turned 30 degrees: the grid stays turned once the level runs.
	[Fact]
	public void TurnedGridKeepsItsAngle()
	{
		GameLevelData level = GameplayContent.LevelsData().datas[0];
		Player.NewGame();
		Player.SaveLevel(level.levelName, "\"rotation\":0,", "\"rotation\":30,");
		Commands.Run("click Play");
		BubbleShooter.Instance.levelFileName = level.levelName;
		SingletonGameObject<CommonFlow>.Instance.popUpsMgr.NewLevel(level, level.nextLevelName);
		Commands.Settle();
		Assert.Equal(30f, BubbleShooter.Instance.level.hexGrids[0].transform.eulerAngles.z, 1);
		Assert.Empty(Engine.Exceptions);
	}
}
