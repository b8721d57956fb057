/*
 * Hex grid that spins its Rigidbody2D when hit. CollidedNew sets speed and direction, either from
 * the hit bubble's own override or from the bullet's angle and distance to the grid centre.
 * FixedUpdate then turns the body by currentSpeed degrees per physics step while Friction decays
 * the speed.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;

public class HexGridRotator : HexGrid {

	public enum DIRECTION {NONE,LEFT,RIGHT}
	public enum NORMALDIRECTION {NONE,UP,DOWN}

	public float RotationPower=3;

	public NORMALDIRECTION NormalDirection;
	public DIRECTION MovementDirection;

	public AnimationCurve RotationPerAngle;
	public AnimationCurve SpeedPerDistance;

	public float NormalizeDistance=16;
	public float Speed=10;

	public float currentSpeed;
	public float Friction=0.96f;

	protected override void Awake ()
	{
		base.Awake ();
		blockMovement = true;
	}

	// Use this for initialization
	protected override void Start () {
		base.Start ();

	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
	}

	// The turn is made on each physics step, as the friction is, so it does not depend on the frame rate.
	protected override void FixedUpdate(){
		base.FixedUpdate ();
		// No rotation while the time scale is exactly 0 or 0.0001, though the speed still decays
		// below.
		if((Time.timeScale!=0)&&(Time.timeScale!=0.0001f)){
			if(currentSpeed>0){
				float dirMultiplier = 0;
				switch(MovementDirection){
				case DIRECTION.LEFT:
					// LEFT gives +1 under DOWN and -1 otherwise, RIGHT is the reverse, and NONE
					// leaves 0, so there is no turn.
					dirMultiplier = (NormalDirection == NORMALDIRECTION.DOWN ? 1 : -1);
					break;
				case DIRECTION.RIGHT:
					dirMultiplier = (NormalDirection == NORMALDIRECTION.DOWN ? -1 : 1);
					break;
				}
				// Example: rotation 30 with RIGHT, UP and speed 2 gives 32; the next step uses 2 ×
				// 0.96 = 1.92.
				float angle = GetComponent<Rigidbody2D>().rotation + dirMultiplier*currentSpeed;

				GetComponent<Rigidbody2D>().MoveRotation(angle);
			}
		}
		currentSpeed*=Friction;
	}

	public override void CollidedNew (BubbleBullet bullet, Bubble bubble,RaycastHit2D collision)
	{
		if(bubble!=null && bubble.overridesHexGridRotation){
			currentSpeed = bubble.hexGridRotationValue;
			MovementDirection = bubble.hexGridRotationDirection;
		}
		else{
			Vector3 bulletDir = bullet.direction;
			Vector3 pos = myTransform.position - bubble.transform.position;
			
			pos.z=0;
			Vector3 myCross = Vector3.Cross(bulletDir,pos);
			
			// Example: a bullet moving straight up, with the grid centre one unit to the right of
			// the bubble, gives a cross z of -1 and so LEFT.
			if(myCross.z >= 0){
				MovementDirection = DIRECTION.RIGHT;
			}
			else {
				MovementDirection = DIRECTION.LEFT;
			}
			
			float angle = Vector3.Angle(pos,bulletDir);
			float normAngle = angle/180;
			float distanceMagnitude = pos.magnitude;
			
			float normMagDist = distanceMagnitude/NormalizeDistance;
			
			// Example: a 90° hit at distance 8 with NormalizeDistance 16 evaluates both curves at
			// 0.5, and their product is scaled by RotationPower.
			float totalPower = RotationPower*SpeedPerDistance.Evaluate(normMagDist)*RotationPerAngle.Evaluate(normAngle);
			currentSpeed = totalPower;
		}
	}

	public override void SetCurrentSpeed(float s, DIRECTION dir){
		currentSpeed = s;
		MovementDirection = dir;
	}
	
	protected override void OnDisable(){
		base.OnDisable ();

	}

	protected override void InitialVariablesAssignment(){
		base.InitialVariablesAssignment ();
	}

	protected override void OnDestroy(){
		base.OnDestroy ();
	}

	protected override void OnEnable(){
		base.OnEnable ();
	}
}
