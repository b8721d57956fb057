// Stands in for the native-messages plugin (OS alert dialogs and local notifications). Nothing is shown:
// it records the alerts and the scheduled notifications; PressButton answers the open alert.
using System;
using System.Collections.Generic;

public class NativeMessagesSystem
{
	public class Notification
	{
		public string title;
		public string message;
		public long seconds;
		public string extra;
	}

	public class Alert
	{
		public string title;
		public string message;
		public string[] buttons;
	}

	public static readonly NativeMessagesSystem Instance = new NativeMessagesSystem();

	public static event Action<int> OnButtonPressed;

	public static bool registeredForNotifications;
	public static readonly List<Notification> scheduledNotifications = new List<Notification>();
	public static readonly List<Alert> shownAlerts = new List<Alert>();

	public static void RegisterForNotifications()
	{
		registeredForNotifications = true;
	}

	public static void ScheduleNotification(string title, string message, long seconds, string extra)
	{
		scheduledNotifications.Add(new Notification { title = title, message = message, seconds = seconds, extra = extra });
	}

	/// <summary>Cancels every scheduled notification with this message.</summary>
	public static void CancelNotifications(string message)
	{
		scheduledNotifications.RemoveAll(n => n.message == message);
	}

	public void ShowMessage(string title, string message, string button0, string button1, string button2)
	{
		shownAlerts.Add(new Alert { title = title, message = message, buttons = new[] { button0, button1, button2 } });
	}

	/// <summary>The player presses button index of the open alert (0 is the first button passed).</summary>
	public void PressButton(int index)
	{
		if (OnButtonPressed != null)
			OnButtonPressed(index);
	}
}
