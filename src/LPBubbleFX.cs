/*
 * Makes a pooled bubble effect fly along a parabola to the UI star target. When it arrives, it
 * starts a star AnimationToTarget whose finish notifies FreeStarsTarget, then hides the parabola
 * object and returns the effect to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework;
using UnityEngine;

public class LPBubbleFX : BubbleExplosionFX
{
   private FreeStarsTarget uiStarTarget;
   private ParabolToPosition parabol;
   
   public float parabolStartTime = 0f;
   
   public GameObject spawnOnReachTarget;
   
   public bool altMode = false;
   
   protected override void OnEnable()
   {
      // The current scene must be a GamePlayScene, because the star target is read from it.
      uiStarTarget = (SingletonGameManager.Instance.currentScene as GamePlayScene).uiStarsTarget;
      base.OnEnable();
      StartCoroutine(parabolInit());
   }

   /// <summary>
   /// Without a ParabolToPosition the effect never travels and never reaches DeactivateForPool
   /// through arrival.
   /// </summary>
   protected IEnumerator parabolInit()
   {
      
      
      parabol = gameObject.GetComponent<ParabolToPosition>();
      if (parabol != null)
      {
         parabol.target = uiStarTarget.transform;
         if (parabolStartTime > 0)
         {
            yield return new WaitForSeconds(parabolStartTime);
         }
         parabol.StartMovement();
         parabol.OnArrivedToPosition += HandleOnStarArrivedToPosition;
      }
      
      yield return new WaitForEndOfFrame();
   }

   protected void HandleOnStarArrivedToPosition(ParabolToPosition parabolScript)
   {
      if (spawnOnReachTarget != null)
      {
	      
	      AnimationToTarget existingAnimation = null;
	      // altMode reuses an AnimationToTarget already in the scene. When none is found, it falls
	      // through to instantiating a new star.
	      if (altMode)
	      {
		      existingAnimation = FindObjectOfType<AnimationToTarget>();
		      if (existingAnimation != null) {
			      existingAnimation.OnAnimationFinished += HandleOnPreAnimationFinished;
			      existingAnimation.StartAnimation();
		      }
	      }

	      if (existingAnimation == null)
	      {
		      GameObject star = Instantiate(spawnOnReachTarget);
		      // The star is parented under the popups manager and reset to its origin at unit
		      // scale.
		      star.transform.SetParent(FindObjectOfType<CommonFlowPopUpsManager>().transform);

		      star.transform.localPosition = Vector3.zero;
		      star.transform.localScale = Vector3.one;
		      AnimationToTarget starAnimation = star.GetComponent<AnimationToTarget>();
		      starAnimation.OnAnimationFinished += HandleOnPreAnimationFinished;
		      starAnimation.StartAnimation();
	      }
      }
      // The handler is removed before the parabola object is hidden, so a reused parabola does not
      // call it twice.
      parabolScript.OnArrivedToPosition -= HandleOnStarArrivedToPosition;
      parabolScript.gameObject.SetActive(false);
      
      DeactivateForPool();
   }

   private void HandleOnAnimationFinished(AnimationToTarget anim) {
   }

   private void HandleOnPreAnimationFinished(AnimationToTarget anim) {
	   uiStarTarget = (SingletonGameManager.Instance.currentScene as GamePlayScene).uiStarsTarget;
	   uiStarTarget.FreeStarAnimationFinished();
   }

   public override void DeactivateForPool()
   {
	   // Only an effect whose ParabolToPosition was found in parabolInit has one to reset.
	   if (parabol != null)
		   parabol.ResetValues();
      base.DeactivateForPool();
   }
}
