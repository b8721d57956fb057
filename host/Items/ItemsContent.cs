// Power-ups, boosters and unlockables as the editor holds them: the BoosterActivator on the BubbleShooter object,
// called as each game starts (before the shooter comes in), and the items the first levels unlock.
using ElmeNex.BubbleShooter;

public static class ItemsContent
{
	// The boosters switched on in the level confirm pop-up take effect as the game starts.
	public static void Boosters(BubbleShooter main)
	{
		BoosterActivator activator = Content.Child<BoosterActivator>(main.transform);
		main.OnBubbleGameInitializationStart.AddListener(activator.ActivateUsedBoosters);
	}
}
