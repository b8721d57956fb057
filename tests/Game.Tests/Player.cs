using System;
using System.IO;
using System.Linq;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;

// The steps the tests share: a new game, and the way a player goes from the title into a level.
static class Player
{
	// A fresh start (the title) with its own empty data folder.
	public static void NewGame()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "bs-tests-" + Guid.NewGuid()));
		Content.Start(1);
	}

	// On the map: the level button's line in `look` ("tap .../Level_01 at x y open stars 0").
	public static string MapButton(string level)
	{
		return Commands.Look().Split('\n').Single(l => l.StartsWith("tap ") && l.Contains("/" + level + " at "));
	}

	// On the map: taps the level's button where `look` shows it.
	public static void TapLevel(string level)
	{
		string tap = MapButton(level);
		string[] at = tap.Substring(tap.IndexOf(" at ") + 4).Split(' ');
		Commands.Run("tap " + at[0] + " " + at[1]);
	}

	// The common flow's open pop-up group, null when none.
	public static string Group()
	{
		PopUpGroupAsset g = SingletonGameObject<CommonFlow>.Instance.popUpsMgr.currentGroup;
		return g == null ? null : g.name;
	}

	// In play: the bubble in a grid's cell, the cell's world position, and a shot at a world point.
	public static Bubble At(int q, int r, int grid = 0) { return BubbleShooter.Instance.level.hexGrids[grid].nhc.GetBubbleFromHexCoord(new BSHexCoord(q, r)); }
	public static Vector3 Cell(int q, int r, int grid = 0) { return BubbleShooter.Instance.level.hexGrids[grid].nhc.GetWorldPosition(new BSHexCoord(q, r)); }
	public static string Shoot(Vector3 world)
	{
		Vector2 p = BubbleShooter.Instance.camera.WorldToScreenPoint(world);
		return Commands.Run("shoot " + (int)p.x + " " + (int)p.y);
	}

	// A tap on the shooter swaps its loaded bullets.
	public static void Swap()
	{
		Vector2 p = BubbleShooter.Instance.camera.WorldToScreenPoint(BubbleShooter.Instance.newShootersManager.currentShooter.body.position);
		Commands.Run("tap " + (int)p.x + " " + (int)p.y);
	}

	// What the game logs (Debug.Log) while run runs.
	public static string Logged(Action run)
	{
		TextWriter was = UnityEngine.StandIn.Engine.LogWriter;
		var log = new StringWriter();
		UnityEngine.StandIn.Engine.LogWriter = log;
		try { run(); }
		finally { UnityEngine.StandIn.Engine.LogWriter = was; }
		return log.ToString().Replace("\r", "");
	}

	// From the title to the level's confirm pop-up, Play (and the target pop-up closed when the level starts). The first
	// time at a level that unlocks a booster its guided tutorial leads instead: tap the booster, tap Play. A level's
	// tutorial pop-up after the target is closed, and its guided tutorial's taps done the first time.
	public static void StartLevel(string level)
	{
		Commands.Run("click Play");
		TapLevel(level);
		if (Commands.Look().Contains("\npop-ups CommonFlow: PopupPlayLevelFromMapConfirmPopUp(Clone), Popup_GuidedTutorial_Booster_"))
			Commands.Run("click Tap");
		Commands.Run(Commands.Look().Contains("Popup_GuidedTutorial_Booster_Continue(Clone)") ? "click Tap" : "click Play");
		if (Application.loadedLevelName == "Gameplay_dyn") Commands.Run("click Close");
		if (Group() != null && Group().StartsWith("Popup_Tutorial_")) Commands.Run("click Close");
		while (Group() != null && Group().StartsWith("Popup_GuidedTutorial_")) Commands.Run("click Tap");
	}

	// The shipped level's file with one piece changed, saved in the data folder as the editor's Save writes it: the
	// level is built from it from then on.
	public static void SaveLevel(string level, string from, string to)
	{
		string json = Resources.Load<TextAsset>("Levels/" + level).text;
		if (!json.Contains(from)) throw new ArgumentException(from);
		using (var w = new BinaryWriter(File.Create(Path.Combine(Application.persistentDataPath, level + ".map")))) w.Write(json.Replace(from, to));
	}
}
