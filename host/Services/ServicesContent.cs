// The services the editor places in the boot scene: the native messages (rate-app prompt and reminders) with the
// managers, and the video offers (SponsorPayMgr before the plugin's component, which it finds on Start; it keeps
// itself over scene loads).
using UnityEngine;

public static class ServicesContent
{
	public static void Boot(Transform managers)
	{
		Content.Child<NativeMessagesManager>(managers);
		GameObject offers = new GameObject("SponsorPay");
		offers.AddComponent<SponsorPayMgr>();
		offers.AddComponent<SponsorPayPluginMonoBehaviour>();
	}
}
