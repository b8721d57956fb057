namespace GameAnalyticsSDK
{
	using UnityEngine;


	/// <summary>
	/// Every method here has an empty body, so calls compile but record nothing.
	/// </summary>
	public static class GameAnalytics
	{

		public static void NewDesignEvent(string arg, int arg2)
		{

		}
		public static void NewDesignEvent(string arg, float arg2)
		{

		}
		public static void NewDesignEvent(string arg)
		{

		}
		public static void NewResourceEvent(object a,object b,int c,object d,object e)
		{
		}
		public static void NewProgressionEvent(object a, object b, object c)
		{

		}
		public static void NewProgressionEvent(object a, object b, object c, object d)
		{

		}
		public static void NewBusinessEventIOS(object a, object b, object c, object d, object e,object f)
		{

		}
		public static void SetCustomDimension01(string what)
		{

		}

		public static void NewBusinessEventGooglePlay(object a, object b, object c, object d, object e, object f,object g)
		{

		}
	}
}
