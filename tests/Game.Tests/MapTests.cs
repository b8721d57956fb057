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
}
