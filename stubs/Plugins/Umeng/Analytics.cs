// Stands in for the Umeng analytics SDK's Analytics class. There is no network: nothing is sent.
namespace Umeng
{
	public class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
		}

		public static void SetLogEnabled(bool value)
		{
		}
	}
}
