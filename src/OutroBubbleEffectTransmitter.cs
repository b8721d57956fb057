/*
 * Passes the OnDeadEffects event of the sibling OnOrphanDeadBehaviour on to main, along with that
 * bubble's id. It subscribes only while enabled.
 */
using ElmeNex.BubbleShooter;
using UnityEngine;

public class OutroBubbleEffectTransmitter : BubbleShooterMonoBehaviour 
{
	protected OnOrphanDeadBehaviour odb;

	override protected void OnEnable()
	{
		base.OnEnable();

		// The sibling component must exist, or the subscription below throws.
		odb = base.GetComponent<OnOrphanDeadBehaviour>();

		odb.OnDeadEffects += HandleOnDeadEffects;
	}

	override protected void OnDisable()
	{
		base.OnDisable();

		if(odb != null)
		{
			odb.OnDeadEffects -= HandleOnDeadEffects;
		}
	}

	protected void HandleOnDeadEffects(BubbleExplosionFX bFX)
	{
		main.HandleOnOrphanAnimDestroyed(bFX, odb.bubbleId);
	}
}
