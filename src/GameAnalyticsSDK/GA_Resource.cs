/*
 * Holds the two resource flow directions: source, where resources are gained, and sink, where they
 * are spent.
 */
namespace GameAnalyticsSDK
{
	public static class GA_Resource
	{
		public enum GAResourceFlowType {GAResourceFlowTypeSource, GAResourceFlowTypeSink}
	}
}
