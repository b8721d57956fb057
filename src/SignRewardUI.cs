/*
 * Grants and shows the daily sign-in reward from a seven-slot cycle. Start fills each itemsInfo
 * row with its reward's icon and amount, then reads the saved reward index from
 * PersistentDataSystem and wraps it to 0 once it passes 6. It pays that entry through GetReward,
 * marks its row and saves the next index. GetReward adds the amount to the stock picked by the
 * entry's Name and reports the gain through UcSend.
 */
using UnityEngine;
using UnityEngine.UI;// 使用UI库
using ElmeNex.BubbleShooter.Internal;

using System.Collections.Generic;

public class SignRewardUI : SignReward {
	/// <summary>
	/// Index i pairs with itemsInfo child i. Because a paid index can reach 6, seven entries and
	/// seven rows are needed.
	/// </summary>
	public Items[] rewardItems;
	public GameObject itemsInfo;
	private static Dictionary<string, int> nf;
	// Use this for initialization
	void Start () {

		for (int i = 0; i<rewardItems.Length; i++) {
			Sprite icon = Sprite.Create(rewardItems[i].icon , new Rect(0, 0, rewardItems[i].icon.width, rewardItems[i].icon.height), new Vector2(0, 0));
			// In each row, child 1 holds the icon image, sized to the texture's pixel width and
			// height, and child 3 holds the amount text.
			itemsInfo.transform.GetChild(i).GetChild(1).GetComponent<Image>().sprite = icon;
			itemsInfo.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().SetWidth(rewardItems[i].icon.width);
			itemsInfo.transform.GetChild(i).GetChild(1).GetComponent<RectTransform>().SetHeight(rewardItems[i].icon.height);
			itemsInfo.transform.GetChild(i).GetChild(3).GetComponent<Text>().text = rewardItems[i].Amount.ToString();

		}

		int id = SingletonGameObject<PersistentDataSystem>.Instance.GetCurrSignRewardID ();
		// A saved 3 pays entry 3 and stores 4; a saved 7 pays entry 0 and stores 1, which restarts
		// the cycle.
		if (id > 6) {//当id大于签到天数是从头重新开始
			id = 0;
		}
		GetReward (id);
		// Child 0 of the paid row is switched on to mark today's reward; the other rows are left
		// as they are.
		itemsInfo.transform.GetChild(id).GetChild(0).gameObject.SetActive(true);
		SingletonGameObject<PersistentDataSystem>.Instance.SetCurrSignRewardID (id+1);
	}



	void GetReward(int rewardid){
		int owned=0;
		// Each case reads the current amount, writes back that amount plus the entry's Amount,
		// then reports it. A Name that matches no case grants nothing and reports nothing.
		switch (rewardItems [rewardid].Name) {
				case "COIN":
			owned = SingletonGameObject<PersistentDataSystem>.Instance.GetCoins();
					SingletonGameObject<PersistentDataSystem>.Instance.SetCurrencyAmount (owned + rewardItems [rewardid].Amount);
			// Coins are reported only to Umeng through UmBonusCoin, with none of the Android
			// activity call that the item cases make through GainItems.
			UcSend.UmBonusCoin(rewardItems [rewardid].Amount);
					break;
				case "RAINBOW":
			owned = SingletonGameObject<PersistentDataSystem>.Instance.GetPoweUpAmount (POWERUP_TYPES.Rainbow);
			SingletonGameObject<PersistentDataSystem>.Instance.SetPowerUpAmount (POWERUP_TYPES.Rainbow, owned + rewardItems [rewardid].Amount);
			UcSend.GainItems(string.Empty,string.Empty,0,"Rainbow","SignReward",rewardItems[rewardid].Amount);
					break;
				case "STAR":
			owned = SingletonGameObject<PersistentDataSystem>.Instance.GetPoweUpAmount (POWERUP_TYPES.ColorReplacement);
			SingletonGameObject<PersistentDataSystem>.Instance.SetPowerUpAmount (POWERUP_TYPES.ColorReplacement, owned + rewardItems [rewardid].Amount);
			UcSend.GainItems(string.Empty,string.Empty,0,"ColorReplacement","SignReward",rewardItems[rewardid].Amount);
					break;
				case "ENERGY":
			owned = SingletonGameObject<PersistentDataSystem>.Instance.GetPoweUpAmount (POWERUP_TYPES.Fireball);
			SingletonGameObject<PersistentDataSystem>.Instance.SetPowerUpAmount (POWERUP_TYPES.Fireball, owned + rewardItems [rewardid].Amount);
			UcSend.GainItems(string.Empty,string.Empty,0,"Fireball","SignReward",rewardItems[rewardid].Amount);
					break;
				case "EXTRA_BUBBLE":
			owned = SingletonGameObject<PersistentDataSystem>.Instance.GetBoosterAmount (BOOSTER_TYPES.EXTRA_BUBBLES);
			SingletonGameObject<PersistentDataSystem>.Instance.SetBoosterAmount (BOOSTER_TYPES.EXTRA_BUBBLES, owned + rewardItems [rewardid].Amount);
			UcSend.GainItems(string.Empty,string.Empty,0,"EXTRA_BUBBLES","SignReward",rewardItems[rewardid].Amount);
					break;
				case "EXTRA_TIME":
					// Extra time shares the EXTRA_BUBBLES stock, the one the boosters read.
					owned = SingletonGameObject<PersistentDataSystem>.Instance.GetBoosterAmount (BOOSTER_TYPES.EXTRA_BUBBLES);
					SingletonGameObject<PersistentDataSystem>.Instance.SetBoosterAmount (BOOSTER_TYPES.EXTRA_BUBBLES, owned + rewardItems [rewardid].Amount);
			UcSend.GainItems(string.Empty,string.Empty,0,"EXTRA_TIME","SignReward",rewardItems[rewardid].Amount);
					break;
				case "SLOT":
					owned = SingletonGameObject<PersistentDataSystem>.Instance.GetBoosterAmount (BOOSTER_TYPES.ADD_BUBBLE_SLOT);
					SingletonGameObject<PersistentDataSystem>.Instance.SetBoosterAmount (BOOSTER_TYPES.ADD_BUBBLE_SLOT, owned + rewardItems [rewardid].Amount);
			UcSend.GainItems(string.Empty,string.Empty,0,"ADD_BUBBLE_SLOT","SignReward",rewardItems[rewardid].Amount);
					break;
				case "ACCURACY":
					owned = SingletonGameObject<PersistentDataSystem>.Instance.GetBoosterAmount (BOOSTER_TYPES.ACCURACY);
					SingletonGameObject<PersistentDataSystem>.Instance.SetBoosterAmount (BOOSTER_TYPES.ACCURACY, owned + rewardItems [rewardid].Amount);
			UcSend.GainItems(string.Empty,string.Empty,0,"ACCURACY","SignReward",rewardItems[rewardid].Amount);
					break;

				}

	}



	private void DoDestroy ()
	{
		// Destroy(this) removes only this component; the spawned UI object stays in the scene.
		Destroy (this);
	}
}
