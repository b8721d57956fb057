/*
 * Holds the progression event statuses: start, complete and fail.
 */
namespace GameAnalyticsSDK
{
	public static class GA_Progression
	{
		public enum GAProgressionStatus {GAProgressionStatusStart, GAProgressionStatusComplete, GAProgressionStatusFail}
	}
}
