/*
 * Plays a booster animation and destroys its GameObject when the seconds countdown reaches zero.
 * Because started defaults to true, the countdown runs from the first frame.
 */
using UnityEngine;

public class OnBoosterActiveAnimation : MonoBehaviour 
{
	public Animator myAnimator = null;

	public float seconds = 3f;

	public bool started = true;

	void Update()
	{
		if(started)
		{
			UpdateTimer();
		}
	}

	public void StartAnimation()
	{
		if(myAnimator != null)
		{
			myAnimator.Play("Main");
		}

		DebugColor.Log("Booster animation start", "yellow", true);

		started = true;
	}

	void UpdateTimer()
	{
		// Uses scaled time, so the countdown stops while timeScale is 0.
		this.seconds -= Time.deltaTime;
		if(this.seconds <= 0f)
		{
			this.TimeOut();
		}
	}

	void TimeOut()
	{
		DebugColor.Log("Booster animation ends", "yellow", true);
		Destroy(this.gameObject);
	}
}
