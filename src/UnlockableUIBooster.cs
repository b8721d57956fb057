using UnityEngine;
using UnityEngine.UI;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;

/// <summary>
/// Booster slot that grants starting units on first unlock and toggles the booster for the next
/// level.
/// </summary>
public class UnlockableUIBooster : UnlockableUIElement 
{	
	public PlayLevelFromMapConfirmPopUpLayer plPopUp;		// The pop up where a booster is selected
	
	public GameObject selectedBoosterGO;					// The GameObject associated with the selected booster
	public Text numberOfUnitsText;							// The text that displays the number of units of a booster	
	public BOOSTER_TYPES bType;								// The kind of booster
	public GameObject addMoreGO;							// The GameObject to add more boosters
    
    public override void UnlockItem(bool unlock, bool firstTime)
    {
        base.UnlockItem(unlock, firstTime);

        if (firstTime)
        {
            // First unlock adds 3 units on top of any existing amount; extra time's go to the
            // extra bubbles stock that it shows and uses.
            BOOSTER_TYPES bt = (bType == BOOSTER_TYPES.EXTRA_TIME)? BOOSTER_TYPES.EXTRA_BUBBLES: bType;
            int boosterAmt = SingletonGameObject<PersistentDataSystem>.Instance.GetBoosterAmount(bt);
            SingletonGameObject<PersistentDataSystem>.Instance.SetBoosterAmount(bt, boosterAmt + 3);
            SingletonGameObject<PersistentDataSystem>.Instance.SetUnlockableItemUnlocked(this.typeOfUnlockable, true);
            // Drops the first six characters of the last unlocked level name and parses the rest
            // as the level number. This throws if the rest is not an integer.
            int level = int.Parse(SingletonGameObject<PersistentDataSystem>.Instance.GetLastLevelUnblocked().Remove(0, 6));
            UcSend.GainItems(string.Empty, string.Empty, level, bType.ToString(), "Unlock", 3);
        }
        if (unlock) { UpdateAvailableBoosters(); }
    }

    /// <summary>
    /// Left empty on purpose, so the base unlock check does not run in Awake for boosters.
    /// </summary>
    public override void OnAwake()
    {
    }

    /// <summary>
    /// This method is called when the user clicks a booster button in the Logic phase
    /// </summary>
    public void OnClickBooster()
    {
		PersistentDataSystem PDS = SingletonGameObject<PersistentDataSystem>.Instance;
        //Obtaining the number of Boosters available
        //Careful: EXTRA_TIME and EXTRA_BUBBLES are represented with the same booster
        //we are using EXTRA_BUBBLES
		BOOSTER_TYPES btype = (bType == BOOSTER_TYPES.EXTRA_TIME)? BOOSTER_TYPES.EXTRA_BUBBLES: bType;
		int nbr = PDS.GetBoosterAmount(btype);
		Debug.Log("Unidades de "+bType+" : "+nbr);
		
		//If there are boosters left
		if (nbr > 0) 
		{
            //if it wasn't active, activate
			if (!PDS.IsBoosterActive(bType)) 
			{
                PDS.SetBoosterActive(bType,true);
				setBoosterVisualSelected(true);
			}
            //else, desactivate
			else {
				PDS.SetBoosterActive(bType,false);
				setBoosterVisualSelected(false);
			}
		} 
		//if not we show a window to acquire more
        else 
		{
			plPopUp.ShowPopUpBuyBooster(bType);
		}
    }

    /// <summary>
    /// While selected, the count is hidden and the selected marker is shown.
    /// </summary>
    void setBoosterVisualSelected(bool selected){
        numberOfUnitsText.enabled = !selected;
        selectedBoosterGO.SetActive(selected);
    }

	/// <summary>
	/// Updates the number of available units on the temp booster UI
	/// </summary>
	void UpdateAvailableBoosters()
	{
		BOOSTER_TYPES bt = (bType == BOOSTER_TYPES.EXTRA_TIME)? BOOSTER_TYPES.EXTRA_BUBBLES: bType;
		int nbr = SingletonGameObject<PersistentDataSystem>.Instance.GetBoosterAmount(bt);
		numberOfUnitsText.text = nbr.ToString();
		// The "add more" button is shown only when no units remain.
		if (nbr == 0)
		{
				addMoreGO.SetActive(true);
		}
		else
		{
				addMoreGO.SetActive(false);	
		}
	}

}
