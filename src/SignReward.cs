/*
 * Decides on scene start whether to offer the daily sign-in reward. Once DdTimeController has the
 * network time, it loads the saved last sign-in time. If the network date falls on a later
 * calendar day, it spawns signRewardUI under this object and saves the new time.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using System;
using System.Collections;

public class SignReward : MonoBehaviour
{
	protected DdTimeController timeController;
	private PersistentDataSystem pds;
	
	private DateTime lastTime;
	
	public GameObject signRewardUI;
	IEnumerator Start()
	{
		// Needs a "UICamera" object carrying DdTimeController; online, it waits for the network time.
		timeController = GameObject.Find ("UICamera").GetComponent<DdTimeController> ();
		while (DdTimeController.IsNetwork() && !timeController.isGetTime) yield return null;
		pds =	SingletonGameObject< PersistentDataSystem>.Instance;
		// Offline, the wait above ends at once and this test fails, so no reward is shown without
		// a fetched network time.
		if (DdTimeController.IsNetwork() &timeController.isGetTime ) {
			lastTime =	DdTimeController.ConverIntDataTime (pds.GetLastSignRewardTime ());
			if(DdTimeController.IsNextDay(lastTime,timeController.currDataTime))
			{
				Debug.Log ("满足签到条件"+timeController.currDataTime);
				ShowSignReward();		
			}
			else
			{
				Debug.Log ("不满足签到条件");
			}
		}else 
			Debug.Log("网络连接错误/获取网络时间错误");

	}
	
	void ShowSignReward(){
		
		//实例化基地对象
		GameObject sign = GameObject.Instantiate (signRewardUI);
		
		//获取显示层
		sign.transform.parent = this.transform;//这里场景正在加载 没有通过在Inspector里实现，SendMesssage会失效
		
		sign.transform.ResetTransformation();
		sign.transform.localPosition = new Vector3 (0, 0, 0);

		// Saving now means that a restart later the same day finds no new day and shows nothing.
		pds.SetLastSignRewardTime(timeController.currUnixTime);
	}
}
