using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The world map ("worldscroll 1") as a new player meets it, and the map scripts a scene may hold instead.
public class WorldMapTests
{
	static string[] Look() { return Commands.Look().Split('\n'); }

	static Material Sky() { return Object.FindObjectOfType<SkyMixer>().GetComponent<Renderer>().material; }

	// The screen height of a level's button in its `look` line.
	static int Y(string tap) { return int.Parse(tap.Substring(tap.IndexOf(" at ") + 4).Split(' ')[1]); }

	// Drags (at most 16 times) until the level is in view and a further drag leaves it where it was: a stop.
	static bool DragToStop(string drag, string level, System.Action each)
	{
		int? last = null;
		for (int i = 0; i < 16; i++)
		{
			Commands.Run(drag);
			each();
			string tap = Look().FirstOrDefault(l => l.StartsWith("tap ") && l.Contains("/" + level + " at "));
			int? now = tap == null ? (int?)null : Y(tap);
			if (now != null && last != null && System.Math.Abs(now.Value - last.Value) <= 20) return true;
			last = now;
		}
		return false;
	}

	static float Clouds(string piece) { return GameObject.Find(piece + "/Clouds/Cloud").GetComponent<Renderer>().material.GetFloat("Factor"); }

	// Dragging up the map streams the next piece in and the first one out, the sky turns to the new piece's and its
	// clouds show as it faces the camera, the last level comes into view and the far stop holds the map there with
	// "coming soon" shown; dragging back brings the first piece back and stops at level 1.
	[Fact]
	public void DraggingStreamsThePiecesBetweenTheStops()
	{
		Player.NewGame();
		Commands.Run("click Play");
		Assert.Contains("map pieces worldpiece_1", Look());
		Assert.Equal("sky_0", Sky().mainTexture.name);
		Assert.True(Clouds("worldpiece_1") > 0.5f);

		GameLevelData final = GameplayContent.LevelsData().GetFinalLevel();
		bool both = false, clouds = false;
		Assert.True(DragToStop("drag 360 700 360 600", final.levelName, () =>
		{
			both |= Look().Contains("map pieces worldpiece_1, worldpiece_2");
			clouds |= GameObject.Find("worldpiece_2") != null && Clouds("worldpiece_2") > 0.5f;
		}));
		Assert.True(both);
		Assert.True(clouds);
		Assert.Contains("map pieces " + final.CylinderPiece, Look());
		Assert.Equal("sky_" + (int.Parse(final.CylinderPiece.Substring("worldpiece_".Length)) - 1), Sky().mainTexture.name);
		Assert.True(GameObject.Find("ComingSoon").transform.GetChild(0).gameObject.activeSelf);

		Assert.True(DragToStop("drag 360 600 360 700", "Level_01", () => { }));
		Assert.Contains("map pieces worldpiece_1", Look());
		Assert.EndsWith(" open stars 0", Player.MapButton("Level_01"));
		Assert.Empty(Engine.Exceptions);
	}

	// The current level carries the "NewLevel" marker; a locked level's tap does nothing, an open one's plays the
	// button sound and opens its confirm pop-up.
	[Fact]
	public void LockedLevelsIgnoreTapsOpenOnesSoundAndAsk()
	{
		Player.NewGame();
		Commands.Run("click Play");
		Assert.NotNull(GameObject.Find("Level_01").transform.Find(AppData.NewLevelPrefab + "(Clone)"));
		Assert.Null(GameObject.Find("Level_02").transform.Find(AppData.NewLevelPrefab + "(Clone)"));

		Player.TapLevel("Level_02");
		Assert.Contains("pop-ups CommonFlow: none (IDLE)", Look());
		Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.clip != null && s.clip.name == "map_button_click");

		Player.TapLevel("Level_01");
		Assert.Contains("pop-ups CommonFlow: PopupPlayLevelFromMapConfirmPopUp(Clone) (IDLE)", Look());
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip != null && s.clip.name == "map_button_click");
		Assert.Empty(Engine.Exceptions);
	}
}
