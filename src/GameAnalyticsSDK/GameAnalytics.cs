/*
 * Static analytics entry points named after GameAnalytics events, whose bodies are all empty. Any
 * call simply discards its arguments. Parameters typed as object accept any enum or value the
 * callers pass, and overloads cover design events with no value, an int value or a float value.
 */
namespace GameAnalyticsSDK
{
	using UnityEngine;


	public static class GameAnalytics
	{

		public static void NewDesignEvent(string eventName, int eventValue)
		{

		}
		public static void NewDesignEvent(string eventName, float eventValue)
		{

		}
		public static void NewDesignEvent(string eventName)
		{

		}
		public static void NewResourceEvent(object flowType,object currency,int amount,object itemType,object itemId)
		{
		}
		public static void NewProgressionEvent(object progressionStatus, object progression01, object progression02)
		{

		}
		public static void NewProgressionEvent(object progressionStatus, object progression01, object progression02, object score)
		{

		}
		public static void NewBusinessEventIOS(object a, object b, object c, object d, object e,object f)
		{

		}
		public static void SetCustomDimension01(string customDimension)
		{

		}

		public static void NewBusinessEventGooglePlay(object a, object b, object c, object d, object e, object f,object g)
		{

		}
	}
}
