using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PowerUpTests
{
	// One rainbow in stock: the button loads it in place of the loaded bullet; shot below the blue pair of level 1
	// (row -4, Q 6,7) it pops them with itself, though the three are no colour group.
	[Fact]
	public void RainbowFromStockIsLoadedAndShotPopsWhatItTouches()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetPowerUpAmount(POWERUP_TYPES.Rainbow, 1);
		SingletonGameObject<PersistentDataSystem>.Instance.SetUnlockableItemUnlocked(UnlockableTypes.UNLOCK_POWERUP_RAINBOW, true);
		Player.StartLevel("Level_01");
		Assert.Contains("+ shooter 20:Rainbow, ", Commands.Run("click Rainbow"));
		Assert.Equal(0, SingletonGameObject<PersistentDataSystem>.Instance.GetPoweUpAmount(POWERUP_TYPES.Rainbow));
		HexGrid grid = BubbleShooter.Instance.level.hexGrids[0];
		Vector3 p = BubbleShooter.Instance.camera.WorldToScreenPoint(grid.nhc.GetWorldPosition(new BSHexCoord(6, -5)));
		Commands.Run("shoot " + (int)p.x + " " + (int)p.y);
		Assert.Null(grid.nhc.GetBubbleFromHexCoord(new BSHexCoord(6, -4)));
		Assert.Null(grid.nhc.GetBubbleFromHexCoord(new BSHexCoord(7, -4)));
		Assert.DoesNotContain("Rainbow", Commands.Look().Split("\nshooter ")[1]);
		Assert.Empty(Engine.Exceptions);
	}
}
