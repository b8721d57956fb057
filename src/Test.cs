/*
 * Exposes notification registration, a test push five seconds out, and cancellation by message for
 * manual testing.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
	public void RegisterNotifications()
	{
		Debug.Log("Test Start");
		NativeMessagesSystem.RegisterForNotifications();
	}

	public void PushInFiveSeconds() 
	{
		NativeMessagesSystem.ScheduleNotification("Test", "Testing Push", 5, string.Empty);
	}

	public void CancelPush(string msg)
	{
		NativeMessagesSystem.CancelNotifications(msg);
	}
}
