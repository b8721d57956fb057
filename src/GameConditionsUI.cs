/*
 * Builds one progress widget for each win condition of the current bubble game and keeps those
 * widgets up to date. Setup waits in two stages: first for the game manager to initialize, then
 * for the bubble game to be ready to start. After that, Init subscribes to start, retry, continue,
 * shot-turn and pivot events. Each start or retry destroys the previous widgets and rebuilds them
 * from the conditions manager. Score, snow-globe and time widgets sit in gameConditionsVisual and
 * refresh on level-time changes, shot turns and continues. Star, rose and page widgets refresh
 * when the free-star animation finishes, clear-top on pivot events. The time widget's hurry-up is
 * re-raised as OnHurryUpTime.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using System.Collections.Generic;
using System;

public class GameConditionsUI : MonoBehaviour {

	[SerializeField]
	protected GameConditionsVisualProgress clearTopVisualPrefab;
	[SerializeField]
	protected GameConditionsVisualProgress scoreVisualPrefab;
	[SerializeField]
	protected GameConditionsVisualProgress freeStarVisualPrefab;
	[SerializeField]
	protected GameConditionsVisualProgress freeRoseVisualPrefab;
	[SerializeField]
	protected GameConditionsVisualProgress snowGlobesVisualPrefab;
	[SerializeField]
	protected GameConditionsVisualProgress timeVisualPrefab;
	[SerializeField]
	protected GameConditionsVisualProgress pagesVisualPrefab;
	[SerializeField]
	protected RectTransform visualProgressParent1;
	[SerializeField]
	protected RectTransform visualProgressParent2;

	/// <summary>
	/// This holds the last levelTime that Update saw; the listed widgets refresh only when the
	/// game's value differs from it.
	/// </summary>
	protected int _levelTimeCached;
	/// <summary>
	/// Set when the game finishes, this flag stops Update from refreshing until the next start or
	/// continue clears it.
	/// </summary>
	protected bool _levelFinished = false;
	[HideInInspector]
	public static int idStar = 7;
	[HideInInspector]
	public static int idRose = 19;
	[HideInInspector]
	public static int idSnowGlobe = 98;
	[HideInInspector]
	public static int idPages = 36;

	/// <summary>
	/// Only these widgets are refreshed on time and turn changes. Clear-top, star, rose and page
	/// widgets are kept out, refreshed by their own events, and destroyed on restart through their
	/// cached fields.
	/// </summary>
	public List<GameConditionsVisualProgress> gameConditionsVisual = new List<GameConditionsVisualProgress>();

	/// <summary>
	/// The stored condition's number restores the timer's target when the game is continued.
	/// </summary>
	protected GameConditionData cachedTimeCondition;
	protected GameConditionsVisualProgress cachedTimeVisualProgress;
	protected GameConditionsVisualProgress cachedFreeStarVisualProgress;
	protected GameConditionsVisualProgress cachedFreeRoseVisualProgress;
	protected GameConditionsVisualProgress cachedPageVisualProgress;
	protected GameConditionsVisualProgress cachedClearTheTopVisualProgress;

	private BShooterGameConditionsManager gcManager;
	/// <summary>
	/// This points to the last widget created, which ends up being the last recognised condition.
	/// </summary>
	protected GameObject instantiateObject;
	public GameObject menuUpLeft;
	public GameObject menuUpRight;
	
	protected GamePlayScene gps;

	/// <summary>
	/// Raised when the time widget enters its hurry-up state.
	/// </summary>
	public System.Action OnHurryUpTime;

	/// <summary>
	/// This is overwritten for each recognised condition, so with several goals it holds the type
	/// of the last one built.
	/// </summary>
	public GameConditionType levelTarget;
	
	// Use this for initialization

	void Awake()
	{
		// When the manager is not ready yet, the call is deferred to its init event.
		// OnGameManagerInitialized unsubscribes itself, so it runs only once.
		if(!SingletonGameManager.Instance.initialized)
		{
			SingletonGameManager.Instance.OnInitializeGameManager += OnGameManagerInitialized;
		}else
		{
			OnGameManagerInitialized();
		}
	}

	protected void OnGameManagerInitialized()
	{
		SingletonGameManager.Instance.OnInitializeGameManager -= OnGameManagerInitialized;
		// The same defer-or-run-now pattern applies to the bubble game's start.
		if(!BubbleShooter.Instance.bubbleShooterGameStarted)
		{
			BubbleShooter.Instance.OnBubbleGameStartReady.AddListener(Init);
		}else
		{
			Init();
		}
	}

	protected void Init()
	{
		// Init removes itself because it may have been registered as a one-time start handler by
		// OnGameManagerInitialized.
		BubbleShooter.Instance.OnBubbleGameStartReady.RemoveListener(Init);
		if(BubbleShooter.Instance.bubbleShooterGameStarted)
		{
			HandleOnStartGame();
		}

		// Starts after this point, and retries, rebuild the widgets through HandleOnStartGame.
		BubbleShooter.Instance.OnBubbleGameStartReady.AddListener(HandleOnStartGame);
		BubbleShooter.Instance.OnBubbleGameContinued.AddListener(HandleOnBubbleGameContinued);
		BubbleShooter.Instance.OnBubbleGameFinished.AddListener(HandleOnBubbleGameFinished);
		BubbleShooter.Instance.OnFocusDatasDepleted.AddListener(HandleOnShootTurnSolved);
		BubbleShooter.Instance.OnBubbleGameRetry.AddListener(HandleOnStartGame);
		BubbleShooter.Instance.OnObjectivePivotOccupied.AddListener(HandleOnObjectivePivotOccupied);
		GamePlayScene gps = FindObjectOfType<GamePlayScene>();
		gps.uiStarsTarget.OnFreeStarAnimationFinished += HandleOnFreeStarAnimFinished;
	}

	/// <summary>
	/// Each singleton is checked with exists before it is touched, so teardown does not reach
	/// objects that are already gone.
	/// </summary>
	private void OnDestroy()
	{
		if (cachedTimeVisualProgress != null)
		{
			cachedTimeVisualProgress.OnHurryUp -= RaiseOnHurryUp;
		}
		if (BubbleShooter.exists)
		{
			if (SingletonGameManager.exists && SingletonGameManager.Instance.currentScene != null)
			{
				GamePlayScene currentScene = SingletonGameManager.Instance.currentScene as GamePlayScene;
				if (currentScene != null)
				{
					if (currentScene.uiStarsTarget != null)
						currentScene.uiStarsTarget.OnFreeStarAnimationFinished -= HandleOnFreeStarAnimFinished;
				}
			}
			BubbleShooter.Instance.OnBubbleGameStartReady.RemoveListener(HandleOnStartGame);
			BubbleShooter.Instance.OnFocusDatasDepleted.RemoveListener(HandleOnShootTurnSolved);
			BubbleShooter.Instance.OnBubbleGameContinued.RemoveListener(HandleOnBubbleGameContinued);
			BubbleShooter.Instance.OnBubbleGameRetry.RemoveListener(HandleOnStartGame);
            BubbleShooter.Instance.OnObjectivePivotOccupied.RemoveListener(HandleOnObjectivePivotOccupied);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Only a change in level time triggers a refresh, so a frame with the same time does no
		// work.
		if(_levelTimeCached != BubbleShooter.Instance.levelTime && !_levelFinished)
		{
			_levelTimeCached = BubbleShooter.Instance.levelTime;
			refreshVisualGameConditions();
		}
	}

	private void HandleOnStartGame()

	{

		// Only the last widget created is destroyed here; the others are destroyed by
		// cleanGameConditions.
		if (instantiateObject != null)
		{
			Destroy(instantiateObject);
		}

		gcManager = BubbleShooter.Instance.gameConditionsManager;
		cleanGameConditions();
		_levelFinished = false;
		_levelTimeCached = BubbleShooter.Instance.levelTime;
		// Each inclusive condition yields at most one widget. A type of OTHER has no case, so
		// visual stays null and nothing is created.
		foreach(BSGameConditionBase bsGameCondition in gcManager.conditions)
		{
			GameConditionType gct;
			GameConditionsVisualProgress visual = null;
			bool toList = true;
			foreach(GameConditionData gcd in bsGameCondition.inclusiveConditions)
			{
				gct= getWinCondTypeFromGameCondData(gcd);
				// These values are reset on every pass, so a previous condition's widget is never
				// processed twice.
				toList = true;
				visual = null;
				switch(gct)
				{
				case GameConditionType.CLEAR_TOP :
					visual = Instantiate(clearTopVisualPrefab);
					toList = false;
					cachedClearTheTopVisualProgress = visual;
					levelTarget = gct;
					break;

				case GameConditionType.SCORE :
					visual = Instantiate(scoreVisualPrefab);
					levelTarget = gct;
					break;

				case GameConditionType.FREE_STAR :
					visual = Instantiate(freeStarVisualPrefab);
					toList = false;
					cachedFreeStarVisualProgress = visual;
					levelTarget = gct;
					break;

				case GameConditionType.FREE_ROSE :
					visual = Instantiate(freeRoseVisualPrefab);
					toList = false;
					cachedFreeRoseVisualProgress = visual;
					levelTarget = gct;
					break;

				case GameConditionType.PAGES :
					visual = Instantiate(pagesVisualPrefab);
					toList = false;
					cachedPageVisualProgress = visual;
					// The page goal always shows a target of 1. Because target is now non-zero,
					// the check further down leaves it alone.
					visual.target = 1;
					levelTarget = gct;
					break;

				case GameConditionType.SNOW_GLOBES :
					visual = Instantiate(snowGlobesVisualPrefab);
					levelTarget = gct;
					break;

				case GameConditionType.TIME :
					// The time widget stays in the list, so Update refreshes it whenever the level
					// time changes.
					visual = Instantiate(timeVisualPrefab);
					visual.OnHurryUp += RaiseOnHurryUp;
					cachedTimeCondition = gcd;
					cachedTimeVisualProgress = visual;
					levelTarget = gct;
					break;
				} 
				if(visual!=null)
				{
					instantiateObject = visual.gameObject;
					if(toList)gameConditionsVisual.Add(visual);
                    visual.transform.SetParent(visualProgressParent1);
					visual.transform.localScale = Vector3.one;
					visual.transform.localPosition = Vector3.zero;
					// A target already set, such as the page widget's 1, is kept. Otherwise the
					// condition's number is used: a score condition with number 5000 becomes
					// 0/5000.
					if(visual.target ==0)visual.target = gcd.number;
					visual.type = gct;
					// This first refresh writes the widget's starting text.
					visual.refreshProgress();
				}
			}
		}
	}

	private void cleanGameConditions()
	{
		if (cachedTimeVisualProgress != null)
		{
			// The hurry-up handler is unhooked before the time reference is dropped, so the old
			// widget can no longer raise OnHurryUpTime.
			cachedTimeVisualProgress.OnHurryUp -= RaiseOnHurryUp;
		}
		cachedTimeCondition = null;
		cachedTimeVisualProgress = null;
		foreach(GameConditionsVisualProgress gcvp in gameConditionsVisual)
		{
			if(gcvp!=null)
				Destroy(gcvp.gameObject);
		}
		gameConditionsVisual.Clear();
		// The widgets kept out of the list go too, so a restart builds each goal's widget once.
		foreach(GameConditionsVisualProgress gcvp in new[] { cachedClearTheTopVisualProgress, cachedFreeStarVisualProgress, cachedFreeRoseVisualProgress, cachedPageVisualProgress })
		{
			if(gcvp!=null)
				Destroy(gcvp.gameObject);
		}
	}

	private void HandleOnBubbleGameFinished()
	{
		_levelFinished = true;
	}

	private void HandleOnGameRetry()
	{
		_levelFinished = false;
	}

	/// <summary>
	/// Only the first non-null widget is refreshed, checked in the order star, rose, page,
	/// clear-top. For star, rose and page widgets each refresh adds one to the count, so each
	/// finished animation counts one item.
	/// </summary>
	private void HandleOnFreeStarAnimFinished() {
		if(cachedFreeStarVisualProgress!=null)
		{
			cachedFreeStarVisualProgress.refreshProgress();
		}else if(cachedFreeRoseVisualProgress!=null)
		{
			cachedFreeRoseVisualProgress.refreshProgress();
		}else if(cachedPageVisualProgress!=null)
		{
			cachedPageVisualProgress.refreshProgress();
		}else if (cachedClearTheTopVisualProgress != null) {
						cachedClearTheTopVisualProgress.refreshProgress ();
				}
	}



	private void HandleOnBubbleGameContinued()
	{
		// The timer's target is reset to the condition's number before refreshing, and the widget
		// shows target minus levelTime.
		if(cachedTimeCondition!=null)cachedTimeVisualProgress.target = cachedTimeCondition.number;
		_levelFinished = false;
		refreshVisualGameConditions();
	}

	private void HandleOnShootTurnSolved(bool shoots)
	{
		refreshVisualGameConditions();
	}

	private void HandleOnObjectivePivotOccupied()
	{
		if (cachedClearTheTopVisualProgress != null)
		{
			cachedClearTheTopVisualProgress.refreshProgress();
		}
		
	}
	private void refreshVisualGameConditions()
	{
		for(int i=0;i< gameConditionsVisual.Count;i++)
		{
			gameConditionsVisual[i].refreshProgress();
		}
	}

	public void ForceVisualGameConditionsText(string t)
	{
		for(int i=0;i< gameConditionsVisual.Count;i++)
		{
			// Only listed widgets get the forced text; star, rose, page and clear-top widgets keep
			// theirs.
			gameConditionsVisual[i].ForceProgressValue(t);
		}
	}

	/// <summary>
	/// Checks run in order and the first match wins. ORPHAN_BUBBLES with ids holding both idStar
	/// and idRose gives FREE_STAR. PAGES applies only to BUBBLES_IN_SCENE. Anything unmatched gives
	/// OTHER, which gets no widget.
	/// </summary>
	private GameConditionType getWinCondTypeFromGameCondData(GameConditionData gcd)
	{
		if(gcd.cMode == BubbleGameConditionMode.SCORE)
		{
			return GameConditionType.SCORE;
		}else if(gcd.cMode == BubbleGameConditionMode.ORPHAN_BUBBLES && gcd.bubbleIds.Contains(idStar))
		{
			return GameConditionType.FREE_STAR;
		}//FIXED for special Bubbles
		else if(gcd.cMode == BubbleGameConditionMode.MATCHED_AND_ORPHAN_BUBBLES && gcd.bubbleIds.Contains(idStar))
		{
			return GameConditionType.FREE_STAR;
		}else if(gcd.cMode == BubbleGameConditionMode.BUBBLES_IN_SCENE 
		         && (gcd.bubbleIds.Contains(idPages) ) )
		{
			return GameConditionType.PAGES;
		}else if(gcd.cMode == BubbleGameConditionMode.ORPHAN_BUBBLES && gcd.bubbleIds.Contains(idRose))
		{
			return GameConditionType.FREE_ROSE;
		}//FIXED for special Bubbles
		else if(gcd.cMode == BubbleGameConditionMode.MATCHED_AND_ORPHAN_BUBBLES && gcd.bubbleIds.Contains(idRose))
		{
			return GameConditionType.FREE_ROSE;
		}else if(gcd.cMode == BubbleGameConditionMode.ORPHAN_BUBBLES && gcd.bubbleIds.Contains(idSnowGlobe))
		{
			return GameConditionType.SNOW_GLOBES;
		}//FIXED for special Bubbles
		else if(gcd.cMode == BubbleGameConditionMode.MATCHED_AND_ORPHAN_BUBBLES && gcd.bubbleIds.Contains(idSnowGlobe))
		{
			return GameConditionType.SNOW_GLOBES;
		}else if(gcd.cMode == BubbleGameConditionMode.TIME)
		{
			return GameConditionType.TIME;
		}else if(gcd.cMode == BubbleGameConditionMode.EMPTY_WIN_PIVOTS)
		{
			return GameConditionType.CLEAR_TOP;
		}
		return GameConditionType.OTHER;
	}

	public void HideTopBar()
	{
		menuUpLeft.SetActive(false);
		menuUpRight.SetActive(false);
	}

	public void ShowTopBar()
	{
		menuUpLeft.SetActive(true);
		menuUpRight.SetActive(true);
	}
	private void RaiseOnHurryUp()
	{
		if (OnHurryUpTime != null)
		{
			OnHurryUpTime();
		}
	}
}
