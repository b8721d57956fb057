// What the editor would hold for the social side: the social pop-ups manager (PopUpManagerSocial, under the
// SocialManager, which shows the Facebook loading pop-up) and the Facebook login button of the map's top bar.
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.StandIn;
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
			PopUpManagerSocial mgr = go.AddComponent<PopUpManagerSocial>();
			mgr.popUpsAssetObjects = P.AssetObjects(CommonFlowPopUpsManager.POPUP_FACEBOOK_LOADING);
			P.Layers(mgr, P.Canvas("Canvas", go.transform));
			P.Set(social, "socialPopupsManager", mgr);
		});
	}

	/// <summary>The map's "Facebook" login button (FacebookButtonLoginMgr) on the top bar.</summary>
	public static void LoginButton(Transform hud)
	{
		var login = hud.gameObject.AddComponent<FacebookButtonLoginMgr>();
		P.Set(login, "btnFB", P.Button("Facebook", hud, "Connect", login, "buttonLoginFBPushed"));
	}
}
