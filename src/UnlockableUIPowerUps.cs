/*
 * Power-up version of an unlockable element. After the base state is applied, it shows or hides
 * the count display. On first unlock it adds 3 to the stored amount of the mapped power-up, saves
 * the item as unlocked and reports the gain with the level number.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;


public class UnlockableUIPowerUps : UnlockableUIElement
{
    [SerializeField]
    protected GameObject AddPUpsButton;
    [SerializeField]
    protected GameObject powerAppsNumber;
    [SerializeField]
    protected PowerUpCountDisplay countDisplay;


    public override void OnAwake()
    {
        base.OnAwake();
    }

    public override void UnlockItem(bool unlock, bool firstTime)
    {
        base.UnlockItem(unlock, firstTime);

        // Locked hides all three parts; unlocked turns on only the count display and leaves the
        // number and add button as they were.
        if (!unlock)
        {
            countDisplay.gameObject.SetActive(false);
            powerAppsNumber.SetActive(false);
            AddPUpsButton.SetActive(false);
        }
        else
        {
            countDisplay.gameObject.SetActive(true);
        }

        // For marking as first time, we save into persistent data
        // an amount of 3, and update its value in here
        if (firstTime)
        {
            int amount = SingletonGameObject<PersistentDataSystem>.Instance.GetPoweUpAmount(this.ToEnumPowerUpType());
            SingletonGameObject<PersistentDataSystem>.Instance.SetPowerUpAmount(
                this.ToEnumPowerUpType(),
                amount + 3
                );
            SingletonGameObject<PersistentDataSystem>.Instance.SetUnlockableItemUnlocked(typeOfUnlockable, true);
            Debug.Log("The item: " + typeOfUnlockable.ToString() + " has been marked as unlocked");
            Debug.Log("<color=red>UNLOCK!!!!</color>");
            // Drops the first six characters of the level file name and parses the rest as the
            // level number; int.Parse throws if that rest is not an integer.
            int level = int.Parse(SingletonGameObject<BubbleShooter>.Instance.levelFileName.Remove(0, 6));
            UcSend.GainItems(string.Empty, string.Empty, level, ToEnumPowerUpType().ToString(), "Unlock", 3);
        }
    }

    void HandleOnBubbleGameStart()
    {
    }
}
