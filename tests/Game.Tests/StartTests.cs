using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The engine stand-in is one per process: tests run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	// The start as a player goes: boot, the title, Play to the map, level 1, its confirm pop-up, Play to the game;
	// then a new start keeps what PlayerPrefs saved.
	[Fact]
	public void BootTitleMapLevelOneAndGameplay()
	{
		Player.NewGame();
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Contains("button MainScene/Canvas/Buttons/Play \"Play\"\n", Commands.Look());

		Commands.Run("click Play");
		Assert.Equal("worldscroll 1", Application.loadedLevelName);
		string[] look = Commands.Look().Split('\n');
		Assert.EndsWith(" open stars 0", Player.MapButton("Level_01"));
		Assert.Contains(look, l => l.Contains("/Level_02 at ") && l.Contains(" locked"));

		Player.TapLevel("Level_01");
		Assert.Contains("pop-ups CommonFlow: PopupPlayLevelFromMapConfirmPopUp(Clone) (IDLE)", Commands.Look());

		Commands.Run("click PopupPlayLevelFromMapConfirmPopUp(Clone)/Play");
		Assert.Equal("Gameplay_dyn", Application.loadedLevelName);
		Assert.Contains("grid 0 row 0: ", Commands.Look());
		Assert.Contains("\nshooter ", Commands.Look());
		Assert.Empty(Engine.Exceptions);

		PlayerPrefs.Save();
		Content.Start(1);
		Assert.Equal("Level_01", PlayerPrefs.GetString("TLD_LastLevelPlayed"));
	}
}
