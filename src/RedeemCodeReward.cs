/*
 * Sends a redeem code to the Android activity and shows the outcome. SetRedeemCode stores the
 * text, GetRedeemCodeReward forwards it when a network is reachable, and CallBack receives the
 * result string.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine.UI;


public class RedeemCodeReward : MonoBehaviour
{
	public string code;
	public Text messageText;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void SetRedeemCode(string msg)
	{
		code = msg;
	}
	public void GetRedeemCodeReward()
	{
		// Without a network the request is never sent and CallBack is not reached.
		if (DdTimeController.IsNetwork () == false) {
			messageText.text  = "请检查网络状态";
			return;
		} else {
			messageText.text  = "请稍后…";
		}
		Debug.Log (code);
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("NewRequestExchangeCode",code);
			}
		}
	}
	/// <summary>
	/// Only the result "1" adds 50 coins to the saved total; any other string leaves the coins
	/// unchanged.
	/// </summary>
	public void CallBack(string result)
	{
		switch (result) {
		case "1":
			int coins = SingletonGameObject< PersistentDataSystem>.Instance.GetCoins();
			SingletonGameObject<PersistentDataSystem>.Instance.SetCurrencyAmount(coins+50);
			messageText.text  = "获得50金币！"; 
			break;
		default:
			messageText.text  = "输入错误…";
			break;
		}
		
	}


}
