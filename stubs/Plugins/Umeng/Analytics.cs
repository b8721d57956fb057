// Stands in for the Umeng analytics SDK's Analytics class. There is no network: each call is logged, nothing is sent.
using UnityEngine;

namespace Umeng
{
	public class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			Debug.Log("[Umeng] StartWithAppKeyAndChannelId " + appKey + " " + channelId);
		}

		public static void SetLogEnabled(bool value)
		{
		}
	}
}
