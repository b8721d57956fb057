// Stands in for the Umeng game analytics SDK (Umeng.GA): level, purchase, use and bonus events.
// There is no network: each event is logged with its values, nothing is sent.
using UnityEngine;

namespace Umeng
{
	public class GA : Analytics
	{
		public enum BonusSource
		{
			Source2 = 2
		}

		public static void StartLevel(string level)
		{
			Debug.Log("[Umeng] StartLevel " + level);
		}

		public static void FinishLevel(string level)
		{
			Debug.Log("[Umeng] FinishLevel " + level);
		}

		public static void FailLevel(string level)
		{
			Debug.Log("[Umeng] FailLevel " + level);
		}

		public static void Buy(string item, int amount, double price)
		{
			Debug.Log("[Umeng] Buy " + item + " x" + amount + " for " + price);
		}

		public static void Use(string item, int amount, double price)
		{
			Debug.Log("[Umeng] Use " + item + " x" + amount + " at " + price);
		}

		public static void Bonus(string item, int amount, double price, BonusSource source)
		{
			Debug.Log("[Umeng] Bonus " + item + " x" + amount + " at " + price + " from " + source);
		}

		public static void Bonus(double coin, BonusSource source)
		{
			Debug.Log("[Umeng] Bonus " + coin + " coins from " + source);
		}
	}
}
