/*
 * Aims a bubble shooter from touch points, previews the shot path with a dotted laser sight, and
 * fires the bullet held in its reload slot. A touch first fixes a hemisphere in SetTouchHemisfere;
 * LookAt, LookDirectlyAt and Shoot then act only while the point stays beyond the cancel radius on
 * that same side, and a point below the body is mirrored through it so the barrel still points
 * upward. DrawLinesData traces the path into bounceDatas with repeated circle casts, and
 * UpdateDots places pooled dots, kept per bubble id, along it. Shoot starts a coroutine that
 * launches selectedBubble, and the bullet's death callback clears waitingForBulletDie to allow the
 * next shot.
 */
using System.Collections.Generic;
using System.Collections;
using ElmeNex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ElmeNex.BubbleShooter{
	public class NewShooter : BubbleShooterMonoBehaviour {
		/// <summary>
		/// Scales manager.rotationSpeed in LookAt, so the per-frame RotateTowards step in degrees
		/// is deltaTime * rotationSpeed * 100.
		/// </summary>
		public const float multiplierForRotationSoftness = 100;
		public UnityEvent OnActivateLaserSight;
		public UnityEvent OnDeactivateLaserSight;

		public bool doingReload = false;
		public NewBulletsProvider bulletsProvider;
		public NewShooterReloadSlot reloadSlot;
		public Transform visual;
		public BSShooterExitScreenAction onExitScreenAction;
		/// <summary>
		/// Last touch point in world space, written by SetTouchHemisfere, LookAt, LookDirectlyAt
		/// and Shoot before DistanceCursorYToBody reads it.
		/// </summary>
		protected Vector3 worldPoint;
		/// <summary>
		/// Once TOP or BOTTOM, SetTouchHemisfere cannot switch it to the other side until
		/// CleanTouchHemisfere resets it to NOT_SET.
		/// </summary>
		public BSShooterTouchHemisfere hemisfere;
		public Transform body = null;
		public NewShootersManager manager;
		public bool isShooting = false;
		public BubbleBullet selectedBubble;
		protected float updatesStep = 0;
		protected LayerMask raycastLM;
		protected List<LaserSightDot> dots;
		protected bool lasersight = false;
		protected float dotTranslation = 0;
		public bool aiming = false; 
		public LaserSightConfigData laserSightConfigData;
		public List<GameObject> ReloadSlotsGraphics = new List<GameObject>();
		/// <summary>
		/// UpdateDots and ClearDots index this by bubble id, so every bubble that can be selected
		/// needs an entry, which ActivateLaserSight creates for each shootable bubble.
		/// </summary>
		protected Dictionary<int,List<LaserSightDot>> laserSightPoolByBubbleId = new Dictionary<int, List<LaserSightDot>> ();
		public bool canShoot = true;
		[Range(0.01f,1)]
		public float shootSpeedRatio = 1;
		public float cooldownTime = 2;
		public float shootInitTime = 0;
		/// <summary>
		/// Set by Shoot and cleared only by stopWaitingForBulletDie when the fired bullet's onDead
		/// event runs; Shoot refuses while it is true.
		/// </summary>
		public bool waitingForBulletDie = false;
		public List<BounceData> bounceDatas = new List<BounceData> ();
        public float speed = 20;
        /// <summary>
        /// Pool whose dots were last drawn; -1 until UpdateDots first draws, and ClearDots hides
        /// only this pool.
        /// </summary>
        protected int lastDotsBubbleId = -1;
		public float shootMaxTime = 1; 
		public Animator anim;
		public AnimationClip shooterAnimationInClip;
		public AnimationClip shooterAnimationOutClip;
		public AnimationClip shooterAnimationIdleClip;
		public AnimationClip shooterAnimationOffClip;
		/// <summary>
		/// Reusable buffers for the non-allocating physics queries: up to 8 colliders overlapping
		/// the cast origin, and only the first circle-cast hit.
		/// </summary>
		protected Collider2D[] collidersOnSource = new Collider2D[8];
		public Vector3 lastPosition = Vector3.zero;
		public float debugLineWidth = 4;
		protected RaycastHit2D[] linesResult = new RaycastHit2D[1];

		protected override void Awake ()
		{
			base.Awake ();
			// DoIn may later replace this copy with its own settings.
			laserSightConfigData = bShooterData.laserSightConfigData;
		}

		protected override void OnEnable(){
			base.OnEnable ();
			raycastLM = main.raysLayerMask;
			ActivateLaserSight ();
			// Removing before adding keeps one subscription when OnEnable runs more than once.
			main.OnFocusDatasDepleted.RemoveListener (OnTurnSolved);
			main.OnFocusDatasDepleted.AddListener (OnTurnSolved);
		}

		protected override void OnDisable(){
			main.OnFocusDatasDepleted.RemoveListener (OnTurnSolved);
			base.OnDisable ();
		}

		protected override void Start (){		
			base.Start();
			bulletsProvider.Init ();
			ActivateReloadSlots (main.shootersReloadSlots);
		}

		/// <summary>
		/// Runs when main's OnFocusDatasDepleted fires, re-checking the loaded bullets and
		/// resyncing selectedBubble.
		/// </summary>
		protected void OnTurnSolved(bool shoots){
			CheckBulletsForImpossibles ();
		}

		public void ActivateLaserSight(){
			lasersight = true;
			laserSightPoolByBubbleId.Clear();
			foreach (BubbleData bData in bShooterData.data) {
				if (bData.canBeShoot) {
					laserSightPoolByBubbleId [bData.id] = new List<LaserSightDot> ();

				}
			}
		}

		public void HideLaserSight(){
			AimingActive (false);
			
		}

		public bool knowsNextBubbleId{
			get{ return bulletsProvider.hasNext; }
		}

		/// <summary>
		/// d is the signed vertical offset of the touch from the body. With cancelRadio 0.5, a
		/// touch 1 unit below gives d = -1, so unless the hemisphere is already TOP it becomes
		/// BOTTOM and aiming turns on; a touch within ±0.5 turns aiming off but leaves the
		/// hemisphere as it was.
		/// </summary>
		public void SetTouchHemisfere(Vector3 wp){
			worldPoint = wp;
			float d = DistanceCursorYToBody (body);
			if (d < -bShooterData.cancelRadio && hemisfere != BSShooterTouchHemisfere.TOP) {
				AimingActive (true);
				hemisfere = BSShooterTouchHemisfere.BOTTOM;
			} else if (d > bShooterData.cancelRadio && hemisfere != BSShooterTouchHemisfere.BOTTOM) {
				AimingActive (true);
				hemisfere = BSShooterTouchHemisfere.TOP;
			} else {
				AimingActive (false);
			}
		}

		/// <summary>
		/// Events fire only on a change of state, so repeated calls with the same value do nothing.
		/// </summary>
		protected void AimingActive(bool v){
			if (aiming != v) {
				aiming = v;
				if (aiming) {
					if (OnActivateLaserSight != null)
						OnActivateLaserSight.Invoke ();
				} else {
					if (OnDeactivateLaserSight != null)
						OnDeactivateLaserSight.Invoke ();
				}

			}
		}

		public void CleanTouchHemisfere(){
			hemisfere = BSShooterTouchHemisfere.NOT_SET;
		}

		/// <summary>
		/// The BeforeInit hook runs before the slot is populated; selectedBubble is then read back
		/// from the slot.
		/// </summary>
		public virtual void Init(){
			BeforeInit ();
			reloadSlot.Populate ();
			selectedBubble = reloadSlot.currentBullet;
		}

		/// <summary>
		/// The dot with up keeps only the vertical part: worldPoint (3,2,0) and item at (1,5,0)
		/// give d = (2,-3,0) and a result of -3, meaning below.
		/// </summary>
		protected float DistanceCursorYToBody(Transform item){
			Vector3 d = worldPoint - item.position;
            return Vector3.Dot(Vector3.up, d);
		}

		/// <summary>
		/// Previously drawn dots are hidden on every call and redrawn only while aiming with the
		/// touch still beyond the cancel radius on its own hemisphere.
		/// </summary>
		public void DrawLinesData()
        {
            if (laserSightConfigData.drawLines)
            {
                ClearDots();
                
                float distance = DistanceCursorYToBody(body);
                bool isUp = distance >= bShooterData.cancelRadio && hemisfere == BSShooterTouchHemisfere.TOP;
                bool isDown = distance <= -bShooterData.cancelRadio && hemisfere == BSShooterTouchHemisfere.BOTTOM;
                if (aiming){
                    if (isUp || isDown)
                    {
                        updateLinesData();
                        UpdateDots();
                    }
                }
            }
		}

		protected void ClearDots(){
			if (lastDotsBubbleId != -1)
            {
				int i = 0;
				List<LaserSightDot> tDots = laserSightPoolByBubbleId [lastDotsBubbleId];
				for (; i < tDots.Count; i++) {
					tDots [i].SetActive (false);
				}
			}
		}

		public void LookAt(Vector3 wp){
			worldPoint = wp;
			float distance = DistanceCursorYToBody (body);
			bool mustReverse = distance < 0;
			// The touch has come back inside the cancel radius or crossed toward the other side,
			// so the current rotation is kept.
			if (distance < bShooterData.cancelRadio && hemisfere == BSShooterTouchHemisfere.TOP || distance > -bShooterData.cancelRadio && hemisfere == BSShooterTouchHemisfere.BOTTOM) {
				return;
			}
			if (mustReverse) { // reverse the point 
				Vector3 vfrom = wp;
				Vector3 vto = body.transform.position;
				Vector3 vSum = Vector3.zero;
				Vector3 vresult = body.transform.position - wp;
				// wp becomes 2 * body - wp, its reflection through the body: body (0,0) and touch
				// (1,-2) give (-1,2).
				wp += vresult * 2;
				if (main.DrawDebug) {
					vSum = wp;
					Debug.DrawLine (vfrom, vto, Color.red, 0.1f);
					Debug.DrawLine (vto, vSum, Color.green, 0.1f);
				}
			}
			// The body rotates only for a mirrored point on a BOTTOM touch or an unmirrored one on
			// a TOP touch.
			if ((mustReverse && hemisfere == BSShooterTouchHemisfere.BOTTOM) || (!mustReverse && hemisfere == BSShooterTouchHemisfere.TOP)) {
				Quaternion tq = Quaternion.LookRotation (body.transform.position - wp, Vector3.forward);
				// Zeroing x and y keeps only the twist about the screen's z axis.
				tq.x = 0;
				tq.y = 0;
				body.transform.localRotation = Quaternion.RotateTowards (body.transform.localRotation, tq, (Time.deltaTime * manager.rotationSpeed * multiplierForRotationSoftness));
				float tz = body.transform.eulerAngles.z;
				// Euler z comes in 0..360; it is mapped to -180..180 and clamped, so 300 becomes
				// -60 and 250 becomes -110, then -70.
				if (tz > 180)
					tz -= 360;
				tz = Mathf.Clamp (tz, -70, 70);
				Vector3 t = body.transform.eulerAngles;
				t.z = tz;
				body.transform.eulerAngles = t;
				                
			}
			// Stores the point after any mirroring, even when no rotation was applied.
			lastPosition = wp;
		}

        /// <summary>
        /// Like LookAt, but the rotation snaps at once instead of easing, and the point is mirrored
        /// only when the hemisphere is BOTTOM.
        /// </summary>
        public void LookDirectlyAt(Vector3 wp)
        {
            worldPoint = wp;
			float distance = DistanceCursorYToBody (body);
			bool mustReverse = distance < 0;
			if (distance < bShooterData.cancelRadio && hemisfere == BSShooterTouchHemisfere.TOP || distance > -bShooterData.cancelRadio && hemisfere == BSShooterTouchHemisfere.BOTTOM){
				return;
			}
			if (mustReverse && hemisfere == BSShooterTouchHemisfere.BOTTOM) { // reverse the point 
				Vector3 vfrom = wp;
				Vector3 vto = body.transform.position;
				Vector3 vSum = Vector3.zero;
				Vector3 vresult = body.transform.position - wp;
				wp += vresult * 2;
				if (main.DrawDebug) {
					vSum = wp;
					Debug.DrawLine (vfrom, vto, Color.red, 0.1f);
					Debug.DrawLine (vto, vSum, Color.green, 0.1f);
				}
			}
			if ((mustReverse && hemisfere == BSShooterTouchHemisfere.BOTTOM) || (!mustReverse && hemisfere == BSShooterTouchHemisfere.TOP)) {
				Quaternion tq = Quaternion.LookRotation (body.transform.position - wp, Vector3.forward);
				tq.x = 0;
				tq.y = 0;
				body.transform.localRotation = tq;
				float tz = body.transform.eulerAngles.z;
				if (tz > 180)
					tz -= 360;
				tz = Mathf.Clamp (tz, -70, 70);
				Vector3 t = body.transform.eulerAngles;
				t.z = tz;
				body.transform.eulerAngles = t;
                
			}
			lastPosition = wp;
		}

		/// <summary>
		/// Traces the bullet's path as nodes: a start node at the body with time 0, then one per
		/// hit at the hit centroid with cumulative distance and time = distance / GetSpeed. Each
		/// cast uses the bullet's circleVirtualRadius and the remaining length distanceDir.
		/// </summary>
		protected void updateLinesData(){	
			if (selectedBubble == null)
				return;
			RaycastHit2D hit;
			Vector3 from = body.transform.position;
			Vector3 dir = body.transform.up;
            Collider2D lastCollider = null;
			float distanceDir = laserSightConfigData.maxLineDistance;
			float draveledDistance = 0;
            float tDrawedTime = 0;
            bounceDatas.Clear();
            bounceDatas.Add(new BounceData(from,0,0,false));
            int hits = 0;
            bool teleporMustEnd = false;
			do{ // if raycast hit a collider as same as Ths collider
                    
				// Colliders overlapping the cast origin are disabled so the cast does not hit what
				// it starts inside; they are re-enabled at the end of each pass.
				int c = Physics2D.OverlapPointNonAlloc (from, collidersOnSource);
				if (c > 0) {
					for (int i = 0; i < c; i++) {
						Collider2D col = collidersOnSource [i];
						col.enabled = false;
					}
				}

				// The collider just hit is disabled only during the cast, so a cast from its
				// centroid cannot hit it again at once.
				if(lastCollider != null){
					lastCollider.enabled = false;
				}
                hits = Physics2D.CircleCastNonAlloc(from,selectedBubble.circleVirtualRadius,dir, linesResult,distanceDir,raycastLM);
                hit = linesResult[0];
				if(lastCollider != null){
					lastCollider.enabled = true;
				}
                Debug.DrawLine(hit.centroid, hit.centroid+(hit.normal*debugLineWidth));
                if (hits > 0 && hit.collider != null) {
					lastCollider = hit.collider;
					from = hit.centroid;					
                    BShooterColliderBase hColBase = hit.collider.GetComponent<BShooterColliderBase>();
					// A collider that triggers turn processing ends the trace: distanceDir 0 adds
					// no tail and teleporMustEnd suppresses the final node.
					if(hColBase != null && hColBase.TriggerTurnProccess) {
						distanceDir = 0;
                        draveledDistance += hit.distance;
                        teleporMustEnd = true;
                        
					}else if (bounceDatas.Count < GetBulletMaxBounces(selectedBubble)){
						hColBase.ProccessLaserSightCollision(ref bounceDatas,ref from,hit.distance / GetSpeed(selectedBubble),hit.distance);
						if (hColBase.IsSolidToBullet) {
							dir = Vector3.Reflect (dir, hit.normal);

                            if (laserSightConfigData.doFixedLenghtOnBounce)
                            {
                                distanceDir = laserSightConfigData.fixedLenghtOnBounce;
                            }
                            else
                            {
                                distanceDir -= hit.distance;
                            }
 
                            draveledDistance += hit.distance;
                        }
                    }else{
                        hColBase.ProccessLaserSightCollision(ref bounceDatas, ref from, hit.distance / GetSpeed(selectedBubble), hit.distance);
                        if (hColBase.IsSolidToBullet) {
							dir = Vector3.Reflect (dir, hit.normal);
							distanceDir -= hit.distance;
							draveledDistance += hit.distance;
						}
					}
                    tDrawedTime = draveledDistance /GetSpeed(selectedBubble);
                    bounceDatas.Add(new BounceData(from,tDrawedTime,draveledDistance,false));
				}
                
                if (c > 0) {
                    for (int i = 0; i < c; i++) {
                        Collider2D col = collidersOnSource [i];
                        col.enabled = true;
                    }
                }
                
            }while(hits > 0 && hit.collider != null && bounceDatas.Count <= GetBulletMaxBounces(selectedBubble));
            // The unused length forms the tail: with maxLineDistance 10 and one solid hit at 4
            // without fixed length, distanceDir is 6 and the final node sits 6 units past the hit,
            // at total distance 10.
            draveledDistance += distanceDir;
            tDrawedTime = draveledDistance / GetSpeed(selectedBubble);
            if (!teleporMustEnd) {
                bounceDatas.Add(new BounceData(from +( dir *distanceDir),tDrawedTime,draveledDistance,false));
            }
		}

		/// <summary>
		/// Places dots at even spacing along the bounce nodes; spacing lerps between the configured
		/// minimum and maximum, so 0.2, 0.6 and ratio 0.5 give 0.4.
		/// </summary>
		protected void UpdateDots(){			
			if (this.manager.shootInProgress)
				return;
			if (selectedBubble == null)
				return;
			dots = laserSightPoolByBubbleId[selectedBubble.bubbleId];

			BounceData lastNode = bounceDatas [0];
			BounceData nextNode = null;
			float distanceBetweenDots = Mathf.Lerp (laserSightConfigData.minDistanceBetweenDots, laserSightConfigData.maxDistanceBetweenDots, bShooterData.ratioDistanceBetweenDots);	
			float dotTorender = distanceBetweenDots;
			Vector3 tWPoint = lastNode.worldPoint;

			// The offset grows each frame and wraps within one spacing, shifting the start of the
			// first segment so the dots appear to crawl along the line.
			dotTranslation += (bShooterData.dotTranslationSpeed * Time.deltaTime);
			if (dotTranslation > distanceBetweenDots) {
				dotTranslation -= distanceBetweenDots;
			}
			for (int i = 1; i < bounceDatas.Count; i++) {
				float measured = 0;
				nextNode = bounceDatas [i];
				tWPoint = lastNode.worldPoint;
				if (i == 1) {
					tWPoint = Vector3.MoveTowards (tWPoint, nextNode.worldPoint, dotTranslation);
				}
				// dotTorender holds the distance still owed to the next dot. With spacing 0.4 on a
				// 1.0 segment, dots land at 0.4 and 0.8; the last 0.2 is carried, so the next
				// segment's first dot sits 0.2 past its start.
				do {					
					measured = Vector3.Distance (tWPoint, nextNode.worldPoint);
					if (dotTorender != distanceBetweenDots) {
						tWPoint = Vector3.MoveTowards (tWPoint, nextNode.worldPoint, dotTorender);
						dotTorender = distanceBetweenDots;
						DrawLaserSightDot (tWPoint, dots);
					} else {
						if (measured < dotTorender) {
							dotTorender -= measured;
						} else {
							tWPoint = Vector3.MoveTowards (tWPoint, nextNode.worldPoint, dotTorender);
							// No dot is placed on a segment that starts at a teleported node.
							if (!lastNode.Teleported) {
								DrawLaserSightDot (tWPoint,dots);						
							}
						}
					}
				} while(measured > distanceBetweenDots);
				lastNode = nextNode;
			}
			lastDotsBubbleId = selectedBubble.bubbleId;
		}

		/// <summary>
		/// Reuses the first inactive dot; otherwise a new one is made from the selected bubble's
		/// dotPrefab and added, so the pool only grows.
		/// </summary>
		protected void DrawLaserSightDot(Vector3 pos,List<LaserSightDot> dots){
			int i = 0;
			LaserSightDot dot = null;
			for (; i < dots.Count; i++) {
				if (!dots [i].active) {
					dot = dots[i];
					dot.SetActive (true);
					break;
				}
			}
			if (dot == null) {
				BubbleData bdbData = main.GetBubbleDataById (this.selectedBubble.bubbleId);
				dot = Instantiate (bdbData.dotPrefab);
				dots.Add (dot);
			}

			dot.transform.SetParent (this.transform);
			dot.transform.position = pos;
		}

		protected int GetBulletMaxBounces(BubbleBullet b){
			if (b.maxBouncesOverride)
				return b.maxBounces;
			return laserSightConfigData.maxBounces;
		}

		public bool Shoot(Vector3 wp){
			// Rejected while a shot runs, with no bullet, within shootMaxTime of the last shot
			// start, or until the last bullet dies.
			if (isShooting || selectedBubble == null || Time.time < shootInitTime + shootMaxTime || waitingForBulletDie) {
				return false;
			}
			worldPoint = wp;
			float distance = DistanceCursorYToBody (body);

			// With cancelRadio 0.5, a TOP touch at distance 0.3 counts as inside the radius, so no
			// shot is fired.
			bool isUp = distance <= bShooterData.cancelRadio && hemisfere == BSShooterTouchHemisfere.TOP;
			bool isDown = distance > -bShooterData.cancelRadio && hemisfere == BSShooterTouchHemisfere.BOTTOM;
			if (isUp || isDown || hemisfere == BSShooterTouchHemisfere.NOT_SET) {
				return false;
			}
			if (!isShooting && canShoot){
				if (manager.shootersActivated) {
					// Both guards are set before the coroutine starts, so a second call in the
					// same frame is refused.
					shootInitTime = Time.time;
					waitingForBulletDie = true;
					manager.BeforeShoot (this);
					StartCoroutine (shooting ());
					LPBulletEffect lpbe = selectedBubble.GetComponent<LPBulletEffect> ();
					if (lpbe != null) {
						lpbe.OnShootStart (this, selectedBubble);
					}
					return true;
				}
			}
			return false;
		}

		protected void stopWaitingForBulletDie(BubbleBullet b){
			b.onDead.RemoveListener (stopWaitingForBulletDie);
			waitingForBulletDie = false;
		}

		/// <summary>
		/// Detaches and launches the bullet from the body's position and rotation, then polls each
		/// frame until the bullet stops shooting or is gone, and finally waits cooldownTime.
		/// </summary>
		protected IEnumerator shooting(){            
			if (selectedBubble != null) {				
				DetachCurrentBullet ();
				manager.OnNewBulletSelected (selectedBubble);
				selectedBubble.BeforeBulletDie.AddListener (InformBulletDie);
			}
			selectedBubble.onDead.AddListener (stopWaitingForBulletDie);
			selectedBubble.Shoot (body.transform.position, body.transform.localRotation,GetSpeed(selectedBubble));
			while (selectedBubble != null && selectedBubble.isShooting ) {
				yield return new WaitForEndOfFrame ();
			}
			yield return new WaitForSeconds(cooldownTime);
		}

        public void DetachCurrentBullet() {
			
			if (selectedBubble != null) {
                // Unparents while keeping the world position, then resets the scale.
                selectedBubble.transform.SetParent(null, true);
                selectedBubble.transform.localScale = Vector3.one;
            }
			
        }

		protected void InformBulletDie(BubbleBullet bullet){
			// Unsubscribes itself so the manager is told only once per bullet.
			bullet.BeforeBulletDie.RemoveListener (InformBulletDie);
			manager.BeforeBulletDie (bullet);
		}

		protected float GetSpeed(BubbleBullet b){
			// For example, minSpeed 10, maxSpeed 30 and shootSpeedRatio 0.5 give 20.
			if (b.speedOverride)
				return Mathf.Lerp (b.minSpeed, b.maxSpeed, shootSpeedRatio);
			// Without a speed override the shooter's own speed is used.
			return speed;
		}

		/// <summary>
		/// Each reload-slot change is followed by reading currentBullet so selectedBubble stays in
		/// sync.
		/// </summary>
		public void Reload(){
			reloadSlot.Pull ();
			selectedBubble = reloadSlot.currentBullet;
		}

		protected void CheckBulletsForImpossibles(){
			reloadSlot.CheckBulletsForImpossibles ();
			selectedBubble = reloadSlot.currentBullet;
		}

        protected void ConfigBullet(BubbleBullet b)
        {
            b.nshooter = this;
            b.transform.SetParent(null);
            b.setPosition(body.position);
        }
		public void Reload(BubbleData forcedBubbleData, int forcedShootsRemaining){
			Reload ();
		}

        public void ReplaceCurrentBullet() {
            reloadSlot.ReplaceCurrentBullet();
            selectedBubble = reloadSlot.currentBullet;
        }

        public void Populate(){
			reloadSlot.Populate ();
			selectedBubble = reloadSlot.currentBullet;
		}

		public override void PrepareForDestroyCurrentGame (){
			base.PrepareForDestroyCurrentGame ();

		}

		public virtual void BeforeReload(){
		}

		public virtual void BeforeInit(){
		
		}

		/// <summary>
		/// Plays the enter clip and informs main; when main's flag is set, the laser config is
		/// replaced with one that draws lines, uses no fixed bounce length, and allows 40 bounces
		/// over 100 units.
		/// </summary>
		public void DoIn(){
			anim.Play (shooterAnimationInClip.name);
			main.HandleShooterIn (this);
			if (main.forceGuillermoRataSinPro) {
				laserSightConfigData = new LaserSightConfigData ();
				laserSightConfigData.doFixedLenghtOnBounce = false; 
				laserSightConfigData.drawLines = true; 
				laserSightConfigData.maxBounces = 40; 
				laserSightConfigData.maxLineDistance = 100; 
			}
				
		}

		public void GoOff(){
			anim.Play(shooterAnimationOffClip.name);
		}

		public void DoOut(){
			anim.Play(shooterAnimationOutClip.name);
			main.HandleShooterOut (this);
		}

		public void GoIdle(){
			anim.Play(shooterAnimationIdleClip.name);
		}

		public void RotateBulletsRight(){
			// The bullet in the last loaded slot is captured before rotating and becomes the
			// current bullet.
			NewShooterReloadSlot sr = reloadSlot.GetLastLoadedReloadSlot();
			BubbleBullet bullet = sr.currentBullet;
			sr.RotateBulletsRight();
			reloadSlot.currentBullet = bullet;
			reloadSlot.ConfigBullet (bullet);
			selectedBubble = reloadSlot.currentBullet;
			main.HandleCurrentShooterBulletChanged (selectedBubble);
		}

		public void RotateBulletsLeft(){
			// The current bullet is captured before rotating and moved into the last loaded slot.
			BubbleBullet bullet = reloadSlot.currentBullet;
			reloadSlot.RotateBulletsLeft ();
			NewShooterReloadSlot sr = reloadSlot.GetLastLoadedReloadSlot ();
			sr.currentBullet = bullet;
			sr.ConfigBullet (bullet);
			selectedBubble = reloadSlot.currentBullet;
			main.HandleCurrentShooterBulletChanged (selectedBubble);

		}

		/// <summary>
		/// Graphics with index below r are shown: r = 2 with four graphics leaves the first two
		/// visible.
		/// </summary>
		public void ActivateReloadSlots(int r){
			reloadSlot.Activate (r);
			for (int i = 0; i < ReloadSlotsGraphics.Count; i++) {
				ReloadSlotsGraphics[i].SetActive(i < r);
			}

		}

		public int populatedSlots{
			get {
				return reloadSlot.populatedSlots ();
			}
		}

	}
}
