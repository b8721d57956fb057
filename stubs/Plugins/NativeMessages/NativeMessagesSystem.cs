// Stands in for the native-messages plugin (OS alert dialogs and local notifications). Nothing is shown
// or scheduled, so no alert button is ever pressed.
using System;

public class NativeMessagesSystem
{
	public static readonly NativeMessagesSystem Instance = new NativeMessagesSystem();

	public static event Action<int> OnButtonPressed;

	public static void RegisterForNotifications()
	{
	}

	public static void ScheduleNotification(string title, string message, long seconds, string extra)
	{
	}

	public static void CancelNotifications(string message)
	{
	}

	public void ShowMessage(string title, string message, string button0, string button1, string button2)
	{
	}
}
