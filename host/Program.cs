// The start: does the engine's part of running the game on the stand-in (see README). Reads commands from
// standard input, one per line (Commands.Help); --seed N makes runs repeat; GAME_DATA_PATH sets the data folder.
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
	public static int Main(string[] args)
	{
		int seed = 0;
		int i = System.Array.IndexOf(args, "--seed");
		if (i >= 0 && i + 1 < args.Length) seed = int.Parse(args[i + 1]);
		// --editor N: the level editor's preference (1 on, 0 off), kept in the data folder as the device keeps it.
		int e = System.Array.IndexOf(args, "--editor");
		if (e >= 0 && e + 1 < args.Length) LevelEditorContent.SetPreference(int.Parse(args[e + 1]));
		Content.Start(seed);
		System.Console.Write(Commands.Look());
		string line;
		while (!Engine.QuitRequested && (line = System.Console.ReadLine()) != null)
		{
			string answer = Commands.Run(line);
			if (answer == null) break;
			System.Console.Write(answer);
		}
		// The end of the input is the player leaving the app (on Android it pauses, then it is closed).
		Engine.Pause(true);
		PlayerPrefs.Save();
		return 0;
	}
}
