/*
 * Bridges game events to the Android activity and to Umeng analytics. Each Android-bound static
 * method of UcSend logs its arguments, fetches the activity from UnityPlayer.currentActivity and
 * calls the named Java method with those arguments. Several also record a matching Umeng event
 * first, and UmBonusCoin records only that event. SingletonClass keeps its first instance alive
 * across scene loads and destroys later copies.
 */
using UnityEngine;
internal class SingletonClass : MonoBehaviour
{
	public static SingletonClass Instance = null;
	void Awake()
	{
		
		
		// The first Awake claims Instance and marks its object DontDestroyOnLoad. Any later
		// instance, such as one in a reloaded scene, destroys its whole GameObject, so only one
		// survives.
		if (Instance == null) 
		{
			Instance = this;
			DontDestroyOnLoad(transform.gameObject);
		}
		else
		{
			Destroy(transform.gameObject);
		}
	}
}
/// <summary>
/// Holds static bridge methods only; none of them reads instance state.
/// </summary>
public class UcSend : MonoBehaviour {
	//UC CPS渠道》Android版SDK接入指引
	
	/**
     * 激活方法：
     * 可以在 Application.onCreate() 中调用
     * 也可以在每个 Activity.onCreate() 中调用
     * 注意：每个 App 只调用一次
     * 无须登录即可调用
     */
	public static void Activation()
	{
		// 2. 调用Unity脚本：		public void  ucSendActivation() 
		Debug.Log ("ucSendActivation");
		// The using blocks release both Java references once the call returns. The activity must
		// define a method with this exact name and matching parameters.
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("ucSendActivation");
			}
		}
	}
	
	/**
     * 启动方法：
     * 可以在 Application.onCreate() 中调用
     * 也可以在每个 Activity.onCreate() 中调用
     * 注意：每个 App 只调用一次
     * 无须登录即可调用
     */
	public static void Startup()
	{
		// Starts the Umeng analytics session on the channel id "Uc" before the activity is called.
		Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Uc");

		// 4. 调用Unity脚本：	public void ucSendStartup()
		Debug.Log ("ucSendStartup");
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("ucSendStartup");
			}
		}
	}
	
	/**
     * 创建用户方法：
     * 可以在游戏注册成功的回调中调用
     * 必须登录才可调用
     */
	public static void CreateUser(string userType,string userId)
	{
		// 6. 调用Unity脚本：		public void ucSendCreateUser()
		Debug.Log ("ucSendCreateUser");
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("ucSendCreateUser",userType,userId);
			}
		}
	}
	
	/**
     * 登入用户方法：
     * 三级推送必须在 Login 登录成功的回调方法中调用
     * 其它登入方法必须在 Login 登录成功的回调方法中调用
     * 必须登录才可调用
     */
	//判断用户是否登录
	public static void OnlineUser(string userType, string userId)
	{
		// 8. 调用Unity脚本：		public void ucSendOnlineUser() 
		Debug.Log ("ucSendOnlineUser");
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {

				jo.Call ("ucSendOnlineUser",userType,userId);
			}
		}
	}
	
	/**
     * 进入游戏界面方法：
     * 进入 “游戏主界面” 的回调中调用
     * 必须登录才可调用
     */
	//进入游戏界面
	public static void StartActivity(string serverName,string roleName,int roleLevel,string mission)
	{
		// Umeng starts a level keyed by the mission string; FinishActivity must later pass the
		// same string to close that level.
		Umeng.GA.StartLevel(mission);

		//10. 调用Unity脚本：		public void ucSendStartActivity()
		Debug.Log ("ucSendStartActivity serverName " + serverName +
		           "roleName " + roleName + "roleLevel " + roleLevel +
		           "mission " + mission);
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("ucSendStartActivity", serverName, roleName, roleLevel, mission);
			}
		}
	}
	
	/**
     * 完成游戏界面方法：
     * 一定会进入游戏界面（ucSendStartActivity）
     */
	//离开游戏界面
	public static void FinishActivity(string serverName,string roleName,int roleLevel,string mission,bool passed,int duration)
	{

		// passed decides how the level opened in StartActivity ends: FinishLevel on true,
		// FailLevel on false, both keyed by mission.
		if (passed ) {
			Umeng.GA.FinishLevel(mission);
		}
		else{
			Umeng.GA.FailLevel(mission);
		}
		Debug.Log ("ucSendFinishActivity serverName " + serverName +
		           "roleName " + roleName + "roleLevel " + roleLevel +
		           "mission " + mission + "passed " + passed +
		           "duration " + duration);

		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				// passed and duration go to Java as a boolean and an int, after the same four
				// fields that StartActivity sends.
				jo.Call ("ucSendFinishActivity", serverName, roleName, roleLevel, mission, passed, duration);
			}
		}
	}
	
	/**
     * 得到游戏币方法：
     * 必须登录才可调用
     */
	public static void GainCoins(string serverName,string roleName,int roleLevel,string coinType,string source,int number)
	{

		Debug.Log ("ucSendGainCoins serverName " + serverName +
		           "roleName " + roleName + "roleLevel " + roleLevel +
		           "coinType " + coinType + "source " + source +
		           "number " + number);
		// Unlike GainItems and ConsumeCoins, nothing is recorded with Umeng here; only the
		// activity is told.
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("ucSendGainCoins", serverName, roleName, roleLevel, coinType, source, number);
			}
		}
	}
	
	/**
     * 消费游戏币方法：
     * 必须登录才可调用
     */
	public static void ConsumeCoins(string serverName,string roleName,int roleLevel,string coinType,string destination,int number)
	{
		// Recorded with Umeng as buying one unit of destination, with number as the price.
		Umeng.GA.Buy (destination, 1, number);
		Debug.Log ("ucsendConsumeCoins serverName " + serverName +
		           "roleName " + roleName + "roleLevel " + roleLevel +
		           "coinType " + coinType + "destination " + destination +
		           "number " + number);
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				// This Java name uses a lower-case s, and the activity's method must match it
				// exactly.
				jo.Call ("ucsendConsumeCoins", serverName, roleName, roleLevel, coinType, destination, number);
			}
		}
	}
	
	/**
     * 产生物品方法：	
     * 必须登录才可调用
     */
	public static void GainItems(string serverName,string roleName,int roleLevel,string item,string source,int amount)
	{
		// Recorded with Umeng as a bonus of amount items at price 0 from Source2, whatever source
		// string is passed. SignRewardUI calls this with empty server and role fields and a level
		// of 0.
		Umeng.GA.Bonus (item, amount, 0,Umeng.GA.BonusSource.Source2);
		Debug.Log ("ucSendGainItems serverName " + serverName +
		           "roleName " + roleName + "roleLevel " + roleLevel +
		           "item " + item + "source " + source + "amount " + amount);
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("ucSendGainItems", serverName, roleName, roleLevel, item, source, amount);
			}
		}
	}
	
	/**
     * 消费物品方法：	
     * 必须登录才可调用
     */
	public static void UseItems(string serverName,string roleName,int roleLevel,string item,string destination,int number)
	{
		// Recorded with Umeng as using number units of item, with a fixed third argument of 6;
		// destination reaches only the log and the activity.
		Umeng.GA.Use (item, number, 6);
		Debug.Log ("ucSendUseItems serverName " + serverName +
		           "roleName " + roleName + "roleLevel " + roleLevel +
		           "item " + item + "destination " + destination +
		           "number " + number);
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("ucSendUseItems", serverName, roleName, roleLevel, item, destination, number);
			}
		}
	}
	
	/**
     * 购买方法：
     * 必须在同意购买后,订单提交后方可调用
     */
	public static void PurshItems(string itemName,string amount)
	{
		
		// amount stays a string throughout: it is logged after a currency sign and passed to
		// ucPurch without parsing.
		Debug.Log ("PurshItems " + itemName + "￥" + amount);
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("ucPurch", itemName,amount);
			}
		}
	}
	/**
     * APP崩溃方法：
     * 
     */
	//APP崩溃
	public static void AppCrash(string activityName,string crashMessage)
	{

		Debug.Log ("AppCrash " + activityName + "CrashMessage" + crashMessage);
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("ucSendAppCrash", activityName,crashMessage);
			}
		}
	}


	/**
     * 完成游戏退出方法(unity原生接口，供java SDK调用的)
     */
	public static void ExitGame()
	{
		// ExitGameMessage calls this on each Escape key release.
		Debug.Log ("ExitGame");
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("ucGameExitGame");
			}
		}
	}
	
	/**
     * deBug方法(unity原生接口，供java SDK调用的)
     */
	public static void DdDebug(string msg)
	{
		// The message is written to the Unity log and also forwarded to the activity's dDebug
		// method.
		Debug.Log (msg);
		
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity")) {
				jo.Call ("dDebug",msg);
			}
		}
	}
	
    /// <summary>
    /// 游戏内币奖励
    /// </summary>
    /// <param name="amount">Amount.</param>
    public static void UmBonusCoin(double amount)
    {
         // Only Umeng sees this bonus, from Source2; the Android activity is not told of these
         // coins.
         Umeng.GA.Bonus(  amount, Umeng.GA.BonusSource.Source2);
    }
}
