/*
 * Loads the cylinder map piece that matches the player's progress and turns it about the x axis so
 * the right level button faces the camera. After a newly unblocked level, it animates from the
 * previous level's button to the new one. Start loads the piece; OnGameObjectLoaded and Initialize
 * find the buttons and wait for the piece's limits. The limits coroutine then either sets the
 * orientation at once or enters the INTERPOLATING state, which rotates the piece and moves
 * FacebookPortrait each frame before it returns to QUIET. Input is disabled in Start. The class
 * also records which button indices are loaded and which piece holds each one.
 */
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CylinderData{
    public string ID = string.Empty;
    public float Angle;

    public CylinderData()
    {
        ID = string.Empty;
        Angle = 0;
    }

    public CylinderData(string ID, float Angle)
    {
        this.ID = ID;
        this.Angle = Angle;
    }
}

public class CylinderInitializer : StateMachine {

	public enum STATE_ID {INTERPOLATING, QUIET}

	public float PieceSize = .5f;

	/// <summary>
	/// Degrees subtracted from the measured button angle in GetUpToButton.
	/// </summary>
	public float InitialButtonOffset = 9.0f;

	/// <summary>
	/// The rotation runs at most this many seconds; the interpolation ends once
	/// CurrentInterpolationTime reaches it.
	/// </summary>
	public float InterpolationTime = 1.0f;

    /// <summary>
    /// The number of seconds the portrait's lerp factor takes to reach 1.
    /// </summary>
    public float InterpolationFB = 3.0f;

	public float WaitTime = 1.0f;

    /// <summary>
    /// Lets CheckPieceCount call OnFinishInitialLoad only once.
    /// </summary>
    protected bool ActivateLoad = true;

	protected State InterpolatingState;

	protected State QuietState;

	protected float CurrentInterpolationTime = 0.0f;

    protected float CurrentPortraitInterpolationTime = 0.0f;

	protected Vector3 TargetUp = Vector3.zero;

	protected CylinderSectionLoader loader;

	public Camera m_Camera;

	public string InitialPiece;

	public float InitialAngle;

	/// <summary>
	/// The button of the last unblocked level, where the map should come to rest.
	/// </summary>
	protected WorldButton SelectedButton;	

	/// <summary>
	/// The button of the previous level. When it is set, the map starts there and interpolates to
	/// SelectedButton.
	/// </summary>
	protected WorldButton LastLevel;

	protected GameObject lastObj;

	public Transform FacebookPortrait;

	public FacebookPlayerPortraitManager FacebooPortraitMgr;

	/// <summary>
	/// Makes the deselect of LastLevel run only once.
	/// </summary>
	protected bool executedFacebook;

    protected bool UseInterpolation;

	protected bool Initialized;

    public LimitController limitController;

    /// <summary>
    /// Set when the limit controller reports its max limit, which ends the interpolation on the
    /// next frame.
    /// </summary>
    public bool breakInterpolation;

    private bool interpolated;

    /// <summary>
    /// A substitute target that replaces SelectedButton for rotation and portrait movement; null
    /// means SelectedButton is the target.
    /// </summary>
    private WorldButton interpolatedButtonTarget;
    private bool limitedMode;

    [HideInInspector]
    public int currentLoadCount;

    protected bool soundPlayed;
    public PlayAudioFromAnim audioPlayer;

    public int maxButtonIndex = 45;

    [SerializeField]
    protected List<int> buttonsIdxLoaded = new List<int>();
    /// <summary>
    /// Maps each loaded button index to the map piece that holds it.
    /// </summary>
    protected Dictionary<int, CylinderMapPiece> mapPieceByButtonIdx = new Dictionary<int, CylinderMapPiece>();
	void Start()
	{
        // The states are created before the first SetState, because SetState takes the State
        // objects that AddState returns.
        InterpolatingState = AddState(STATE_ID.INTERPOLATING , OnBeginInterpolatingState, OnUpdateInterpolatingState, OnFinishInterpolatingState);  
        QuietState = AddState(STATE_ID.QUIET , OnBeginQuietState, OnUpdateQuietState, null);  

		SetState(QuietState);

		loader = GetComponent<CylinderSectionLoader>();

        // Interpolation is used only when a new level was just unblocked and a "Continue" pref
        // exists; -1 is the not-set default.
        UseInterpolation = SingletonGameObject<PersistentDataSystem>.Instance.IsNewTheUnblockedLevel && PlayerPrefs.GetInt("Continue", -1) != -1;
		// When interpolating, the map opens on the best level won; otherwise it opens on the last
		// unblocked level. That level's piece is the one loaded.
		string lastLvl = UseInterpolation ?  SingletonGameObject<PersistentDataSystem>.Instance.GetBestLevelWon() : SingletonGameObject<PersistentDataSystem>.Instance.GetLastLevelUnblocked();

		if (!string.IsNullOrEmpty(lastLvl))
		{
			InitialPiece = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(lastLvl).CylinderPiece;
		}

         loader.LoadGameObject(InitialPiece, OnGameObjectLoaded, 1.0f);

		// Input is re-enabled either by the limits coroutine or by OnFinishInterpolatingState.
		SingletonGameObject<BSInputManager>.Instance.enabled = false;
	}

    private List<Transform> items = new List<Transform>();
	private void OnBeginInterpolatingState(State oldState, State newState)
	{
        breakInterpolation = false;
		CurrentInterpolationTime = 0.0f;

        // Children are moved under the rotating piece so they turn with it, and they are returned
        // to the parent when the interpolation ends. The loop runs from the last child, so moving
        // one leaves the indices still to read in place; the rotating piece itself stays.
        items.Clear();
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i) == lastObj.transform)
                continue;
            items.Add(transform.GetChild(i));
            items[items.Count - 1].transform.parent = lastObj.transform;
        }

        interpolated = false;
	}
	
	private void OnUpdateInterpolatingState(State oldState, State newState)
	{

		if(lastObj != null)
		{
            Vector3 buttonPosition = Vector3.zero;
            if (interpolatedButtonTarget != null)
            {
                // The portrait's goal is the world-space center of the target button's sphere
                // collider.
                buttonPosition = interpolatedButtonTarget.transform.TransformPoint((interpolatedButtonTarget.GetComponent<Collider>() as SphereCollider).center);
                FacebooPortraitMgr.buttonIdx = interpolatedButtonTarget.ButtonIndex;
            }
            else
            {
                buttonPosition = SelectedButton.transform.TransformPoint((SelectedButton.GetComponent<Collider>() as SphereCollider).center);
                FacebooPortraitMgr.buttonIdx = SelectedButton.ButtonIndex;
            }

            // The loop continues while the rotation or the portrait is not yet in place, time
            // remains, and no break was requested. Unity's Vector3 != is approximate, so tiny
            // residues count as arrived.
            if ((lastObj.transform.up != TargetUp || (buttonPosition != FacebookPortrait.transform.position))
                && CurrentInterpolationTime < InterpolationTime && !breakInterpolation)
			{
				// t grows from 0 to 1 over InterpolationTime. Because Slerp starts from the
				// current up, a rising t eases out: at t 0.5 the piece covers half the remaining
				// angle in that frame.
				float t = CurrentInterpolationTime / InterpolationTime;
				
				// CurrentPortraitInterpolationTime is never reset, so the portrait's progress carries
				// across interpolations.
				float t2 = CurrentPortraitInterpolationTime / InterpolationFB;
				
				lastObj.transform.up = Vector3.Slerp(lastObj.transform.up, TargetUp, t);
				
				if(FacebookPortrait != null)
				{

					FacebookPortrait.transform.position = Vector3.Lerp(FacebookPortrait.transform.position, buttonPosition, t2);
					// With the defaults of 1 and 3, the loop stops after one second with t2 near
					// 0.33. This branch is reached only if InterpolationFB is not above
					// InterpolationTime or earlier portrait time has carried over.
					if (t2 >= 1.0f)
					{


                        SelectedButton = interpolatedButtonTarget == null ? SelectedButton : interpolatedButtonTarget;
                        SelectedButton.OnFinishSelected += OnSelectedFinish;
                        SelectedButton.OnSelectLevel();
					}
					
				}
                CurrentPortraitInterpolationTime += Time.deltaTime;
				CurrentInterpolationTime += Time.deltaTime;
			}
			else
			{

				// When the rotation ends, the previous level's button is deselected once;
				// OnDeselectedFinish then selects SelectedButton.
				if(LastLevel != null && !executedFacebook)
				{
					executedFacebook = true;
					
					LastLevel.OnFinishDeselected += OnDeselectedFinish;
					LastLevel.OnDeselectLevel();



				}

                // Returns the children moved in OnBeginInterpolatingState, skipping any that were
                // destroyed meanwhile.
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i] != null)
                        items[i].parent = lastObj.transform.parent;
				}
				SetState(QuietState);
				
			}

            // Reaching the max limit ends the interpolation on the next frame and selects the
            // target at once.
            if(limitController.maxLimitReached)
            {
                breakInterpolation = true;

                SelectedButton = interpolatedButtonTarget == null ? SelectedButton : interpolatedButtonTarget;
                SelectedButton.OnFinishSelected += OnSelectedFinish;
                SelectedButton.OnSelectLevel();
            }
		}
	}

	private void OnBeginQuietState(State oldState, State newState)
	{
		
	}
	
	private void OnUpdateQuietState(State oldState, State newState)
	{


	}
	
	private void OnFinishInterpolatingState(State oldState, State newState)
	{
		
		// Runs on leaving INTERPOLATING, whatever caused it.
		SingletonGameObject<BSInputManager>.Instance.enabled = true;
	}

	void OnDestroy()
	{
		if (lastObj != null)
		{
			// Detaches from the limits event that Initialize subscribed to.
			CylinderMapPiece mPiece = lastObj.GetComponentInChildren<CylinderMapPiece>();
			if(mPiece != null)
				mPiece.OnLimitsCreated -= OnLimitsCreated;
		}
	}

	public void OnGameObjectLoaded(CylinderSectionLoader loader, string path, GameObject obj, System.Object userObject)
	{
		// The loaded piece is placed at this object's origin and becomes the object that gets
		// rotated.
		lastObj = obj;
		
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.SetActive(true);

		Initialize(obj);
	}

	protected void UpdateFacebookPortrait()
	{
		if(FacebookPortrait != null)
		{
			Vector3 facebookPos = Vector3.zero;
			// With a previous level, the portrait starts on that button, which is where the
			// interpolation begins; otherwise it sits on the selected button.
			if (LastLevel == null)
			{
				facebookPos = SelectedButton.transform.TransformPoint((SelectedButton.GetComponent<Collider>() as SphereCollider).center);
				
				FacebooPortraitMgr.buttonIdx = SelectedButton.ButtonIndex;
				
			}
			else
			{
				facebookPos = LastLevel.transform.TransformPoint((LastLevel.GetComponent<Collider>() as SphereCollider).center);
				
				FacebooPortraitMgr.buttonIdx = LastLevel.ButtonIndex;
			}
			FacebookPortrait.transform.position = facebookPos;
			FacebookPortrait.transform.rotation = Quaternion.identity;
		}
	}

	private void UpdateBillBoards()
	{
		// Billboards in the piece that have no camera are given m_Camera; those that already have
		// one are left alone.
		CameraFacingBillboard[] billBoards = lastObj.GetComponentsInChildren<CameraFacingBillboard>();
		foreach(CameraFacingBillboard billBoard in billBoards)
		{
            if (billBoard.m_Camera == null)
				billBoard.m_Camera = m_Camera;
		}
	}

	private void OnDeselectedFinish(WorldButton button)
	{
		// The handler unsubscribes first so it runs once per deselect, then chains into selecting
		// SelectedButton.
		button.OnFinishDeselected -= OnDeselectedFinish;

		if(SelectedButton != null)
		{
            SelectedButton.OnFinishSelected += OnSelectedFinish;
			SelectedButton.OnSelectLevel();
		}
		UpdateBillBoards();
	}
	
	private void OnSelectedFinish(WorldButton button)
	{
		button.OnFinishSelected -= OnSelectedFinish;
		UpdateBillBoards();
	}

	private Vector3 GetUpToButton(WorldButton button, Transform backwardLimit)
	{
		Transform cylinderReference = FindObjectOfType<CylinderReferenceVectors>().transform;

		// Measures the angle from the reference point to the button's sphere center.
		Vector3 buttonToForwardVector = button.transform.TransformPoint((button.GetComponent<Collider>() as SphereCollider).center) - cylinderReference.transform.position;

		// Zeroing x projects the vector onto the y-z plane, because the piece turns only about the
		// x axis.
		buttonToForwardVector.x = 0.0f;

		Vector3 buttonToBackwardVector = backwardLimit.transform.position - cylinderReference.position;

		float newAngle = Vector3.Angle(buttonToForwardVector, buttonToBackwardVector);

		// Vector3.Angle is unsigned, so the sign of the cross product's x tells which side of the
		// limit the button is on.
		float side = Vector3.Cross(buttonToForwardVector, buttonToBackwardVector).x > 0 ? -1 : 1;

		newAngle = newAngle * side;

		// get the necessary angle to change ...
		float newInitialAnlge = InitialAngle - (newAngle - InitialButtonOffset);

		return Quaternion.AngleAxis(newInitialAnlge, Vector3.right) * Vector3.up;

	}

	private void OnLimitsCreated(Transform backwardLimit, Transform forwardLimit)
	{
		// Runs as a coroutine because the interpolating branch waits WaitTime before it animates.
		StartCoroutine(OnlimitsCreatedC(backwardLimit, forwardLimit));
	}

	protected IEnumerator OnlimitsCreatedC(Transform backwardLimit, Transform forwardLimit)
	{
        // A button beyond maxButtonIndex is replaced as target by the button whose index equals
        // maxButtonIndex; if several match, the last one found wins.
        if (SelectedButton.ButtonIndex > maxButtonIndex)
        {
            WorldButton[] buttons = FindObjectsOfType<WorldButton>();
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].ButtonIndex == maxButtonIndex)
                {
                    interpolatedButtonTarget = buttons[i];
                }
            }
        }

        if (LastLevel == null)
		{
            // With no previous level, the piece snaps to the target, the button is selected, and
            // input is enabled.
            lastObj.transform.up = GetUpToButton(interpolatedButtonTarget == null ? SelectedButton : interpolatedButtonTarget, backwardLimit);			
			TargetUp = lastObj.transform.up;
            SelectedButton.OnFinishSelected += OnSelectedFinish;
			SelectedButton.OnSelectLevel();
			SingletonGameObject<BSInputManager>.Instance.enabled = true;
		}
		else if (currentState != InterpolatingState)
		{

            // The piece starts at LastLevel's orientation. The state check above keeps a second
            // call from restarting a running interpolation.
            TargetUp = GetUpToButton(interpolatedButtonTarget == null ? SelectedButton : interpolatedButtonTarget, backwardLimit);
            lastObj.transform.up = GetUpToButton(interpolatedButtonTarget == null ? LastLevel : interpolatedButtonTarget, backwardLimit);
            

			UpdateFacebookPortrait();

			yield return new WaitForSeconds(WaitTime);

            // -1 means no index. When interpolating, newIdx is the last unblocked level's progress
            // value and cidx is the last played level's.
            int newIdx = -1;

            int cidx = -1;
            if (UseInterpolation)
            {
                string lev = SingletonGameObject<PersistentDataSystem>.Instance.GetLastLevelUnblocked();
                newIdx = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(lev).progressValue;
                string clev = SingletonGameObject<PersistentDataSystem>.Instance.GetLastLevelPlayed();
                cidx = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(clev).progressValue;
            }

            // Picks buttons again from the whole scene: the newIdx button becomes the
            // interpolation target and the cidx button becomes SelectedButton, so TargetUp is
            // recomputed below.
            if (SelectedButton.ButtonIndex > maxButtonIndex || newIdx != -1)
            {
                WorldButton[] buttons = FindObjectsOfType<WorldButton>();
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i].ButtonIndex == newIdx)
                    {
                        interpolatedButtonTarget = buttons[i];
                    }

                    if (cidx != -1)
                    {
                        if (buttons[i].ButtonIndex == cidx)
                        {
                            SelectedButton = buttons[i];
                        }
                    }
                }
            }

            TargetUp = GetUpToButton(interpolatedButtonTarget == null ? SelectedButton : interpolatedButtonTarget, backwardLimit);
			RunInterpolatingState();         
		}

		// Runs on both branches, after any wait, and places the portrait at its start.
		UpdateFacebookPortrait();

        yield return new WaitForEndOfFrame();
	}

	private void RunInterpolatingState()
	{
		SetState(InterpolatingState);
		// The sound plays only on the first interpolation.
		if (!soundPlayed)
		{
            audioPlayer.PlayAudio();
			soundPlayed = true;
			
		}
	}

    public void CheckPieceCount()
    {
        if (currentLoadCount == 0 && ActivateLoad)
        {
            ActivateLoad = false;
            OnFinishInitialLoad();
        }
    }
    
    private void Initialize(GameObject obj)
	{
		string LastLevelUnblocked = SingletonGameObject<PersistentDataSystem>.Instance.GetLastLevelUnblocked();
		if(!string.IsNullOrEmpty(LastLevelUnblocked))
		{
			// Initialize(null), called from OnFinishInitialLoad, searches every WorldButton in the
			// scene instead of a single piece.
			WorldButton[] buttons = obj != null ? obj.GetComponentsInChildren<WorldButton>() : FindObjectsOfType<WorldButton>();

			foreach(WorldButton button in buttons)
			{
				// LastLevel is the button whose level has the last unblocked level as its next
				// level.
				if (UseInterpolation && SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getDataByIndex(button.ButtonIndex).nextLevelName == LastLevelUnblocked)
				{
					LastLevel = button;
				}
				// SelectedButton is the button whose index equals the last unblocked level's
				// progress value.
				if(button.ButtonIndex == SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(LastLevelUnblocked).progressValue)
				{
					SelectedButton = button;
                    Debug.Log("EOOOOOOO: Find selected button:" + button.name);
                }
			}

			// If the piece holds only the previous level, that button is used as the selected one
			// and LastLevel is cleared, so no interpolation happens.
			if(obj != null && SelectedButton == null && LastLevel != null)
			{
				SelectedButton = LastLevel;
                Debug.Log("EOOOOOOO: Find selected button:" + SelectedButton.name);
                LastLevel = null;
			}

             if (obj != null && SelectedButton != null)
			{
				obj.GetComponent<CylinderMapPiece>().OnLimitsCreated += OnLimitsCreated;
			}

		}
		else if(obj != null || (SelectedButton == null && LastLevelUnblocked == null))
		{
			// With no saved progress, the piece is simply tilted by InitialAngle.
			obj.transform.up = Quaternion.AngleAxis(InitialAngle, Vector3.right) * (Vector3.up);
		}

		UpdateBillBoards();
	}

	private void OnFinishInitialLoad()
	{
		string bestLevel = SingletonGameObject<PersistentDataSystem>.Instance.GetBestLevelWon();
		// After all pieces load, an interpolating start searches the scene again and runs the
		// limits coroutine with the best level's backward limit; that coroutine never uses the
		// forward limit.
		if (UseInterpolation && !string.IsNullOrEmpty(bestLevel))
		{
			Initialize(null);

            string CylinderPiecePath = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(bestLevel).CylinderPiece;
			Transform CylinderPieceTransform = transform.FindChild(CylinderPiecePath);
			if (CylinderPieceTransform != null)
			{
				Transform backwardLimitTransform = CylinderPieceTransform.FindChild("Limits/BackwardLimit");
				OnLimitsCreated(backwardLimitTransform, null);
			}
		}

        SingletonGameObject<CommonFlow>.Instance.popUpsMgr.CloseCurrentPopUp();
	}

	public void HandleOnMapPieceLoaded(List<int> btnsIdxLoaded, CylinderMapPiece piece)
	{
		int buttonIdx;
		for (int i = 0; i < btnsIdxLoaded.Count; i++)
		{
			buttonIdx = btnsIdxLoaded[i];
			if (!buttonsIdxLoaded.Contains(buttonIdx))
			{
				buttonsIdxLoaded.Add(buttonIdx);
			}
			if (!mapPieceByButtonIdx.ContainsKey(buttonIdx))
			{
				mapPieceByButtonIdx.Add(buttonIdx, piece);
			}
		}
		
		OnMapPieceLoaded.Invoke(buttonsIdxLoaded);
	}
/// <summary>
/// Both events carry the complete list of indices still loaded after the change.
/// </summary>
public BSListIntEvent OnMapPieceLoaded = new BSListIntEvent();
public BSListIntEvent OnMapPieceUnLoaded = new BSListIntEvent();

/// <summary>
/// Removes each index from the list and the map; indices that are not present are ignored.
/// </summary>
public void HandleOnMapPieceUnLoaded(List<int> buttonsIdxUnloaded)
	{
		int buttonIdx;
		for (int i = 0; i < buttonsIdxUnloaded.Count; i++)
		{
			buttonIdx = buttonsIdxUnloaded[i];
			buttonsIdxLoaded.Remove(buttonIdx);
			mapPieceByButtonIdx.Remove(buttonIdx);
		}
		
		OnMapPieceUnLoaded.Invoke(buttonsIdxLoaded);
	}
}
