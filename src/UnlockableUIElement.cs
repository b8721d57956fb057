/*
 * Base for a menu element that can be locked or unlocked. On Awake it falls back to the parent's
 * Animator, then decides its state from persistent data and whether the current level file lists
 * this type among its unlocks. The first-time case applies only while the item is still stored as
 * locked. UnlockItem plays the matching animation and switches which of the two buttons responds;
 * subclasses add their own stock and display updates.
 */
using UnityEngine;
using UnityEngine.UI;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;

public class UnlockableUIElement : MonoBehaviour
{
    public UnlockableTypes typeOfUnlockable;
    public Animator mainAnimator;
    public Button mainButtonObject;
    public Button lockButton;

    void Awake()
    {
        if (mainAnimator == null) { mainAnimator = transform.parent.GetComponent<Animator>(); }

        OnAwake();
    }

    public virtual void OnAwake()
    {
        // Example: a locked item on the level that unlocks it gives UnlockItem(true, true); once
        // stored as unlocked it gives (true, false) on any level; otherwise (false, false).
        bool firstTimeUnblocked = GetFirstTime() && !GetUnlockStatus();
        UnlockItem(GetUnlockStatus() || firstTimeUnblocked, firstTimeUnblocked);
    }

    public virtual void UnlockItem(bool unlock, bool firstTime=false)
    {
        // If we unclock, we play the animation
        if (unlock && !firstTime) { mainAnimator.Play("Unlocked"); }
        // For first time, we have a particular animation
        else if (unlock && firstTime) { mainAnimator.Play("Unlock"); }
        // If not unlocked, we play the locked animation
        else { mainAnimator.Play("Locked"); }

        // We make sure the button is or not clickable in accordance to it's
        // state of unlock or not
        mainButtonObject.interactable = unlock;
        // Disabling the Button component too, not only interactable, keeps a locked element from
        // reacting at all.
        mainButtonObject.enabled = unlock;
        lockButton.interactable = !unlock;
    }

    protected virtual bool GetUnlockStatus()
    {
        PersistentDataSystem PDS = SingletonGameObject<PersistentDataSystem>.Instance;
        return PDS.IsUnlockableItemUnlocked(typeOfUnlockable);
    }

    protected bool GetFirstTime()
    {
        PersistentDataSystem PDS = SingletonGameObject<PersistentDataSystem>.Instance;
        GameLevelData levelData = PDS.gameLevelsData.getLevelDataByName(SingletonGameObject<BubbleShooter>.Instance.levelFileName);
        return levelData.unlocksAtThisLevel.Contains(this.typeOfUnlockable);
    }

    /// <summary>
    /// Any type other than the fireball and colour-replacement unlocks maps to the rainbow
    /// power-up, here and in ToEnumPowerUpType.
    /// </summary>
    protected BasePowerUp PowerUpType()
    {
        if (this.typeOfUnlockable == UnlockableTypes.UNLOCK_POWERUP_FIREBALL)
        {
            return new FireBallPowerUp();
        }
        else if (this.typeOfUnlockable == UnlockableTypes.UNLOCK_POWERUP_COLOR_REPLACEMENT)
        {
            return new ColorReplacementPowerUp();
        }
        else {
            return new RainbowPowerUp();
        }
    }

    protected POWERUP_TYPES ToEnumPowerUpType()
    {
        if (this.typeOfUnlockable == UnlockableTypes.UNLOCK_POWERUP_FIREBALL)
        {
            return POWERUP_TYPES.Fireball;
        }
        else if (this.typeOfUnlockable == UnlockableTypes.UNLOCK_POWERUP_COLOR_REPLACEMENT)
        {
            return POWERUP_TYPES.ColorReplacement;
        }
        else {
            return POWERUP_TYPES.Rainbow;
        }
    }
}
