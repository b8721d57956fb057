/*
 * Places one section of a rotating cylinder map and decides each frame whether its neighbours
 * should be streamed in or it should unload itself. On Start it indexes its WorldButtons and
 * reports them to the CylinderInitializer. It builds two limit markers at plus and minus half a
 * piece's arc from its pivot, and attaches PlanetLimit stops for level 0 and the final level.
 * UpdatePieces then tests the markers against the CylinderReferenceVectors arcs: a visible forward
 * marker loads NextPath and a visible backward one loads PrevPath, both through the shared
 * CylinderSectionLoader. It also claims or releases the SkyMixer and unloads the piece once it has
 * left the arc.
 */
using UnityEngine;
using System.Collections.Generic;
using ElmeNex.BubbleShooter.Internal;

public class CylinderMapPiece : MonoBehaviour {
    	/// <summary>
    	/// Radius of both limit markers: fVec and bVec are unit vectors, so each marker sits
    	/// exactly this far from the pivot.
    	/// </summary>
    	public static float limitSize = 14.5f;

    	/// <summary>
    	/// Set by OnGameObjectLoaded when the returned path equals NextPath or PrevPath.
    	/// </summary>
    	protected GameObject NextGameObject;
    	protected GameObject PrevGameObject;

    	/// <summary>
    	/// An empty path means there is no neighbour on that side, and UpdatePieces requests
    	/// nothing for it.
    	/// </summary>
    	public string NextPath = string.Empty;
    	public string PrevPath = string.Empty;

    	/// <summary>
    	/// Created in CreateLimits; UpdatePieces reads both, and Unity runs Start before the first
    	/// Update.
    	/// </summary>
    	protected Transform ForwardLimit;
    	protected Transform BackwardLimit;

    	protected CylinderSectionLoader loader;
    	public CylinderReferenceVectors referenceVectors;

    	/// <summary>
    	/// Raised once, with (backward, forward), after the markers are placed and the first
    	/// UpdatePieces has run.
    	/// </summary>
    	public System.Action<Transform, Transform> OnLimitsCreated;
    	private CylinderInitializer initializer;

    	public Texture2D SkyTexture;
    	private SkyMixer mixer;

    	[SerializeField]
    	protected List<WorldButton> buttons = new List<WorldButton>();
    	/// <summary>
    	/// Keyed by ButtonIndex, so Dictionary.Add in Start throws if two buttons share an index.
    	/// </summary>
    	protected Dictionary<int, WorldButton> buttonsDict = new Dictionary<int, WorldButton>();
    	protected List<int> buttonsIdx = new List<int>();

    	private void Awake()
    	{
        		// Looked up in Awake, so it is available before Start calls UpdatePieces through
        		// CreateLimits.
        		loader = FindObjectOfType<CylinderSectionLoader>();
    	}

    	// Use this for initialization
    	void Start () {
        		foreach (WorldButton wb in buttons)
        		{
            			buttonsIdx.Add(wb.ButtonIndex);
            			buttonsDict.Add(wb.ButtonIndex, wb);
        		}

        		initializer = FindObjectOfType<CylinderInitializer>();
        		// The initializer must be found before CreateLimits, which reads its PieceSize and
        		// calls CheckPieceCount.
        		initializer.HandleOnMapPieceLoaded(buttonsIdx, this);

        		// Must run before AddLimit, which finds the markers by the child paths
        		// "Limits/ForwardLimit" and "Limits/BackwardLimit".
        		CreateLimits();

        		AddLimit();

        		// This runs after CreateLimits, so the first UpdatePieces finds mixer null and
        		// looks it up itself.
        		mixer = FindObjectOfType<SkyMixer>();
    	}

    	private void CreateLimits()
    	{
        		GameObject Limits = new GameObject("Limits");
        		Limits.transform.parent = transform;
        		Limits.transform.localPosition = Vector3.zero;
        		Limits.transform.localRotation = Quaternion.identity;
        		Limits.transform.localScale = Vector3.one;

        		ForwardLimit = new GameObject("ForwardLimit").transform;
        		BackwardLimit = new GameObject("BackwardLimit").transform;

        		ForwardLimit.parent = Limits.transform;
        		BackwardLimit.parent = Limits.transform;

        		// Half a piece's arc in degrees, while SetAsMirrorY moves a neighbour
        		// PieceSize*360. For example, PieceSize 0.25 puts the markers at ±45° from up and
        		// neighbours 90° apart.
        		float destAngle = initializer.PieceSize * 180;
        		// Rotating up about the piece's own right axis tilts the direction forward or back
        		// in the piece's frame.
        		Vector3 fVec = Quaternion.AngleAxis(destAngle, transform.right) * transform.up;
        		Vector3 bVec = Quaternion.AngleAxis(-destAngle, transform.right) * transform.up;

        		ForwardLimit.position = transform.position + limitSize * fVec;
        		BackwardLimit.position = transform.position + limitSize * bVec;

        		// Runs once at once, so neighbour loads can start in the same frame the piece
        		// appears.
        		UpdatePieces();

        		initializer.CheckPieceCount();

        		if (OnLimitsCreated != null)
        		{
            			OnLimitsCreated(BackwardLimit, ForwardLimit);
        		}

    	}

    	/// <summary>
    	/// Matches OnLoadFinishDelegate. UserData carries the sign UpdatePieces passed (1 for next,
    	/// -1 for previous), and null counts as +1.
    	/// </summary>
    	public void OnGameObjectLoaded(CylinderSectionLoader loader, string path, GameObject obj, object UserData)
    	{
        		float sign = 1.0f;
        		if (UserData != null)
        		{
            			// Unboxing cast, so UserData must be a boxed float.
            			sign = (float)UserData;
        		}

        		// The loader hands instances over inactive; they are shown only here.
        		obj.SetActive(true);
        		// Puts the new piece at this pivot, rotated one full piece arc in the sign's
        		// direction, under the same parent.
        		CylinderReferenceVectors.SetAsMirrorY(sign, transform, obj.transform);

        		if (path == NextPath)
        		{
            			NextGameObject = obj;
        		}
        		else if (path == PrevPath)
        		{
            			PrevGameObject = obj;
        		}

        		// Guarded so the pending-load count never drops below zero. The count is raised
        		// before the load call, so a load that calls back at once finds it raised.
        		if (initializer.currentLoadCount > 0)
        		{
            			initializer.currentLoadCount--;
        		}
    	}

    	/// <summary>
    	/// Item 0 gets the backward stop (minLimit). The final level's item gets the forward stop (maxLimit), but
    	/// only while no max limit is set yet.
    	/// </summary>
    	private void AddLimit()
    	{
		
      			// Scans child components, not the serialized list, and the default overload skips
      			// inactive children.
      			WorldButton[] list = GetComponentsInChildren<WorldButton>();

      			bool premiumAdded = false;
      			bool trialAdded = false;

      			PersistentDataSystem persistenceDataMngr = SingletonGameObject<PersistentDataSystem>.Instance;

      			for (var ind = 0; ind < list.Length; ind++)
      			{
      				// Marks this piece as holding the final level's button.
      				if(premiumAdded == false && list[ind].ButtonIndex == persistenceDataMngr.gameLevelsData.GetFinalLevel().progressValue)
      				{
      					premiumAdded = true;

      				}
      				if(trialAdded == false && list[ind].ButtonIndex == 0)
      				{
      					trialAdded = true;
      				}
      				
      				// Once both matches are found, the scan stops.
      				if(trialAdded && premiumAdded)
      				{
      					break;
      				}
      			}

        		// _maxLimit is read through the field because the maxLimit property has only a
        		// setter. The forward stop is set by the first piece that holds the final level.
        		if (premiumAdded && FindObjectOfType<LimitController>()._maxLimit == null)
        		{
            			Transform limitTrans = transform.FindChild("Limits/ForwardLimit");
            			if (limitTrans != null)
            			{
                			PlanetLimit limit = limitTrans.gameObject.AddComponent<PlanetLimit>();

                			// The comparison vector is straight down tilted -60° about X.
                			limit.toCompareVector = Quaternion.Euler(-60, 0, 0) * -Vector3.up;
                			limit.frontFaceVector =  Vector3.forward;

		   				FindObjectOfType<LimitController>().maxLimit = limit;
            			}
         
        		}

        		// Unlike the max stop, this has no "already set" check, so every piece holding
        		// button 0 replaces the min stop, and the setter moves the event subscriptions.
        		if (trialAdded)
        		{
            			Transform limitTrans = transform.FindChild("Limits/BackwardLimit");
            			if (limitTrans != null)
            			{
                			PlanetLimit limit = limitTrans.gameObject.AddComponent<PlanetLimit>();
                			limit.toCompareVector = Vector3.forward;
                			limit.frontFaceVector = Vector3.up;

		   				FindObjectOfType<LimitController>().minLimit = limit;

              		}
        		}
    	}

    	/// <summary>
    	/// Zeroing x projects the pivot-to-marker direction onto the YZ plane, the plane the
    	/// cylinder turns in.
    	/// </summary>
    	bool IsInside(Transform limit, Vector3 backward, Vector3 forward)
    	{
        		Vector3 normal = limit.position - transform.position;
        		normal.x = 0;
        		return Inside(normal, backward, forward);
    	}

    	bool Inside(Vector3 normal, Vector3 backward, Vector3 forward)
    	{
        		// Inside means normal lies between backward and forward about the X axis. With
        		// zero offsets, backward (0,0,-1) and forward (0,1,0) give, for normal
        		// (0,0.7,-0.7), cross x values 0.7 ≥ 0 and -0.7 ≤ 0, so it is inside.
        		bool inside = (Vector3.Cross(backward, normal).x >= 0 && Vector3.Cross(forward, normal).x <= 0);
        		Debug.DrawLine(transform.position, transform.position + normal, inside ? Color.green : Color.red);
        		return inside;
    	}

    	/// <summary>
    	/// Unsigned angle in degrees, 0 to 180, between the projected marker direction and the
    	/// vector.
    	/// </summary>
    	float Angle(Transform limit, Vector3 vector)
    	{
        		Vector3 normal = limit.position - transform.position;
        		normal.x = 0;

        		return Vector3.Angle(normal, vector);
    	}



    	void UpdatePieces()
    	{
        		bool forwardInside = IsInside(ForwardLimit, referenceVectors.backwardVector, referenceVectors.forwardVector);
        		bool backwardInside = IsInside(BackwardLimit, referenceVectors.backwardVector, referenceVectors.forwardVector);
        		bool pieceInside = Inside(transform.up, referenceVectors.backwardVector, referenceVectors.forwardVector);

        		// Because of the else-if, PrevPath is requested only in frames where the forward
        		// marker is outside the arc.
        		if (forwardInside)
		{
			// IsAlreadyLoaded is true from the moment of the request, so a pending load is not
			// requested again each frame.
			if ((!string.IsNullOrEmpty(NextPath)) && (!loader.IsAlreadyLoaded(NextPath))) {
				initializer.currentLoadCount += 1;
				loader.LoadGameObject (NextPath, OnGameObjectLoaded, 1.0f);
			}
		}
        		else if (backwardInside)
		{
			if ((!string.IsNullOrEmpty(PrevPath)) && (!loader.IsAlreadyLoaded(PrevPath)))
	            		{
                  				initializer.currentLoadCount += 1;
                  				loader.LoadGameObject (PrevPath, OnGameObjectLoaded, -1.0f);
		}
        }
		

		// The sky uses its own arc, separate from the visibility arc.
		bool skyInside = Inside(transform.up, referenceVectors.SkyBackwardVector, referenceVectors.SkyForwardVector);
        		if (mixer == null)
        		{
            			mixer = FindObjectOfType<SkyMixer>();
        		}
        		if (skyInside)
        		{
            			// Control and the texture change happen only when nobody owns the mixer.
            			if (!mixer.HasOwner())
            			{
                			mixer.GetControl(transform, true);
		 					if (SkyTexture != null && mixer != null) {
               					 mixer.ChangeToTexture(SkyTexture);
               			} 
            			}
        		}
        		else
        		{
            			if (mixer != null)
            			{
                			// Outside the sky arc, this release is sent every frame.
                			mixer.GetControl(transform, false);
            			}
        		}

		// Unloading is considered only when neither marker nor the piece's own up direction is
		// inside the arc.
		if (!backwardInside && !forwardInside && !pieceInside) {
			float distMax1 = Angle (ForwardLimit, referenceVectors.backwardVector);
			float distMax2 = Angle (BackwardLimit, referenceVectors.backwardVector);
			// True when the forward marker is at least as close to backwardVector as the backward
			// marker is.
			bool backwardGreaterThanForward = distMax1 <= distMax2;


			distMax1 = Angle (BackwardLimit, referenceVectors.forwardVector);
			distMax2 = Angle (ForwardLimit, referenceVectors.forwardVector);
			// True when the backward marker is at least as close to forwardVector as the forward
			// marker is; either test unloads.
			bool forwardGreaterThanBackward = distMax1 <= distMax2;

			if (backwardGreaterThanForward || forwardGreaterThanBackward) {
				if (initializer != null) {
					// Passes a copy of the index list.
					initializer.HandleOnMapPieceUnLoaded (new List<int> (buttonsIdx));
				}
				// The loader destroys the object only if it is one of its cached instances.
				// Removing the entry lets the path be requested again later.
				loader.UnloadGameObject (gameObject);
			}
		}
    	}

    	// Update is called once per frame
    	void Update () 
    	{
        		UpdatePieces();
    	}
}
