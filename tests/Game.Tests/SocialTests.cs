using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElmeNex.BubbleShooter.Internal;
using Facebook;
using LitJson;
using Parse;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;

// Facebook and the Parse cloud copy through SocialManager: the login stays refused (the stand-in never logs in);
// a test's own call may set the stand-in logged in.
public class SocialTests
{
	// FB's login flag is protected: only a test sets it (PersistenceTests too).
	internal class TestFacebook : FB
	{
		public static void SetLoggedIn(bool loggedIn) { _logged = loggedIn; }
	}

	static GameObject Portrait() { return GameObject.Find("FacebookPortraitMgr").transform.Find("PlayerPortrait").gameObject; }

	static ParseObject PlayerRow()
	{
		return ParseObject.GetQuery("GameScores").WhereEqualTo("FBid", FB.UserId + "_Android").FindAsync().Result.FirstOrDefault();
	}

	// The map's Facebook button (its manager disabled and enabled again first) shows the loading pop-up, which closes
	// with the player still logged out (no portrait of the player on the map) and the button offered again; a new best
	// score then goes to the device only.
	[Fact]
	public void LoginRefusedClosesTheLoadingPopUpAndSavesNothingRemotely()
	{
		Player.NewGame();
		Commands.Run("click Play");
		ParseObject before = PlayerRow();
		FacebookButtonLoginMgr login = UnityEngine.Object.FindObjectOfType<FacebookButtonLoginMgr>();
		login.enabled = false;
		login.enabled = true;

		Assert.Contains("opened Popup_Facebook_Loading\n", Commands.Run("click Facebook"));
		Assert.Contains("pop-ups SocialPopUps: none (IDLE)", Commands.Look());
		Assert.Contains("button Canvas/Facebook \"Connect\"", Commands.Look().Split('\n'));
		Assert.False(FB.IsLoggedIn);
		Assert.False(Portrait().activeSelf);

		// The level's confirm pop-up offers the login again beside the friends' scores; refused, it is offered again.
		Player.TapLevel("Level_01");
		Assert.Contains("opened Popup_Facebook_Loading\n", Commands.Run("click Friends/Connect"));
		// The social pop-ups manager closes leaving the input to the confirm pop-up still open.
		Assert.Equal(SingletonGameObject<CommonFlow>.Instance.popUpsMgr.PriorityWhenIsAlive, SingletonGameObject<ElmeNex.BubbleShooter.BSInputManager>.Instance.minPriorityLevel);
		Assert.Contains(Commands.Look().Split('\n'), l => l.EndsWith("/Friends/Connect \"Connect\""));

		SingletonGameObject<PersistentDataSystem>.Instance.SetLevelScore("Level_01", 3000);
		Commands.Run("wait 1");
		Assert.Equal(before == null, PlayerRow() == null);
		Assert.Empty(Engine.Exceptions);
	}

	// Logged in (by the test), the player's portrait shows on the map, the login creates the player's GameScores row (the stand-in's Graph answers are empty:
	// no profile, friends or picture); a new best score goes through DataRegisterParse into the row's scores file.
	[Fact]
	public void LoggedInBestScoreIsSavedToTheCloudRow()
	{
		Player.NewGame();
		Commands.Run("click Play");
		try
		{
			TestFacebook.SetLoggedIn(true);
			Commands.Run("click Facebook");
			Assert.NotNull(PlayerRow());
			Assert.True(Portrait().activeSelf);

			SingletonGameObject<PersistentDataSystem>.Instance.SetLevelScore("Level_01", 3000);
			Commands.Run("wait 1");
			ParseObject row = PlayerRow();
			ParseFile file;
			Assert.True(row.TryGetValue("Strings_file", out file));
			Dictionary<string, string> scores = JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(file.Url.LocalPath));
			Assert.Equal("3000", scores["Level_01"]);
			// The stand-in's Graph answers hold no picture address: the picture's download fails, as WWW(null) does.
			Assert.All(Engine.Exceptions, e => Assert.Contains("LoadPictureEnumerator", e.StackTrace));
		}
		finally { TestFacebook.SetLoggedIn(false); }
	}

	// SocialManager's own private handler of an answer, called by the test as the Graph would answer.
	static void Answer(object handler, string method, object answer)
	{
		handler.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(handler, new[] { answer });
	}

	// A friend's game saved its row as SocialManager does: progress and the strings file with the level scores.
	static void FriendRow(string id, int progress, int level01Score)
	{
		var file = new ParseFile("stringsDict.json", System.Text.Encoding.UTF8.GetBytes(JsonMapper.ToJson(new Dictionary<string, string> { { "Level_01", level01Score.ToString() } })));
		file.SaveAsync();
		var row = new ParseObject("GameScores");
		row["FBid"] = id + "_Android";
		row["Strings_file"] = file;
		row["Progress"] = progress;
		row.SaveAsync();
	}

	// Logged in (by the test), the test stands for the Graph after each login's empty answer: the profile with two friends
	// and the pictures, through SocialManager's own callbacks. The friends' saved progress puts their portraits on the
	// map; the level's confirm pop-up, logged in from its Connect button, reads back the friends' and the player's scores
	// sorted ascending and lists them highest first.
	[Fact]
	public void FriendsLevelScoresAreReadBackSortedForTheLeaderboard()
	{
		FriendRow("1001", 2, 1200);
		FriendRow("1002", 2, 5000);
		Player.NewGame();
		Commands.Run("click Play");
		SocialManager social = SocialManager.Instance;
		UnityAction graph = () =>
		{
			Answer(social, "APIFriendsRequestCallback", new FBResult("") { Text = "{\"id\":\"Muppet\",\"first_name\":\"Max\",\"email\":\"max@example.com\",\"friends\":{\"data\":[{\"id\":\"1001\",\"first_name\":\"Ann\"},{\"id\":\"1002\",\"first_name\":\"Bob\"}]}}" });
			Answer(social, "MyPictureCallback", new Texture2D(128, 128));
			// A friend's picture arrives once a session, in downloadFriendImage's own callback (a compiler-made closure).
			Type picture = typeof(SocialManager).GetNestedTypes(BindingFlags.NonPublic).Single(t => t.GetField("friendId") != null);
			foreach (string id in new[] { "1001", "1002" }.Where(id => social.GetImageProfileForID(id) == null))
			{
				object closure = Activator.CreateInstance(picture);
				picture.GetField("friendId").SetValue(closure, id);
				Answer(closure, picture.GetMethods(BindingFlags.NonPublic | BindingFlags.Instance).Single(m => m.Name.Contains("downloadFriendImage")).Name, new Texture2D(128, 128));
			}
		};
		var sorted = new List<FriendScoreData>();
		social.OnFriendsDataForLevelRetrieved.AddListener(sorted.AddRange);
		try
		{
			TestFacebook.SetLoggedIn(true);
			// The map's login first, its empty answers settled, then the Graph's: its friends' rows are read alone.
			Commands.Run("click Facebook");
			graph();
			Commands.Run("wait 1");
			// Both friends' progress (2) puts their portraits on the button of that level index.
			Assert.Equal(new[] { "Level_03 1001", "Level_03 1002" }, UnityEngine.Object.FindObjectsOfType<FacebookFriendsCameraFacingBillboard>().Select(b => b.transform.parent.name + " " + b.fbID).OrderBy(b => b));
			SingletonGameObject<PersistentDataSystem>.Instance.SetLevelScore("Level_01", 3500);

			Player.TapLevel("Level_01");
			// The pop-up's login: the Graph answers before the friends' rows are read again and the scores listed.
			social.OnFBLoggedInFinished.AddListener(graph);
			Commands.Run("click Friends/Connect");
			Assert.Equal(new[] { "Ann 1200", "Max 3500", "Bob 5000" }, sorted.Select(f => f.name + " " + f.score));
			Assert.Equal(new[] { "1", "Bob", "5000", "2", "Max", "3500", "3", "Ann", "1200" },
				Commands.Look().Split('\n').Where(l => l.Contains("/Friends/Scores/Rows/UserScoreForLevel(Clone)/")).Select(l => l.Split('"')[1]));
			// Only the stand-in's empty picture answers fail (no address).
			Assert.All(Engine.Exceptions, e => Assert.Contains("LoadPictureEnumerator", e.StackTrace));
		}
		finally
		{
			TestFacebook.SetLoggedIn(false);
			social.OnFBLoggedInFinished.RemoveListener(graph);
			social.OnFriendsDataForLevelRetrieved.RemoveListener(sorted.AddRange);
		}
	}
}
