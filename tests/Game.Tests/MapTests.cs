using System;
using System.IO;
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
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "bs-tests-" + Guid.NewGuid()));
		Content.Start(1);
		Commands.Run("click Play");
		SingletonGameObject<PersistentDataSystem>.Instance.SetLives(0);
		Commands.Run("tap 360 640");
		Commands.Run("click PopupPlayLevelFromMapConfirmPopUp(Clone)/Play");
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
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "bs-tests-" + Guid.NewGuid()));
		Content.Start(1);
		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon("Level_06");
		Commands.Run("click Play");
		string level7 = Array.Find(Commands.Look().Split('\n'), l => l.StartsWith("tap ") && l.Contains("/Level_07 at "));
		Assert.EndsWith(" open stars 0", level7);
		string[] at = level7.Substring(level7.IndexOf(" at ") + 4).Split(' ');
		Commands.Run("tap " + at[0] + " " + at[1]);
		Assert.Contains("pop-ups CommonFlow: PopupPlayLevelFromMapConfirmPopUp(Clone) (IDLE)", Commands.Look());
		Assert.Empty(Engine.Exceptions);
	}
}
