// The title's rewards as the editor holds them: the "UICamera" with DdTimeController (its time page is the time service
// stand-in, TIME_SERVICE_URL), the daily sign-in reward (SignReward and its SignRewardUI panel prefab: the seven days'
// slots and an OK button that hides the panel), the redeem-code box (RedeemCodeReward: the code field, Redeem and the
// message) and the SpinToWin wheel. Blank placeholder art.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using P = PopUpsContent;

public static class RewardsContent
{
	// The seven days' rewards, by the names SignRewardUI grants.
	static readonly string[] Days = { "EXTRA_TIME", "COIN", "RAINBOW", "STAR", "ENERGY", "SLOT", "ACCURACY" };
	static readonly int[] Amounts = { 1, 20, 1, 1, 1, 1, 1 };

	public static void Title(Transform canvas)
	{
		new GameObject("UICamera").AddComponent<DdTimeController>().timeURL = TimeServer.Url;
		P.Ui("SignReward", canvas).gameObject.AddComponent<SignReward>().signRewardUI = SignRewardPanel();

		Transform box = P.Ui("RedeemCode", canvas);
		RedeemCodeReward redeem = box.gameObject.AddComponent<RedeemCodeReward>();
		redeem.messageText = P.Text("Message", box, "");
		InputField code = P.Ui("Code", box).gameObject.AddComponent<InputField>();
		code.onEndEdit.AddPersistentListener(redeem, "SetRedeemCode");
		P.Button("Redeem", box, "Redeem", redeem, "GetRedeemCodeReward");

		P.Ui("SpinToWin", canvas).gameObject.AddComponent<SpinToWin>();
	}

	// Each day's slot: the claimed mark (child 0), the icon (1), the reward's name (2) and its amount (3).
	static GameObject SignRewardPanel()
	{
		GameObject panel = Engine.Prefab("SignRewardUI");
		panel.AddComponent<RectTransform>();
		SignRewardUI ui = panel.AddComponent<SignRewardUI>();
		P.Text("Title", panel.transform, "Daily reward");
		ui.itemsInfo = P.Ui("Days", panel.transform).gameObject;
		ui.rewardItems = new Items[Days.Length];
		for (int i = 0; i < Days.Length; i++)
		{
			ui.rewardItems[i] = new Items { Name = Days[i], Amount = Amounts[i], icon = new Texture2D(64, 64) };
			Transform day = P.Ui("Day" + (i + 1), ui.itemsInfo.transform);
			P.Text("Claimed", day, "claimed").gameObject.SetActive(false);
			P.Ui("Icon", day).gameObject.AddComponent<Image>();
			P.Text("Name", day, Days[i]);
			P.Text("Amount", day, "");
		}
		P.Button("OK", panel.transform, "OK", panel, "SetActive", false);
		return panel;
	}
}
