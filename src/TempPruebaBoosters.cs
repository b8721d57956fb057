/*
 * On start, copies the two inspector flags into the persistent booster state, then asks the
 * BoosterActivator on the same GameObject to activate used boosters.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;

public class TempPruebaBoosters : MonoBehaviour {

	private BoosterActivator activator;
	public bool extraBubbles;
	public bool addBubbleSlot;
	// Use this for initialization
	void Start () {
		activator = GetComponent<BoosterActivator>();
		SingletonGameObject<PersistentDataSystem>.Instance.SetBoosterActive(BOOSTER_TYPES.EXTRA_BUBBLES,extraBubbles);
		SingletonGameObject<PersistentDataSystem>.Instance.SetBoosterActive(BOOSTER_TYPES.ADD_BUBBLE_SLOT,addBubbleSlot);

		activator.ActivateUsedBoosters();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
