/*
 * Plays the level's intro and win outro around the bubble shooter's events. Once initialization
 * starts, every bubble spawned at level start gets a fresh BubbleIntroEffect bound to this
 * component. A win starts doLevelOutroProccess. It locks the shooters, turns every grid bubble
 * into an orphan and pools them over several frames, and loops fireworks until the popups close.
 * It then fires each remaining shot as a win effect from the shooter while updating the on-screen
 * counter. OnEndWinParty is raised once the last shot and the final wait are done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using ElmeNex.BubbleShooter.Internal;
using com.CYNORIX.GameManagerFramework;
using ElmeNex.BubbleShooter;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;


public class IntroBubblesEffects : BubbleShooterMonoBehaviour
{

	public WinPartyObjectHandler winPartyPrefab;
	protected WinPartyObjectHandler winPartyParticlePrefab;
	public List<WinPartyObjectHandler> winPartyParticlePrefabs;

	public float minRange = 0.35f;
	public float timeOffsetMin;
	public float timeOffsetMax = 0.2f;
	public float animDuration = 0.5f;
	
	[MHeader("Waits on Party Mode")]
	public float waitBetweenInitAndOrphans;
	public float waitBetweenOrphansAndBubbleShoot = 2f;
	public float waitBetweenShootedBubbles = 0.25f;
	public float waitBetweenShootedBubblesEndAndPopUps = 2f;

	public List<Transform> fireworksPositions;
	protected Coroutine fireworksCoroutine;


	private List<BubbleExplosionFX> Explosions = new List<BubbleExplosionFX>();
	
	public event Action OnEndWinParty;
    
	/// <summary>
	/// Removing each handler before adding it keeps a single registration per handler.
	/// </summary>
	protected override void Start ()
	{
		base.Start();
		main.OnBubbleGameInitializationStart.RemoveListener(OnStartGame);
		main.OnBubbleGameInitializationStart.AddListener(OnStartGame);
        
		main.OnBubbleGameFinished.RemoveListener(OnEndGame);
		main.OnBubbleGameFinished.AddListener(OnEndGame);

		
		main.OnBubbleGameWin.RemoveListener(HandleOnBubbleGameWin);
		main.OnBubbleGameWin.AddListener(HandleOnBubbleGameWin);
	}

	private void HandleOnBubbleGameWin()
	{
		DoLevelOutro();
	}

	void Update () {
		
	}

	/// <summary>
	/// Spawn hooking only lasts from initialization start to game finish, so bubbles spawned
	/// outside that span get no intro effect.
	/// </summary>
	protected void OnStartGame()
	{
		main.OnSpawnBubbleOnLevelStart -= SpawnBubble;
		main.OnSpawnBubbleOnLevelStart += SpawnBubble;
	}

	protected void OnEndGame()
	{
		main.OnSpawnBubbleOnLevelStart -= SpawnBubble;
	}

	protected void DoLevelOutro() {
		StartCoroutine("doLevelOutroProccess");
	}

	/// <summary>
	/// Runs once per outro. It unhooks itself from CommonFlow.Onclose, then stops the endless
	/// fireworks loop.
	/// </summary>
	protected void OnCloseAllPopUps()
	{
		if (ElmeNex.BubbleShooter.Internal.SingletonGameObject<CommonFlow>.exists)
		{
			ElmeNex.BubbleShooter.Internal.SingletonGameObject<CommonFlow>.Instance.Onclose -=OnCloseAllPopUps;            
		}
		StopCoroutine(fireworksCoroutine);
	}

	protected IEnumerator doLevelOutroProccess() {
		VisualBulletsCounter vbc = main.gameObject.GetComponentInChildren<VisualBulletsCounter>();
		GameConditionsUI ui = null;

		// Shooters are disabled before any wait so the player cannot fire during the outro.
		newShootersManager.DeactivateShooters ();
		newShootersManager.currentShooter.bulletsProvider.validations = false;
            
		Debug.Log("Deactivate");
		
		yield return new WaitForSeconds(waitBetweenInitAndOrphans);
		if(winPartyPrefab != null) {
			Instantiate(winPartyPrefab, Vector3.zero, Quaternion.identity);
		}
		int shoots = 0;
		bool isTime = false;


		// Remaining shots come from the bullet limit or, in timed levels, from the seconds left.
		// Example: max time 60 and levelTime 45 give 15 shots. With 2 bullets already loaded in
		// the shooter, the provider is set to 13, so the loaded bullets and the provider together
		// make 15.
		if (gameConditionsManager.hasBulletsLimitCondition) {
			shoots = gameConditionsManager.shotsRemaining;
			vbc = main.gameObject.GetComponentInChildren<VisualBulletsCounter>();
		} else
		{
			shoots = gameConditionsManager.GetMaxTime() - main.levelTime;
			int loadedBullets = newShootersManager.currentShooter.populatedSlots;
			newShootersManager.currentShooter.bulletsProvider.SetRemainingBullets(shoots - loadedBullets);
			ui = FindObjectOfType<GameConditionsUI>();
			isTime = true;

		}
		Vector3 p = newShootersManager.currentShooter.body.position;
		List<Bubble> bubbles = new List<Bubble>();

		foreach(HexGrid hg in level.hexGrids) {
			bubbles.AddRange(hg.bubbles);
		}
		
		foreach(Bubble bubble in bubbles) {
			bubble.SetBubbleState(BubbleState.ORPHAN);
		}
		
		// Every grid bubble is marked ORPHAN and registered with the conditions manager before it
		// is pooled.
		ElmeNex.BubbleShooter.Internal.SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.AddOrphans(bubbles);
       
		
		fireworksCoroutine = StartCoroutine(doFireworks());
        
		// Subscribed here so that closing the popups later stops the fireworks started just above.
		ElmeNex.BubbleShooter.Internal.SingletonGameObject<CommonFlow>.Instance.Onclose += OnCloseAllPopUps;

		// With an empty grid, both the popping and the pause are skipped.
		if(bubbles.Count > 0) {
			yield return StartCoroutine(makeBubbleOrphans(bubbles));
			yield return new WaitForSeconds(waitBetweenOrphansAndBubbleShoot);

		}

		Explosions.Clear();
		if (shoots > 0) {


			// A bubble must be loaded before the loop reads selectedBubble.bData.
			if (newShootersManager.currentShooter.selectedBubble == null) {
				newShootersManager.currentShooter.Reload();
			}
			
			// i advances only after a shot is processed, and the counter shows shoots - i, so 3
			// shots display 2, 1, 0.
			for (int i = 0; i < shoots;)
			{
				BubbleData bd = newShootersManager.currentShooter.selectedBubble.bData;
				// Bubbles whose data has no winBubbleEffect are still shot and destroyed, just
				// without a spawned effect.
				if (bd.winBubbleEffect != null)
				{
					BubbleExplosionFX e = Instantiate(bd.winBubbleEffect);
					e.SetBubbleState(BubbleState.ORPHAN);
					e.SetType(BubbleType.BASE);
					Explosions.Add(e);
					main.gameConditionsManager.AddExplosions(new List<BubbleExplosionFX> { e });
					e.transform.position = p;
					e.transform.localRotation = Quaternion.identity;

					newShootersManager.currentShooter.DetachCurrentBullet();

				}
				
				
				main.HandleBulletShot(newShootersManager.currentShooter, newShootersManager.currentShooter.selectedBubble);
				
				if (newShootersManager.currentShooter.selectedBubble != null && newShootersManager.currentShooter.selectedBubble.gameObject != null)
				{
					newShootersManager.currentShooter.selectedBubble.RaiseBeforeBulletDie();
					Destroy(newShootersManager.currentShooter.selectedBubble.gameObject);
				}
				else {
					Debug.LogWarning("TODO: ''esto es un bug que nos podemos permitir''");
				}

				i++;
				newShootersManager.currentShooter.Reload();
				
				// Bullet-limited levels update the VisualBulletsCounter, while timed levels write
				// into GameConditionsUI instead.
				if (!isTime)
				{
					vbc.ForceContent((shoots - i).ToString());
				}
				else {
					ui.ForceVisualGameConditionsText((shoots - i).ToString());
				}
                
				

				yield return new WaitForSeconds(waitBetweenShootedBubbles);
			}

			yield return new WaitForSeconds(waitBetweenShootedBubblesEndAndPopUps);
		}
		
		if(OnEndWinParty != null) 
			OnEndWinParty();

	}

	/// <summary>
	/// Loops forever every 0.4 s, picking a random prefab and cycling through fireworksPositions in
	/// order. Only the StopCoroutine in OnCloseAllPopUps ends it. Both lists must be non-empty,
	/// because index 0 is read even when a list is empty.
	/// </summary>
	protected IEnumerator doFireworks()
	{
		int i = 0;
		while (true)
		{
			winPartyParticlePrefab = winPartyParticlePrefabs[Random.Range(0, winPartyParticlePrefabs.Count)];
			
			if (winPartyParticlePrefab != null)
			{
				Instantiate(winPartyParticlePrefab, fireworksPositions[i].position, Quaternion.identity);
			}
			
			i++;
			if (i >= fireworksPositions.Count)
			{
				i = 0;
			}
			yield return new WaitForSeconds(.4f);
		}
	}
	
	/// <summary>
	/// Orphans and pools each bubble, yielding to the end of the frame whenever more than 3 ms have
	/// passed since the stored mark, so a large grid is spread across frames.
	/// </summary>
	protected IEnumerator makeBubbleOrphans(List<Bubble> bubbles)  {
		Stopwatch sw = Stopwatch.StartNew();
		long lastElapsed = sw.ElapsedMilliseconds;
		long currentElapsed = 0;
		foreach(Bubble b in bubbles) {
			b.HandleOrphaned();
			b.SendToPool(false);

			currentElapsed = sw.ElapsedMilliseconds - lastElapsed;
			if(currentElapsed > 3) {
				lastElapsed += lastElapsed + 3;
				yield return new WaitForEndOfFrame();
			}
		}
		sw.Stop();
		
		
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Any existing BubbleIntroEffect is destroyed and a new one is added, so a reused bubble
	/// starts its intro from scratch.
	/// </summary>
	private void SpawnBubble(Bubble b)
	{
		BubbleIntroEffect introEffect = b.gameObject.GetComponent<BubbleIntroEffect>();
		if (introEffect != null)
		{
			Destroy(introEffect);
		}
		
		introEffect = b.gameObject.AddComponent<BubbleIntroEffect>();
		introEffect.Begin(this);
	}
	
	/// <summary>
	/// Unhooks the initialization, finish and spawn handlers from main.
	/// </summary>
	void Destroy()
	{
		main.OnBubbleGameInitializationStart.RemoveListener(OnStartGame);
		main.OnBubbleGameFinished.RemoveListener(OnEndGame);
		main.OnSpawnBubbleOnLevelStart -= SpawnBubble;
	}

}
