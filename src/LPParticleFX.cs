/*
 * When the shot ends, this stops the particle system and waits until no particles play before
 * ending the effect. An inactive object cannot run coroutines, so in that case the effect ends at
 * once. Disabling stops the wait.
 */
using System.Collections;
using System.Collections.Generic;
using com.CYNORIX.GameManagerFramework;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;

public class LPParticleFX : BubbleExplosionFX
{
	[SerializeField]
	private ParticleSystem particleSystem;


	protected override void HandleOnShootEnded(NewShooter ns, BShooterColliderBase c, RaycastHit2D rh)
	{
		if (!gameObject.activeInHierarchy)
		{
			EndEffect();
		}
		else {
			StartCoroutine("stopParticlesAndWait");
			
		}
	}

	protected IEnumerator stopParticlesAndWait()
	{
		particleSystem.Stop();
		while (particleSystem.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}

		EndEffect();
	}

	protected override void OnDisable()
	{
		StopCoroutine("stopParticlesAndWait");
		base.OnDisable();
		
	}


}
