/*
 * Manages native local notifications (lives recovered, one day and one week without playing) and a
 * rate-the-app dialog tied to chosen levels. On init it seeds the PlayerPrefs key for the first
 * rate level from the app config and registers for notifications once. It also builds the
 * localized notification texts and cancels pending inactivity reminders. Pausing, or being
 * destroyed while not paused, schedules the day and week reminders, and resuming cancels them.
 * When a shooter enters on the stored level, the dialog is shown, and the answer moves the stored
 * level on.
 */
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;

public class NativeMessagesManager : BubbleShooterSingleton<NativeMessagesManager> 
{
	/// <summary>
	/// Set while paused, so OnDestroy does not schedule the reminders again after a pause already
	/// did.
	/// </summary>
	bool gameInBackgroud = false;

	/// <summary>
	/// PlayerPrefs key holding the level file name on which the rate dialog appears next.
	/// </summary>
	protected string levelNameRateUsKey = "TLP_Level_Rate_Us";

	protected class NotificationData
	{
		public string title;
		public string message;
	}

	private Dictionary<NotificationType, NotificationData> notificationDataByType;

	protected override void InitialVariablesAssignment ()
	{
		base.InitialVariablesAssignment ();

		main.OnShooterIn.AddListener(HandleOnShooterIn);

		// The key is seeded only once; later dialog answers overwrite it and the config never
		// resets it.
		if(!PlayerPrefs.HasKey(levelNameRateUsKey))
		{
			if(!SingletonGameObject<ManagerAppConfig>.Instance.IsReady)
			{
				// When the config is not ready yet, the write waits for
				// OnAppConfigManagerFinished.
				SingletonGameObject<ManagerAppConfig>.Instance.OnAppConfigManagerFinished += HandleOnAppConfigManagerFinished;
			}else
			{
				PlayerPrefs.SetString(levelNameRateUsKey, SingletonGameObject<ManagerAppConfig>.Instance.configData.levelFirstRateApp);
			}		
		}

		if(!PlayerPrefs.HasKey("TLP_Notifications_FirstTime"))
		{
			NativeMessagesSystem.RegisterForNotifications();
			PlayerPrefs.SetInt("TLP_Notifications_FirstTime", 1);
		}

		// The texts must exist before CancelNotification runs, because it looks them up by type.
		initializeNotificationDataByType();
		CancelNotification(NotificationType.TIME_WITHOUT_PLAYING_DAY);
		CancelNotification(NotificationType.TIME_WITHOUT_PLAYING_WEEK);
	}

	void HandleOnAppConfigManagerFinished ()
	{
		PlayerPrefs.SetString(levelNameRateUsKey, SingletonGameObject<ManagerAppConfig>.Instance.configData.levelFirstRateApp);
	}

	protected void initializeNotificationDataByType()
	{
		notificationDataByType =  new Dictionary<NotificationType, NotificationData>();
		var NDLifesRecovered = new NotificationData();
		NDLifesRecovered.title = LocalizationManager.Instance.GetLocalizedString("KEY_NOTIFICATION_LIFES_TITTLE");
		NDLifesRecovered.message = LocalizationManager.Instance.GetLocalizedString("KEY_NOTIFICATION_LIFES_MESSAGE");
		notificationDataByType.Add(NotificationType.LIFES_RECOVERED, NDLifesRecovered);

		var NDTimeWithoutPlayingD = new NotificationData();
		NDTimeWithoutPlayingD.title = LocalizationManager.Instance.GetLocalizedString("KEY_NOTIFICATION_TIME_DAY_TITLE");
		NDTimeWithoutPlayingD.message = LocalizationManager.Instance.GetLocalizedString("KEY_NOTIFICATION_TIME_DAY_MESSAGE");
		notificationDataByType.Add(NotificationType.TIME_WITHOUT_PLAYING_DAY, NDTimeWithoutPlayingD);

		var NDTimeWithoutPlayingW = new NotificationData();
		NDTimeWithoutPlayingW.title = LocalizationManager.Instance.GetLocalizedString("KEY_NOTIFICATION_TIME_WEEK_TITLE");
		NDTimeWithoutPlayingW.message = LocalizationManager.Instance.GetLocalizedString("KEY_NOTIFICATION_TIME_WEEK_MESSAGE");
		notificationDataByType.Add(NotificationType.TIME_WITHOUT_PLAYING_WEEK, NDTimeWithoutPlayingW);
	}

	public void ScheduleNotification(NotificationType type, float time)
	{
		CancelNotification(type);//always cancel before schedule another time! to avoid overlaping.
		var data = getDataForNotificationType(type);
		// The float delay in seconds becomes a whole number of seconds through Convert.ToInt64,
		// which rounds.
		NativeMessagesSystem.ScheduleNotification(data.title, data.message, System.Convert.ToInt64(time), string.Empty);
	}

	public void CancelNotification(NotificationType type)
	{
		var data = getDataForNotificationType(type);
		// Pending notifications are cancelled by their message text, so each type's message
		// identifies it.
		NativeMessagesSystem.CancelNotifications(data.message);
	}

	void OnApplicationPause(bool pauseStatus) 
	{
    	if (pauseStatus)
    	{
			gameInBackgroud = true;
    		// 1 * 24 * 60 * 60 = 86400 seconds is one day, and 7 times that is 604800 seconds, one
    		// week.
    		ScheduleNotification(NotificationType.TIME_WITHOUT_PLAYING_DAY, 1 * 24 * 60 * 60);
    		ScheduleNotification(NotificationType.TIME_WITHOUT_PLAYING_WEEK, 7 * 24 * 60 * 60);
    	}else
    	{
    		gameInBackgroud = false;
    		CancelNotification(NotificationType.TIME_WITHOUT_PLAYING_DAY);
    		CancelNotification(NotificationType.TIME_WITHOUT_PLAYING_WEEK);
    	}
	}

	protected override void OnDestroy ()
	{
		if(!gameInBackgroud)
		{
			ScheduleNotification(NotificationType.TIME_WITHOUT_PLAYING_DAY, 1 * 24 * 60 * 60);
			ScheduleNotification(NotificationType.TIME_WITHOUT_PLAYING_WEEK, 7 * 24 * 60 * 60);
		}
		
		base.OnDestroy ();
	}

	protected NotificationData getDataForNotificationType(NotificationType type)
	{
		// Throws KeyNotFoundException for any type not added in initializeNotificationDataByType.
		return notificationDataByType[type];
	}

	void HandleOnShooterIn (NewShooter arg1)
	{
		Debug.Log("RATE APP main.levelFileName " + main.levelFileName);
		Debug.Log("RATE APP PlayerPrefs.GetString(levelNameRateUsKey) " + PlayerPrefs.GetString(levelNameRateUsKey));

		// This runs every time a shooter enters. Unless an answer changes the key, the dialog can
		// appear again later on the same level.
		if(main.levelFileName == PlayerPrefs.GetString(levelNameRateUsKey))
		{
			ShowNativeDialog();
		}
	}

	public void ShowNativeDialog ()
	{
		var title = SingletonGameObject<LocalizationManager>.Instance.GetLocalizedString("KEY_RATE_THIS_APP_TITTLE");
		var message = SingletonGameObject<LocalizationManager>.Instance.GetLocalizedString("KEY_RATE_THIS_APP_MESSAGE");
		var yes = SingletonGameObject<LocalizationManager>.Instance.GetLocalizedString("KEY_RATE_THIS_APP_YES");
		var no = SingletonGameObject<LocalizationManager>.Instance.GetLocalizedString("KEY_RATE_THIS_APP_NO");
		NativeMessagesSystem.Instance.ShowMessage(title, message, no, yes, string.Empty);

		NativeMessagesSystem.OnButtonPressed += HandleOnButtonPressed;
	}

	void HandleOnButtonPressed (int index)
	{
		// Unsubscribes first, so each answer is handled once.
		NativeMessagesSystem.OnButtonPressed -= HandleOnButtonPressed;

		// Only index 0 moves the key: on the first rate level it becomes levelSecondRateApp, and
		// on that second level it becomes "-1".
		if(index == 0)
		{
			var nextLevelToRateUs = SingletonGameObject<ManagerAppConfig>.Instance.configData.levelSecondRateApp;

			if(main.levelFileName == nextLevelToRateUs)
			{
				PlayerPrefs.SetString(levelNameRateUsKey, "-1");
			}else
			{
				PlayerPrefs.SetString(levelNameRateUsKey, nextLevelToRateUs);
			}
		}
	}
}
