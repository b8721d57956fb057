using System;
using System.IO;
using System.Linq;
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
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "bs-tests-" + Guid.NewGuid()));
		Content.Start(1);
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Contains("button MainScene/Canvas/Buttons/Play \"Play\"\n", Commands.Look());

		Commands.Run("click Play");
		Assert.Equal("worldscroll 1", Application.loadedLevelName);
		string[] look = Commands.Look().Split('\n');
		string level1 = look.Single(l => l.StartsWith("tap ") && l.Contains("/Level_01 at "));
		Assert.EndsWith(" open stars 0", level1);
		Assert.Contains(look, l => l.Contains("/Level_02 at ") && l.Contains(" locked"));

		string[] at = level1.Substring(level1.IndexOf(" at ") + 4).Split(' ');
		Commands.Run("tap " + at[0] + " " + at[1]);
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
