/*
 * Forwards a call to FreeStarAnimationFinished to any OnFreeStarAnimationFinished subscribers.
 */
using UnityEngine;
using System;

public class FreeStarsTarget : MonoBehaviour {

	public System.Action OnFreeStarAnimationFinished;

	public void FreeStarAnimationFinished(){

		if(OnFreeStarAnimationFinished != null)
			OnFreeStarAnimationFinished();
	}
}
