/*
 * Drives a character's Animator from game events and mirrors the animator's current state tag into
 * a StateMachine. Game events set animator triggers: a shot, a win, a loss, game
 * start/continue/retry, and the hurry-up and bullet-limit signals. Each frame, UpdateState reads
 * the tag of the current animator state and switches the StateMachine to the matching State. While
 * idle, the update callback picks random idle variants on a timer and fires ATTENTION when no shot
 * has happened for idleTime seconds.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine.UI;
using UnityEngine.Events;

public class CharacterAnimationHandler : BubbleShooterMonoBehaviour {

	/// <summary>
	/// UpdateState compares animator state tags against ToString() of these values, so the tags in
	/// the Animator must match these names exactly.
	/// </summary>
	public enum STATE_ID
	{
		WIN,
		LOSE,
		NERVUS,
		GET_ATTEMPTION,
		POWER_UP,
		IDLE,
		RESET_STATE,
	}

	public Animator anim;
	
	/// <summary>
	/// Time.time of the last shot or the last ATTENTION trigger; the idle update measures idleTime
	/// from it.
	/// </summary>
	protected float lastShootTime = 0f;
	/// <summary>
	/// Idle-only timer that grows by deltaTime each idle update and is compared with
	/// currentMaxVariationTime, which GetMaxVariationTime draws between MinVariationTime and
	/// MaxVariationTime.
	/// </summary>
	protected float currentVariationTime = 0f;
	protected float currentMaxVariationTime = 0f;

	/// <summary>
	/// Bounds for the "randomIdle" integer, truncated to int with an exclusive upper bound; for
	/// example (0,3) yields 0, 1 or 2.
	/// </summary>
	[MinMaxRange(0,10)]
	public Vector2 range = Vector2.zero;
	public float idleTime = 25f;
	/// <summary>
	/// Last value picked by RandomAnimation, so the next pick can avoid repeating it; -1 means
	/// nothing has been picked yet.
	/// </summary>
	protected int prevLucky = -1;

	public float MinVariationTime = 7f; // in seconds
	public float MaxVariationTime = 10f; // in seconds

	/// <summary>
	/// Animator layer whose current state tag UpdateState reads.
	/// </summary>
	public int ControlLayer = 0;

	public StateMachine StateMachine;
	private State WinState;
	private State LoseState;
	private State NervusState;
	private State GetAttemptionState;
	private State PowerUpState;
	private State IdleState;
	private State ResetState;

	private VisualBulletsCounter visualCounter;
	private GameConditionsVisualProgress visualProgress;

	#region state functions 
	private void OnBeginResetState(State oldState, State newState)
	{
	}
	private void OnBeginWinState(State oldState, State newState)
	{
	}
	private void OnBeginLoseState(State oldState, State newState)
	{
		Debug.Log ("LOSE STATE!!!!!!!!!!!!");
	}
	private void OnBeginNervusState(State oldState, State newState)
	{
		Debug.Log ("NERVUS STATE!!!!!!!!!!!!");
	}
	private void OnBeginGetAttemptionState(State oldState, State newState)
	{
		Debug.Log ("GET ATTEMPTION STATE!!!!!!!!!!!!");
		main.HandleInactive ();
	}
	private void OnBeginPowerUpState(State oldState, State newState)
	{
		Debug.Log ("POWER UP STATE!!!!!!!!!!!!");
	}
	/// <summary>
	/// Entering idle draws a fresh variation interval, clears "randomIdle" to -1 and zeroes the
	/// timer, so the first variant plays only after a full interval.
	/// </summary>
	private void OnBeginIdleState(State oldState, State newState)
	{
		Debug.Log ("IDLE STATE!!!!!!!!!!!!");
		GetMaxVariationTime ();
		anim.SetInteger ("randomIdle", -1);
		currentVariationTime = 0f;
	}

	private void OnUpdateWinState(State oldState, State newState)
	{
	}

	private void OnUpdateLoseState(State oldState, State newState)
	{
	}

	private void OnUpdateNervusState(State oldState, State newState)
	{
	}

	private void OnUpdateGetAttemptionState(State oldState, State newState)
	{
	}

	private void OnUpdatePowerUpState(State oldState, State newState)
	{
	}

	/// <summary>
	/// Example: with idleTime 25 and a last shot at t=100, ATTENTION fires at t&gt;=125 and resets
	/// lastShootTime, so it repeats near t=150 unless a shot comes first. The variation interval is
	/// not redrawn here, only on entering idle.
	/// </summary>
	private void OnUpdateIdleState(State oldState, State newState)
	{
		if (Time.time >= lastShootTime + idleTime) {
			RandomAnimation ();
			Debug.Log ("character ATTENTION");
			anim.SetTrigger ("ATTENTION");
			lastShootTime = Time.time;
		}
		if (currentVariationTime > currentMaxVariationTime) {
			RandomAnimation ();
			currentVariationTime = 0f;
		}

		currentVariationTime += Time.deltaTime;
	}

	private void OnUpdateResetState(State oldState, State newState)
	{
	}
	#endregion

	/// <summary>
	/// Subscribes to the game singleton's start, continue and retry events and to the inherited
	/// main object's shot, win and lose events. It then registers all seven states and syncs once;
	/// the states must exist before UpdateState calls SetState.
	/// </summary>
	protected override void Start () 
	{
		base.Start ();

		SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.AddListener (HandleOnBubbleGameStartReady);
		SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameContinued.AddListener (HandleOnBubbleGameStartReady);
		SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameRetry.AddListener (HandleOnBubbleGameStartReady);

		// Uses an inspector-assigned StateMachine, else one on this GameObject, else adds a new
		// one.
		if (StateMachine == null)
		{
			StateMachine = GetComponent<StateMachine>();
			if (StateMachine == null)
			{
				StateMachine = gameObject.AddComponent<StateMachine>();
			}
		}
		lastShootTime = Time.time;
		main.OnBulletShot.AddListener(HandleOnShootStarted);
		main.OnBubbleGameWin.AddListener (OnWin);
		main.OnBubbleGameLose.AddListener (OnLose);

		GetMaxVariationTime ();

        var speedHash = Animator.StringToHash("Speed");


        WinState = StateMachine.AddState(STATE_ID.WIN, OnBeginWinState, OnUpdateWinState);
		LoseState = StateMachine.AddState(STATE_ID.LOSE, OnBeginLoseState, OnUpdateLoseState);
		NervusState = StateMachine.AddState(STATE_ID.NERVUS, OnBeginNervusState, OnUpdateNervusState);
		GetAttemptionState = StateMachine.AddState(STATE_ID.GET_ATTEMPTION, OnBeginGetAttemptionState, OnUpdateGetAttemptionState);
		PowerUpState = StateMachine.AddState(STATE_ID.POWER_UP, OnBeginPowerUpState, OnUpdatePowerUpState);
		IdleState = StateMachine.AddState(STATE_ID.IDLE, OnBeginIdleState, OnUpdateIdleState);
		ResetState = StateMachine.AddState(STATE_ID.RESET_STATE, OnBeginResetState, OnUpdateResetState);

		UpdateState ();
	}

	/// <summary>
	/// Runs on game start, continue and retry. It re-finds the scene's progress and counter
	/// objects. Removing each handler before adding it stops repeated rounds from subscribing
	/// twice. Both signals route to the Nervous trigger.
	/// </summary>
	private void HandleOnBubbleGameStartReady()
	{
		visualProgress = FindObjectOfType<GameConditionsVisualProgress> ();
		if (visualProgress != null)
		{
			visualProgress.OnHurryUp -= OnReachedBulletLimit;
			visualProgress.OnHurryUp += OnReachedBulletLimit;
		}

		visualCounter = FindObjectOfType<VisualBulletsCounter> ();
		if (visualCounter != null)
		{
			visualCounter.OnReachedLimit -= OnReachedBulletLimit;
			visualCounter.OnReachedLimit += OnReachedBulletLimit;
		}

		// Clears triggers left pending from the previous round so they don't fire after the
		// restart, then requests IDLE.
		anim.ResetTrigger ("POW");
		anim.ResetTrigger ("WIN");
		anim.ResetTrigger ("LOSE");
		anim.ResetTrigger ("ATTENTION");
		anim.ResetTrigger ("Nervous");
		anim.ResetTrigger ("WON");
		anim.SetTrigger ("IDLE");
		UpdateState ();
	}

	/// <summary>
	/// Tags are checked in enum order and the first match wins; if no tag matches, the StateMachine
	/// keeps its current state. "State" is set to the enum position (WIN 0 through RESET_STATE 6).
	/// The trigger that led into the state is reset so it doesn't fire again.
	/// </summary>
	private void UpdateState()
	{
		var state = anim.GetCurrentAnimatorStateInfo(ControlLayer);
		if (state.IsTag(STATE_ID.WIN.ToString()))
		{
			anim.SetInteger ("State", 0);
			StateMachine.SetState (WinState);
			anim.ResetTrigger ("WIN");
		}
		else if (state.IsTag(STATE_ID.LOSE.ToString()))
		{
			anim.SetInteger ("State", 1);
			StateMachine.SetState (LoseState);
			anim.ResetTrigger ("LOSE");
		}
		else if (state.IsTag(STATE_ID.NERVUS.ToString()))
		{
			anim.SetInteger ("State", 2);
			StateMachine.SetState (NervusState);
			anim.ResetTrigger ("Nervous");
		}
		else if (state.IsTag(STATE_ID.GET_ATTEMPTION.ToString()))
		{
			anim.SetInteger ("State", 3);
			StateMachine.SetState (GetAttemptionState);
			anim.ResetTrigger ("ATTENTION");
		}
		else if (state.IsTag(STATE_ID.POWER_UP.ToString()))
		{
			anim.SetInteger ("State", 4);
			StateMachine.SetState (PowerUpState);
			anim.ResetTrigger ("POW");
		}
		else if (state.IsTag(STATE_ID.IDLE.ToString()))
		{
			anim.SetInteger ("State", 5);
			StateMachine.SetState (IdleState);
			anim.ResetTrigger ("IDLE");
		}
		else if (state.IsTag(STATE_ID.RESET_STATE.ToString()))
		{
			anim.SetInteger ("State", 6);
			StateMachine.SetState (ResetState);
		}
	}

	private void Update()
	{
		UpdateState ();
	}

	private void GetMaxVariationTime()
	{
		currentMaxVariationTime = Random.Range (MinVariationTime, MaxVariationTime);

	}

	/// <summary>
	/// Unsubscribes everything Start and HandleOnBubbleGameStartReady added; the singleton is
	/// touched only if it still exists.
	/// </summary>
	protected override void OnDisable ()
	{
		main.OnBulletShot.RemoveListener(HandleOnShootStarted);
		main.OnBubbleGameWin.RemoveListener (OnWin);
		main.OnBubbleGameLose.RemoveListener (OnLose);

		if (SingletonGameObject<BubbleShooter>.exists) {
			SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.RemoveListener (HandleOnBubbleGameStartReady);
			SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameContinued.RemoveListener (HandleOnBubbleGameStartReady);
			SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameRetry.RemoveListener (HandleOnBubbleGameStartReady);
		}

		if (visualCounter != null)
		{
			visualCounter.OnReachedLimit -= OnReachedBulletLimit;
		}

		if (visualProgress != null)
		{
			visualProgress.OnHurryUp -= OnReachedBulletLimit;
		}

		base.OnDisable ();
	}

	/// <summary>
	/// The redraw loop runs only while the range spans more than one integer. Example: with range
	/// (0,3) and prevLucky 1, it draws until it gets 0 or 2. With range (2,3) the only value is 2,
	/// and the loop stops after one draw.
	/// </summary>
	private void RandomAnimation()
	{
		int lucky = -1;  
		do {
			lucky = UnityEngine.Random.Range ((int)range.x, (int)range.y);			 
		} while (lucky == prevLucky && (int)range.y - (int)range.x > 1);
		prevLucky = lucky;
		anim.SetInteger ("randomIdle", lucky);
	}

	protected void Shooted(){
	}

	/// <summary>
	/// A power-up bubble gets a random variant plus the POW trigger; every shot restarts the idle
	/// ATTENTION timer.
	/// </summary>
	protected void HandleOnShootStarted(NewShooter nshooter, BubbleBullet bullet){
		var gotPOWUp = nshooter.selectedBubble.bData.bubbleType == BubbleType.POWER_UP;
		if (gotPOWUp)
		{
			RandomAnimation ();
			anim.SetTrigger ("POW");
		}
		lastShootTime = Time.time;
	}

	/// <summary>
	/// Handler for both the hurry-up and the bullet-limit events.
	/// </summary>
	private void OnReachedBulletLimit()
	{
		anim.SetTrigger ("Nervous");
	}

	/// <summary>
	/// WIN is a one-shot trigger, while WON stays set as a bool.
	/// </summary>
	protected void OnWin()
	{
		anim.SetTrigger ("WIN");
		anim.SetBool ("WON", true);
	}

	protected void OnLose(GameConditionData gcd)
	{
		RandomAnimation ();
		anim.SetTrigger ("LOSE");
	}


}
