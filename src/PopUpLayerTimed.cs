/*
 * Pop-up that waits waitTime seconds each time it is enabled. It then closes the current pop-up
 * when nextPopUp is null or empty, or shows the group named by nextPopUp. Subclasses can change
 * that ending by overriding EndedWait.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using ElmeNex;
using ElmeNex.BubbleShooter;

public class PopUpLayerTimed : PopUpLayerOKCancel {

	public float waitTime = 1.0f;
	public string nextPopUp = string.Empty;

	protected override void OnEnable(){
		base.OnEnable ();
		StartCoroutine ("waitForIt");
	}

	protected IEnumerator waitForIt(){
		yield return new WaitForSeconds (waitTime);
		EndedWait ();
	}

	protected virtual void EndedWait(){
		if (string.IsNullOrEmpty (nextPopUp))
			manager.CloseCurrentPopUp ();
		else
			manager.ShowPopUpGroup (nextPopUp);
	}

}
