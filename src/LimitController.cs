/*
 * Keeps the TouchRotator between two PlanetLimit stops. OnLimit reacts to a limit's sign crossing:
 * it sets or clears maxLimitReached and minLimitReached and raises the reached events.
 * OnAngleChange stores each limit's latest angle. Before each physics step of the rotator,
 * HandleOnPreUpdate uses those flags and angles to push the target back or freeze it and to scale
 * how closely rotation follows the finger. CylinderMapPiece assigns the stops through the
 * write-only properties.
 */
using UnityEngine;

public class LimitController : MonoBehaviour {

    	public Camera camera3D;
    	public TouchRotator touch;
    	public System.Action OnMaxLimitReached;
    	public System.Action OnMinLimitReached;

    	public float AngleOffset = 15;


    	/// <summary>
    	/// Moves the event subscriptions from the old limit to the new one; RegisterCallback has no
    	/// null check, so value must not be null.
    	/// </summary>
    	public PlanetLimit maxLimit 
    	{
        		set 
        		{
            			UnRegisterCallback(_maxLimit);
            			_maxLimit = value;
      			RegisterCallback(_maxLimit);
        		}
    	}

    	public PlanetLimit minLimit 
    	{
        		set 
        		{
            			UnRegisterCallback(_minLimit);
            			_minLimit = value;
            			RegisterCallback(_minLimit);
        		}
    	}

    	/// <summary>
    	/// Public so callers can test whether a stop is set, since the properties have no getter.
    	/// </summary>
    	public PlanetLimit _maxLimit;
    	public PlanetLimit _minLimit;

    	public bool maxLimitReached;
    	public bool minLimitReached;

    	/// <summary>
    	/// Set once a correction has started, so it continues even while the angle is within
    	/// AngleOffset.
    	/// </summary>
    	protected bool blockedMax;
    	protected bool blockedMin;

    	protected float maxAngle;
    	protected float minAngle;

    	protected void Start()
    	{
        		RegisterMaxMinCallbacks();
    	}

    	protected void OnDestroy()
    	{
        		UnRegisterMaxMinCallbacks();
    	}

    	protected void UnRegisterMaxMinCallbacks()
    	{
        		if (touch != null)
        		{
            			touch.OnPreUpdate -= HandleOnPreUpdate;
        		}
        		UnRegisterCallback(_maxLimit);
        		UnRegisterCallback(_minLimit);
    	}

    	protected void RegisterCallback(PlanetLimit limit)
    	{
        		limit.OnChange += OnLimit;
        		limit.OnAngleChange += OnAngleChange;
    	}

    	protected void UnRegisterCallback(PlanetLimit limit)
    	{
        		if (limit != null)
        		{
            			limit.OnChange -= OnLimit;
            			limit.OnAngleChange -= OnAngleChange;
        		}
    	}

    	/// <summary>
    	/// Registra lo métodos necesarios para controlar el limite máximo y mínimo de rotación.
    	/// </summary>
    	protected void RegisterMaxMinCallbacks()
    	{
        		// touch must be assigned before Start.
        		touch.OnPreUpdate += HandleOnPreUpdate;
    	}

    	protected void HandleOnPreUpdate(TouchRotator obj) 
    	{
        		bool actionMade = false;

        		// A block ends when the finger lifts or the angle returns to exactly zero.
        		if ((blockedMax && maxAngle == 0) || !touch.pressed)
        		{
            			blockedMax = false;
        		}
        		if ((blockedMin && minAngle == 0) || !touch.pressed)
        		{
            			blockedMin = false;
        		}

        		// Max is handled only while the rotation step is zero or positive.
        		if (maxLimitReached && touch.diff >= 0)
        		{
            			// Acts after release, when the overshoot passes AngleOffset, or when
            			// already blocked.
            			if (touch.pressed == false || maxAngle > AngleOffset || blockedMax)
            			{
                			if (maxAngle < AngleOffset || !touch.pressed)
                			{
                   				 // Pushes back a fifth of the angle each step: maxAngle 10 rotates
                   				 // the target -2° about X.
                   				 touch.target *= Quaternion.Euler(new Vector3(-maxAngle * 0.2f, 0, 0));
                			}
                			else
                			{
                    				// Pins the target to the current rotation, so a held finger
                    				// cannot drag further.
                    				touch.target = transform.rotation;
                			}

                			actionMade = true;
            			}
        		}
        		// The min stop is handled only when the max branch did nothing this step.
        		if (!actionMade && minLimitReached && touch.diff <= 0)
        		{
            			if (!touch.pressed || minAngle > AngleOffset || blockedMin)
            			{
                			if (minAngle < AngleOffset || !touch.pressed)
                			{
                    				blockedMin = true;
                    				touch.target *= Quaternion.Euler(new Vector3(minAngle * 0.2f, 0, 0));
                			}
                			else
                			{
                    				touch.target = transform.rotation;
                			}
                			actionMade = true;
            			}
        		}
		

        		if(minLimitReached && touch.diff<= 0 || maxLimitReached && touch.diff>=0)
		{
			float maxDist = (maxAngle - AngleOffset);
			float minDist = (minAngle - AngleOffset);
			float min = Mathf.Min(maxDist, minDist);
			// Both angles feed the factor. With AngleOffset 15, maxAngle 6 and minAngle 20, the
			// distances are -9 and 5, the minimum is -9, and the factor is 0.6.
			touch.FollowFingerFactor = Mathf.Clamp(Mathf.Abs(min)/AngleOffset, 0, 1);
		}
		else
		{
			touch.FollowFingerFactor = 1;
		}

        		if (actionMade)
        		{
		    	// Clearing diff stops any remaining inertia after a correction.
		    	touch.diff = 0;
        		}
    	}

    	protected void OnAngleChange(PlanetLimit limit, float lastAngle)
    	{
        		// Events from limits on inactive pieces are ignored.
        		if (!limit.gameObject.activeInHierarchy)
        		{
            			return;
        		}

        		if (limit == _maxLimit)
        		{
            			maxAngle = lastAngle;
        		}
        		else if (limit == _minLimit)
        		{
            			minAngle = lastAngle;
        		}
    	}

    	protected void OnLimit(PlanetLimit limit, PlanetLimit.CHANGE change, float lastAngle)
    	{
        		if (!limit.gameObject.activeInHierarchy)
        		{
            			return;
        		}

        		// Max is reached on a positive-to-negative crossing and min on
        		// negative-to-positive; the opposite crossings clear the flag and restore full
        		// finger following.
        		if (limit == _maxLimit && change == PlanetLimit.CHANGE.POSITIVE_TO_NEGATIVE)
        		{
            			if(OnMaxLimitReached!=null)
            			{
		    				OnMaxLimitReached();
	            		}
            
	            			Debug.Log("MAX");
            			maxLimitReached = true;
	            			Debug.Log(limit+" "+change+" "+lastAngle);
	        		}
        		else if (limit == _maxLimit && change == PlanetLimit.CHANGE.NEGATIVE_TO_POSITIVE)
        		{
            			maxLimitReached = false;
            			touch.FollowFingerFactor = 1;
	            
	           	 	Debug.Log(limit+" "+change+" "+lastAngle);
	        		}
	        		else if (limit == _minLimit && change == PlanetLimit.CHANGE.NEGATIVE_TO_POSITIVE)
	        		{
            			if(OnMinLimitReached!=null)
            			{
		    				OnMinLimitReached();
		        		}

		        		Debug.Log("MIN");
		        		minLimitReached = true;
		        		Debug.Log(limit+" "+change+" "+lastAngle);
	        		}
	        		else if (limit == _minLimit && change == PlanetLimit.CHANGE.POSITIVE_TO_NEGATIVE)
	        		{
		        		minLimitReached = false;
		        		touch.FollowFingerFactor = 1;

		        		Debug.Log(limit+" "+change+" "+lastAngle);
        		}
    	}
}
