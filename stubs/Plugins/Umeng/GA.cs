// Stands in for the Umeng game analytics SDK (Umeng.GA): level, purchase, use and bonus events.
// There is no network: the events are dropped.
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
		}

		public static void FinishLevel(string level)
		{
		}

		public static void FailLevel(string level)
		{
		}

		public static void Buy(string item, int amount, double price)
		{
		}

		public static void Use(string item, int amount, double price)
		{
		}

		public static void Bonus(string item, int amount, double price, BonusSource source)
		{
		}

		public static void Bonus(double coin, BonusSource source)
		{
		}
	}
}
