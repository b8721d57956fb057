// Stands in for the native-messages plugin (OS alert dialogs and local notifications). Nothing is shown: each call is
// logged, the scheduled local notifications are kept (as the OS keeps them) until cancelled by their message, and an
// alert stays open until a test's own call presses one of its buttons (Press).
using System;
using System.Collections.Generic;
using UnityEngine;

public class NativeMessagesSystem
{
	public static readonly NativeMessagesSystem Instance = new NativeMessagesSystem();

	public static event Action<int> OnButtonPressed;

	/// <summary>The messages of the scheduled notifications, each with its delay in seconds.</summary>
	public static readonly Dictionary<string, long> Scheduled = new Dictionary<string, long>();

	public static void RegisterForNotifications()
	{
		Debug.Log("[NativeMessages] RegisterForNotifications");
	}

	public static void ScheduleNotification(string title, string message, long seconds, string extra)
	{
		Debug.Log("[NativeMessages] ScheduleNotification " + title + ": " + message + " in " + seconds + " s");
		Scheduled[message] = seconds;
	}

	public static void CancelNotifications(string message)
	{
		Debug.Log("[NativeMessages] CancelNotifications " + message);
		Scheduled.Remove(message);
	}

	public void ShowMessage(string title, string message, string button0, string button1, string button2)
	{
		Debug.Log("[NativeMessages] ShowMessage " + title + ": " + message + " [" + button0 + "] [" + button1 + "] [" + button2 + "]");
	}

	/// <summary>The player presses the open alert's button of that index (0 is the first).</summary>
	public static void Press(int index)
	{
		Debug.Log("[NativeMessages] button " + index + " pressed");
		if (OnButtonPressed != null)
			OnButtonPressed(index);
	}
}
