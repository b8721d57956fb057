// What the editor would hold for the social side: the social pop-ups manager (SocialPopUpManager, the fuller of the
// two social managers: it keeps the input of the common flow's open pop-ups when it closes; under the
// SocialManager, which shows the Facebook loading pop-up), the Facebook login button of the map's top bar, the
// friends' portraits on the map and their scores on a level's confirm pop-up.
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using P = PopUpsContent;

public static class SocialContent
{
	/// <summary>The boot scene's social pop-ups: the loading pop-up group and its manager, SocialManager.socialPopupsManager.</summary>
	public static void Create(SocialManager social)
	{
		P.Group(CommonFlowPopUpsManager.POPUP_FACEBOOK_LOADING, P.Layer<PopUpFacebookLoading>(CommonFlowPopUpsManager.POPUP_FACEBOOK_LOADING, "Connecting to Facebook..."));
		Engine.Build(() =>
		{
			GameObject go = Content.Child(social.transform, "SocialPopUps");
			SocialPopUpManager mgr = go.AddComponent<SocialPopUpManager>();
			mgr.popUpsAssetObjects = P.AssetObjects(CommonFlowPopUpsManager.POPUP_FACEBOOK_LOADING);
			P.Layers(mgr, P.Canvas("Canvas", go.transform));
			P.Set(social, "socialPopupsManager", mgr);
		});
	}

	/// <summary>The portrait a friend's progress puts on a map level button (WorldButton's "Prefabs/fpo_portraitFriends").</summary>
	public static void Register()
	{
		GameObject friend = Engine.Prefab("fpo_portraitFriends");
		var billboard = friend.AddComponent<FacebookFriendsCameraFacingBillboard>();
		P.Set(billboard, "spriteRenderer", Frame(friend));
		P.Set(billboard, "portraitRenderer", Frame(Content.Child(friend.transform, "Portrait")));
		Engine.RegisterResource("Prefabs/fpo_portraitFriends", friend);
	}

	// A sprite renderer showing a blank picture.
	public static SpriteRenderer Frame(GameObject go)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = Sprite.Create(new Texture2D(128, 128), new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f), 100f);
		return r;
	}

	/// <summary>The friends' scores for the level on its confirm pop-up (FacebookPopUpContent): a "Connect" button while
	/// logged out, then a row per player (UserScoreForLevel) in a scroll list.</summary>
	public static void Leaderboard(Transform popUp)
	{
		Transform board = P.Ui("Friends", popUp);
		var content = board.gameObject.AddComponent<FacebookPopUpContent>();
		P.Set(content, "btnFB", P.Button("Connect", board, "Connect", content, "buttonLoginFBPushed"));
		ScrollRect scroll = P.Ui("Scores", board).gameObject.AddComponent<ScrollRect>();
		scroll.content = (RectTransform)P.Ui("Rows", scroll.transform);
		scroll.gameObject.SetActive(false);
		P.Set(content, "scroll", scroll);
		GameObject loading = P.Text("Loading", board, "Loading...").gameObject;
		loading.SetActive(false);
		P.Set(content, "loading", loading);
		P.Set(content, "bottomBase", P.Ui("Base", board).gameObject);
		GameObject row = Engine.Prefab("UserScoreForLevel");
		row.AddComponent<RectTransform>();
		var user = row.AddComponent<UserScoreForLevel>();
		P.Set(user, "textRankingPosition", P.Text("Position", row.transform, ""));
		P.Set(user, "textName", P.Text("Name", row.transform, ""));
		P.Set(user, "textScore", P.Text("Score", row.transform, ""));
		P.Set(user, "profileImage", P.Ui("Picture", row.transform).gameObject.AddComponent<Image>());
		P.Set(content, "scoreUserInfoPrefab", user);
	}

	/// <summary>The map's "Facebook" login button (FacebookButtonLoginMgr) on the top bar.</summary>
	public static void LoginButton(Transform hud)
	{
		var login = hud.gameObject.AddComponent<FacebookButtonLoginMgr>();
		P.Set(login, "btnFB", P.Button("Facebook", hud, "Connect", login, "buttonLoginFBPushed"));
	}
}
