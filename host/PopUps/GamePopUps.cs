// The pop-up groups of gameplay: the level targets, the result (won, lost score), continue after losing, the
// timed lose pop-up and the pause pop-up (for the gameplay scene's PopUpManagerPauseGame).
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.UI;
using P = PopUpsContent;

public static class GamePopUps
{
	public const string Pause = "PopUp_pause_game";

	public static void Register()
	{
		// The bare prefix: the target of the levels of another kind (score, other; CommonFlowPopUpsManager.GetPopUpFromGameCondition).
		foreach (string target in new[] { "ClearTop", "Time", "Rose", "Pages", "Stars", "" })
		{
			string id = "Popup_Target_" + target;
			PopUpGameplayData layer = P.Layer<PopUpGameplayData>(id, target == "" ? "Target" : "Target: " + target);
			P.Button("Close", layer.transform, "Close", layer, "BtnClose");
			P.Group(id, layer);
		}

		GameResultConfirm won = Result(CommonFlowPopUpsManager.POPUP_YOU_WON, "You won!", true);
		P.Button("Next", won.transform, "Next", won, "Next");
		P.Button("Map", won.transform, "Map", won, "GotoNextLevel");
		P.Group(CommonFlowPopUpsManager.POPUP_YOU_WON, won);
		GameResultConfirm lost = Result(CommonFlowPopUpsManager.POPUP_LOSE_CONFIRM, "You lost", false);
		P.Button("Map", lost.transform, "Map", lost, "GotoMenu");
		P.Group(CommonFlowPopUpsManager.POPUP_LOSE_CONFIRM, lost);

		PopUpYouLoseLayerTimed lose = P.Layer<PopUpYouLoseLayerTimed>(CommonFlowPopUpsManager.POPUP_LOSE_TIMED, "Out of moves");
		lose.character = P.Ui("Character", lose.transform).gameObject;
		lose.waitTime = 2f;
		lose.nextPopUp = CommonFlowPopUpsManager.POPUP_LOSE_CONFIRM;
		P.Group(CommonFlowPopUpsManager.POPUP_LOSE_TIMED, lose);

		P.Group(CommonFlowPopUpsManager.POPUP_ADD_MOVEMENTS, AddMovements());

		PopUpLayer pause = P.Layer<PopUpLayer>(Pause, "Pause");
		P.Button("Music", pause.transform, "Music", pause, "SendToManagerSMS", "ToggleMusic");
		P.Button("Sound", pause.transform, "Sound", pause, "SendToManagerSMS", "ToggleFX");
		P.Button("Exit", pause.transform, "Exit", pause, "SendToManagerSMS", "ExitApp");
		P.Button("Close", pause.transform, "Close", pause, "BtnClose");
		P.Group(Pause, pause);
	}

	// The result: with a score it counts up the score in digit images, three stars, the new record, the
	// three-star coin; Retry in both.
	static GameResultConfirm Result(string id, string title, bool score)
	{
		GameResultConfirm r = P.Layer<GameResultConfirm>(id, title);
		r.textures = P.Textures(10);
		r.bigtextures = P.Textures(10);
		r.scores = Digits(r.transform, "Record", out r.scorepic1, out r.scorepic2, out r.scorepic3, out r.scorepic4, out r.scorepic5, out r.scorepic6);
		r.curscores = Digits(r.transform, "Points", out r.curscorepic1, out r.curscorepic2, out r.curscorepic3, out r.curscorepic4, out r.curscorepic5, out r.curscorepic6);
		if (score) r.scoreText = P.Text("Score", r.transform, "0");
		GameObject record = P.Text("NewRecord", r.transform, "New record!").gameObject;
		r.NewHighScoreText = record.AddComponent<Animation>();
		record.SetActive(false);
		r.starRewardUI = P.Text("StarReward", r.transform, "+1 coin").gameObject;
		r.starRewardUI.SetActive(false);
		for (int i = 1; i <= 3; i++) r.Stars.Add(P.Ui("Star" + i, r.transform).gameObject.AddComponent<Animator>());
		P.Button("Retry", r.transform, "Retry", r, "Retry");
		return r;
	}

	// Six groups of digit images, group n (1..6) with n digits, all hidden until a number of that length shows.
	static GameObject[] Digits(Transform parent, string name, out Image[] d1, out Image[] d2, out Image[] d3, out Image[] d4, out Image[] d5, out Image[] d6)
	{
		var groups = new GameObject[6];
		var images = new Image[6][];
		for (int n = 0; n < 6; n++)
		{
			groups[n] = P.Ui(name + (n + 1), parent).gameObject;
			images[n] = new Image[n + 1];
			for (int d = 0; d <= n; d++) images[n][d] = P.Ui("Digit" + d, groups[n].transform).gameObject.AddComponent<Image>();
			groups[n].SetActive(false);
		}
		d1 = images[0]; d2 = images[1]; d3 = images[2]; d4 = images[3]; d5 = images[4]; d6 = images[5];
		return groups;
	}

	// Continue after losing: buy more moves or time with coins (two offers, or one and a video), or give up.
	static PopUpAddMovements AddMovements()
	{
		var a = P.Layer<PopUpAddMovements>(CommonFlowPopUpsManager.POPUP_ADD_MOVEMENTS, null);
		a.loc = P.Localized(P.Text("Title", a.transform, ""), "");
		a.ItemsForAddMovements.Add(P.Text("Moves", a.transform, "more moves").gameObject);
		a.ItemsForAddTime.Add(P.Text("Time", a.transform, "more time").gameObject);
		Transform offer = P.Ui("Offer", a.transform);
		a.op = P.Text("Op", offer, "");
		a.amountToPurchase = P.Text("Amount", offer, "");
		a.price = P.Text("Price", offer, "");
		P.Button("Buy", offer, "Buy", a, "CheckCoins");
		Transform offer2 = P.Ui("Offer2", a.transform);
		a.amountToPurchase2 = P.Text("Amount", offer2, "");
		a.price2 = P.Text("Price", offer2, "");
		P.Button("Buy2", offer2, "Buy", a, "CheckCoins2");
		a.ItemsWithOutVideoEnabled.Add(offer2.gameObject);
		Transform video = P.Ui("VideoOffer", a.transform);
		a.opVideo = P.Text("Op", video, "");
		a.amountVideo = P.Text("Amount", video, "");
		a.WatchVideoButton = P.Button<ButtonSound>("Video", video, "Watch a video", a, "OnPressVideo");
		a.ItemsWithVideoEnabled.Add(video.gameObject);
		P.Button("Close", a.transform, "Give up", a, "OnPressCloseButton");
		return a;
	}
}
