/*
 * Turns vertical drags into rotation about the X axis. Each move casts rays at the screen's
 * horizontal centre onto the "Cylinder" layer. The angle between the new and previous hit points
 * around this object becomes diff, which is added to target. FixedUpdate first raises OnPreUpdate,
 * where LimitController adjusts target, diff and FollowFingerFactor, then slerps toward target.
 * After release, diff keeps turning the target and decays by resistence each step, giving inertia.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

public class TouchRotator : BubbleShooterMonoBehaviour {
    	public Camera Camera3d;
    	/// <summary>
    	/// Degrees about X added to target per drag move or per released physics step.
    	/// </summary>
    	public float diff;
    	public float interpolationFactor = 10f;
    	public float forceFactor = 5;
    	public float inertiaMultiplier = 0.5f;
    	public float maxInertia = 1;
    	public float resistence = 0.98f;
    	/// <summary>
    	/// LimitController sets this between 0 and 1 to damp dragging near a stop.
    	/// </summary>
    	public float FollowFingerFactor = 1;

    	public AnimationCurve LimitResistenceCurve;

    	public event System.Action<TouchRotator> OnPreUpdate;

    	public bool pressed = false;

    	protected Vector3 rotationAxis = Vector3.right;

    	protected bool drag = false;
    	protected bool dragging = false;
    	protected Vector2 lastpos = Vector2.zero;
    	protected Vector2 cpos = Vector2.zero;

    	public Transform LimitForward;
    	public Transform LimitBackward;

    	public float LimitResistence = 1;
    	public Quaternion target;


    	protected override void Start () {
        		base.Start();
    	}

    	protected void BindKeys()
    	{
        		// These subscription names must match the ones OnDisable unsubscribes.
        		inputManager.Subscribe("spinMDown", InputMouseType.MouseDown, InputPriority.VERY_LOW, handleMouseDown, this.OnCancel);
        		inputManager.Subscribe("spinMMove", InputMouseType.MouseMove, InputPriority.VERY_LOW, handleMouseMove, this.OnCancel);
        		inputManager.Subscribe("spinMUP", InputMouseType.MouseUp, InputPriority.VERY_LOW, handleMouseUp, this.OnCancel);
    	}

    	protected override void OnEnable()
    	{
        		base.OnEnable();
        		BindKeys();
    	}

    	protected void OnCancel()
    	{
        		pressed = false;
        		diff = 0;
    	}

    	protected override void OnDisable()
    	{
        		base.OnDisable();

        		// Skips unsubscribing when the input manager singleton no longer exists.
        		if (SingletonGameObject<BSInputManager>.exists)
        		{
            			inputManager.UnSubscribe("spinMDown");
            			inputManager.UnSubscribe("spinMMove");
            			inputManager.UnSubscribe("spinMUP");
        		}
    	}


    	bool lastCollide;
    	protected override void Awake()
    	{
        		// Starting target at the current rotation keeps the first slerp from jumping.
        		target = transform.rotation;
        		base.Awake();
    	}

    	void handleMouseDown(InputData id, Vector2 position)
    	{
        		// A second press while held is ignored.
        		if(pressed)
        		{
            			return;
        		}

        		cpos = Input.mousePosition;
        		// Fixing x at the screen centre means only vertical movement matters.
        		cpos.x = Camera3d.pixelWidth/2f;
        		lastpos = cpos;
        		pressed = true;

        		lastpos.x = cpos.x;
        		lastRay = Camera3d.ScreenPointToRay(lastpos);

        		diff = 0;

        		target = transform.rotation;
    	}

    	Ray lastRay = new Ray();
    	void handleMouseMove(InputData id, Vector2 position)
    	{
        		bool moving = false;

        		// Moves count only while a touch is down; mouse movement alone reports touchCount
        		// 0.
        		moving = (Input.touchCount > 0);

        		if (pressed && moving)
        		{
            			// Limit drag to y axis
            			cpos = Input.mousePosition;
            			cpos.x = Camera3d.pixelWidth/2f;
            			lastpos.x = cpos.x;

            			// If there's enough vertical separation... do it
            			if (Mathf.Abs(lastpos.y - cpos.y) > 0.1f)
            			{
                			Ray ray = Camera3d.ScreenPointToRay(cpos);

                			Debug.DrawRay(ray.origin, 100 * ray.direction, Color.red, 1, false);

               	 		RaycastHit hit;
                			RaycastHit oldHit;
                			int cylinderMask = 1 << LayerMask.NameToLayer("Cylinder");
                			bool currentRayHits = Physics.Raycast(ray, out hit, 40, cylinderMask);
                			bool lastRayHits = Physics.Raycast(lastRay, out oldHit, 40, cylinderMask);

                			// The first hit after misses only re-anchors lastRay, so no rotation
                			// is measured from a missed ray.
                			if (currentRayHits && !lastRayHits)
                			{
                    				lastRay = ray;
                    				return;
                			}

                			if (currentRayHits && lastRayHits && oldHit.collider == hit.collider)
                			{
                    				Vector3 vec1 = hit.point - transform.position;
                    				Vector3 vec2 = oldHit.point - transform.position;

                    				// The X part of the cross product gives the turn direction,
                    				// and Vector3.Angle gives the size.
                    				float sign = -Mathf.Sign(Vector3.Cross(vec2, vec1).x);

                    				float angle = sign * Vector3.Angle(vec2, vec1);

                    				// Hits 2° apart with forceFactor 5 and FollowFingerFactor 1
                    				// give a diff of ±10.
                    				diff = (forceFactor * angle) * FollowFingerFactor;
                    				target *= Quaternion.Euler(new Vector3(diff, 0, 0));
                    				lastRay = ray;
                    				lastCollide = true;
                			}
					else
					{
						lastCollide = false;
					}
            			}
				else if(lastCollide)
				{
					// A tiny vertical move right after a hit stops the rotation.
					diff = 0;
				}

            			lastpos.y = cpos.y;
        		}
    	}
    	void handleMouseUp(InputData id, Vector2 position)
    	{
        		// With diff 8, inertiaMultiplier 0.5 and maxInertia 1: 8 becomes 4, is clamped to
        		// 1, and the sign is restored.
        		diff *= inertiaMultiplier;
        		float sign = Mathf.Sign(diff);
        		diff = Mathf.Clamp(Mathf.Abs(diff), 0, maxInertia);
        		diff *= sign;
        		LimitResistence = 1;
        		pressed = false;
    	}

    	void FixedUpdate()
    	{
        		if(OnPreUpdate!=null)
        		{
		    			OnPreUpdate(this);
		}

        		if(!pressed) 
        		{
            			// With resistence 0.98, diff falls to about 36% after 50 steps.
            			diff *= resistence;
            			target *= Quaternion.Euler(new Vector3(diff, 0, 0));
            			// Released rotation slerps twice as fast: interpolationFactor 10 at a 0.02
            			// s step gives t = 0.4, against 0.2 while held.
            			transform.rotation = Quaternion.Slerp(transform.rotation, target, interpolationFactor * 2 * Time.fixedDeltaTime * LimitResistence);
        		}
			else
		 	{
            			transform.rotation = Quaternion.Slerp(transform.rotation, target, interpolationFactor * Time.fixedDeltaTime * LimitResistence);
        		}
    	}
}
