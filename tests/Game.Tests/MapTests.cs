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
}
