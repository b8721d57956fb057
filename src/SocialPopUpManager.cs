/*
 * Before showing a group, sets the input priority this manager uses when it is closed. While the
 * shared CommonFlow popup manager has popups in its current group, that priority is the other
 * manager's alive priority; otherwise it is the one read in OnEnable.
 */
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using System;

public class SocialPopUpManager : PopUpsManager
{
    private InputPriority cachedInitialInputPriority;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Read after the base setup, so it holds the configured value that is restored whenever no
        // other popups are open.
        cachedInitialInputPriority = this.PriorityWhenIsKilled;
    }

	public override void ShowPopUpGroup(string popUpGroup)
	{
        bool currentHasPopups = SingletonGameObject<CommonFlow>.Instance.popUpsMgr.currentGroupPopUps.Count > 0;
        if (currentHasPopups)
        {
            this.PriorityWhenIsKilled = SingletonGameObject<CommonFlow>.Instance.popUpsMgr.PriorityWhenIsAlive;
        }
        else
        {
            this.PriorityWhenIsKilled = cachedInitialInputPriority;
        }
        base.ShowPopUpGroup(popUpGroup);
	}

	public override void ShowPopUpGroup(string popUpGroup, Action onIdle)
	{
            bool currentHasPopups = SingletonGameObject<CommonFlow>.Instance.popUpsMgr.currentGroupPopUps.Count > 0;
            if (currentHasPopups)
            {
                this.PriorityWhenIsKilled = SingletonGameObject<CommonFlow>.Instance.popUpsMgr.PriorityWhenIsAlive;
            }
            else
            {
                this.PriorityWhenIsKilled = cachedInitialInputPriority;
            }
		base.ShowPopUpGroup(popUpGroup, onIdle);
	}
}
