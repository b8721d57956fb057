/*
 * Turns the trail to match the shooter body every frame; the two public methods play the trail's
 * in or out animation and set trailFollow.
 */
using UnityEngine;

using ElmeNex.BubbleShooter;

public class LPShooterTrail : MonoBehaviour {

	public AnimationInOut trail;
	public bool trailFollow = false;

	public NewShooter shooter;
	
	public LPShooterTrail()
	{
	}
	
	public void ActivateTrailFollow()
	{
				trail.DoIn();
				trailFollow = true;
	}
	
	public void DeactivateTrailFollow()
	{
				trail.DoOut();
				trailFollow = false;
	}
		
	void Update () {
					trail.transform.eulerAngles = shooter.body.transform.eulerAngles;
	}
}
