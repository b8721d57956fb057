using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElmeNex.BubbleShooter.Internal;
using Facebook;
using LitJson;
using Parse;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Facebook and the Parse cloud copy through SocialManager: the login stays refused (the stand-in never logs in);
// a test's own call may set the stand-in logged in.
public class SocialTests
{
	// FB's login flag is protected: only a test sets it.
	class TestFacebook : FB
	{
		public static void SetLoggedIn(bool loggedIn) { _logged = loggedIn; }
	}

	static GameObject Portrait() { return GameObject.Find("FacebookPortraitMgr").transform.Find("PlayerPortrait").gameObject; }

	static ParseObject PlayerRow()
	{
		return ParseObject.GetQuery("GameScores").WhereEqualTo("FBid", FB.UserId + "_Android").FindAsync().Result.FirstOrDefault();
	}

	// The map's Facebook button shows the loading pop-up, which closes with the player still logged out (no portrait
	// of the player on the map); a new best score then goes to the device only.
	[Fact]
	public void LoginRefusedClosesTheLoadingPopUpAndSavesNothingRemotely()
	{
		Player.NewGame();
		Commands.Run("click Play");
		ParseObject before = PlayerRow();

		Assert.Contains("opened Popup_Facebook_Loading\n", Commands.Run("click Facebook"));
		Assert.Contains("pop-ups SocialPopUps: none (IDLE)", Commands.Look());
		Assert.Contains("button Canvas/Facebook \"Connect\"", Commands.Look());
		Assert.False(FB.IsLoggedIn);
		Assert.False(Portrait().activeSelf);

		// The level's confirm pop-up offers the login again beside the friends' scores; refused, its button stays.
		Player.TapLevel("Level_01");
		Assert.Contains("opened Popup_Facebook_Loading\n", Commands.Run("click Friends/Connect"));
		// The social pop-ups manager closes leaving the input to the confirm pop-up still open.
		Assert.Equal(SingletonGameObject<CommonFlow>.Instance.popUpsMgr.PriorityWhenIsAlive, SingletonGameObject<ElmeNex.BubbleShooter.BSInputManager>.Instance.minPriorityLevel);
		Assert.Contains(Commands.Look().Split('\n'), l => l.EndsWith("/Friends/Connect \"Connect\" (not interactable)"));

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
}
