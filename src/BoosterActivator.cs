using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

/// <summary>
/// Applies the boosters the player switched on in the level pop-up. Each one used takes a unit of
/// its stock and is switched off again. The extra slot adds a reload slot to the shooter and
/// accuracy gives it the long laser sight (BubbleShooter.forceGuillermoRataSinPro), so call this
/// before the shooter starts; both last for that game only. Extra bubbles and extra time share the
/// EXTRA_BUBBLES stock; they add shots, or seconds in a level without a shot limit, once the level
/// is ready.
/// </summary>
public class BoosterActivator : MonoBehaviour
{
	public int extraBubbles = 3;
	public int extraSeconds = 10;

	/// <summary>The shooter's slots without the booster; -1 until first read.</summary>
	protected int reloadSlots = -1;

	public void ActivateUsedBoosters()
	{
		BubbleShooter main = SingletonGameObject<BubbleShooter>.Instance;
		if (reloadSlots < 0)
		{
			reloadSlots = main.shootersReloadSlots;
		}
		main.shootersReloadSlots = reloadSlots;
		if (UseBooster(BOOSTER_TYPES.ADD_BUBBLE_SLOT, BOOSTER_TYPES.ADD_BUBBLE_SLOT))
		{
			main.shootersReloadSlots++;
		}
		main.forceGuillermoRataSinPro = UseBooster(BOOSTER_TYPES.ACCURACY, BOOSTER_TYPES.ACCURACY);
		if (UseBooster(BOOSTER_TYPES.EXTRA_BUBBLES, BOOSTER_TYPES.EXTRA_BUBBLES) | UseBooster(BOOSTER_TYPES.EXTRA_TIME, BOOSTER_TYPES.EXTRA_BUBBLES))
		{
			main.OnBubbleGameStartReady.AddListener(AddExtraBubblesOrTime);
		}
	}

	/// <summary>
	/// True when the booster is switched on and its stock has a unit, which is then used up.
	/// </summary>
	protected bool UseBooster(BOOSTER_TYPES booster, BOOSTER_TYPES stock)
	{
		PersistentDataSystem pds = SingletonGameObject<PersistentDataSystem>.Instance;
		int units = pds.GetBoosterAmount(stock);
		if (!pds.IsBoosterActive(booster) || units <= 0)
		{
			return false;
		}
		pds.SetBoosterAmount(stock, units - 1);
		pds.SetBoosterActive(booster, false);
		return true;
	}

	protected void AddExtraBubblesOrTime()
	{
		BubbleShooter main = SingletonGameObject<BubbleShooter>.Instance;
		main.OnBubbleGameStartReady.RemoveListener(AddExtraBubblesOrTime);
		if (main.gameConditionsManager.hasBulletsLimitCondition)
		{
			// The loss rule grows; a shooter that is already in has its own supply grow with it, as
			// when a game is continued (a new shooter takes the raised count when it starts).
			main.gameConditionsManager.ModifyMaxBullets(extraBubbles);
			if (main.newShootersManager.currentShooter != null)
			{
				main.newShootersManager.currentShooter.bulletsProvider.Consume(-extraBubbles);
			}
			// The shots counter showed the count on this same start event, before these were added.
			VisualBulletsCounter counter = FindObjectOfType<VisualBulletsCounter>();
			if (counter != null)
			{
				counter.ForceContent(main.gameConditionsManager.shotsRemaining.ToString());
			}
			AnalyticsManager.MovesGainedByBooster(extraBubbles);
		}
		else
		{
			main.gameConditionsManager.AddTime(extraSeconds);
		}
	}
}
