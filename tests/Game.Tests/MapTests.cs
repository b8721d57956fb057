using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class MapTests
{
	// With no lives, Play on the confirm pop-up opens "no lives left" instead of the level; from there the player asks friends.
	[Fact]
	public void NoLivesOffersAskingFriends()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetLives(0);
		Player.StartLevel("Level_01");
		Assert.Equal("worldscroll 1", Application.loadedLevelName);
		Assert.Contains("pop-ups CommonFlow: Popup_Using_sunsets(Clone) (IDLE)", Commands.Look());

		Commands.Run("click Ask");
		Assert.Contains("pop-ups CommonFlow: Popup_addlifes(Clone) (IDLE)", Commands.Look());
		Commands.Run("click Ask");
		Assert.Contains("pop-ups CommonFlow: none (IDLE)", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}

	// With level 6 won the map opens on level 7, on the next piece: the loading pop-up closes and level 7 opens its pop-up.
	[Fact]
	public void ProgressIntoTheNextMapPieceOpensItsLevel()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon("Level_06");
		Commands.Run("click Play");
		Assert.EndsWith(" open stars 0", Player.MapButton("Level_07"));
		Player.TapLevel("Level_07");
		Assert.Contains("pop-ups CommonFlow: PopupPlayLevelFromMapConfirmPopUp(Clone) (IDLE)", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}

	// Level 5 won, back on the map the loaded pieces turn together (the turning piece carries the others) from level 5
	// to level 6, which opens its pop-up.
	[Fact]
	public void WinningTurnsTheLoadedPiecesToTheNewLevel()
	{
		Player.NewGame();
		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon("Level_04");
		Player.StartLevel("Level_05");
		Assert.Contains("Popup_you_won", Player.Shoot(Player.Cell(4, -4)));
		string log = Player.Logged(() => Commands.Run("click Map"));
		Assert.Contains("map pieces worldpiece_1, worldpiece_2", Commands.Look());
		log += Player.Logged(() => Commands.Run("wait 4"));
		Assert.EndsWith(" at 360 640 open stars 0", Player.MapButton("Level_06"));
		Assert.Contains("pop-ups CommonFlow: PopupPlayLevelFromMapConfirmPopUp(Clone)", Commands.Look());
		Assert.DoesNotContain("can't be its own parent", log);
		Assert.Empty(Engine.Exceptions);
	}
}
