/*
 * Keeps the set of this grid's bubbles that are inside the viewport and, before each turn, tests
 * each of them for overlap with bubbles of other hex grids, destroying the overlapping ones out of
 * turn. Init runs once when the game is ready to start. It seeds the set and subscribes to each
 * bubble's viewport and pool events, and BubbleDead undoes those subscriptions. CheckCollisions is
 * hooked to OnBeforeTurn in OnEnable but does nothing until Init has set started.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElmeNex.BubbleShooter {
	public class HexGridCollisionHandler : BubbleShooterMonoBehaviour {
		public HexGrid hexGrid;
		
		public bool started;

		public HashSet<Bubble> bubblesInsideColliderAndViewport = new HashSet<Bubble>();
		public HashSet<Bubble> bubblesToDestroy = new HashSet<Bubble>();

		public Rect viewport = new Rect(0,0,1,1);

		private int rayLayer = -1;

		/// <summary>
		/// Shared hit buffer: OverlapCircleNonAlloc writes at most six colliders into it, and any
		/// further hits of one query are not reported.
		/// </summary>
		protected Collider2D[] cResults = new Collider2D[6];

		protected override void Awake(){
			base.Awake();

			rayLayer = LayerMask.GetMask(LayerMask.LayerToName(main.RaysLayer));
		}

		protected override void OnEnable(){
			main.OnBubbleGameStartReady.AddListener(Init);
			main.turnsProvider.OnBeforeTurn.AddListener(CheckCollisions);
			base.OnEnable();
		}

		protected void Init(){
			main.OnBubbleGameStartReady.RemoveListener(Init);

			foreach(Bubble b in hexGrid.bubbles){
				// Bubbles already inside the viewport are added now; later changes arrive through
				// the two events subscribed below.
				if(b.insideViewport){
					BubbleEnterViewport(b);
				}

				b.OnBubbleToPool.AddListener(BubbleDead);

				b.OnEnterViewport+=BubbleEnterViewport;
				b.OnExitViewport+=BubbleExitViewport;
			}

			started=true;
		}

		protected void BubbleDead(Bubble b){
			if(b != null){
				b.OnBubbleToPool.RemoveListener(BubbleDead);

				b.OnEnterViewport-=BubbleEnterViewport;
				b.OnExitViewport-=BubbleExitViewport;

				if(bubblesInsideColliderAndViewport.Contains(b)){
					bubblesInsideColliderAndViewport.Remove(b);
				}
			}
		}

		protected override void OnDestroy () {
			main.OnBubbleGameStartReady.RemoveListener(Init);
			main.turnsProvider.OnBeforeTurn.RemoveListener(CheckCollisions);
			base.OnDestroy ();
		}

		protected void BubbleExitViewport(Bubble b){
			bubblesInsideColliderAndViewport.Remove(b);
		}

		protected void BubbleEnterViewport(Bubble b){
			bubblesInsideColliderAndViewport.Add(b);
		}

		public void CheckCollisions(){
			int originalLayer = -1;
			
			if(started){
				foreach(Bubble b in bubblesInsideColliderAndViewport){
					if(b.bubbleState==BubbleState.NORMAL){
						originalLayer = b.gameObject.layer;
						// Layer 0 during the query keeps the bubble's own collider out of the
						// result unless layer 0 is in rayLayer; the original layer is put back
						// after its hits are handled.
						b.gameObject.layer = 0;
						int hitCount = Physics2D.OverlapCircleNonAlloc(b.transform.position,(b.GetComponent<Collider2D>() as CircleCollider2D).radius,cResults,rayLayer);

						if(hitCount>0){
							for(int i=0; i<hitCount; i++){
								Bubble otherBubble = cResults[i].GetComponent<Collider2D>().GetComponent<Bubble>();

								// A hit counts only between two live NORMAL bubbles of different
								// grids, and only when the other bubble accepts being overlapped
								// by this bubble's id; this bubble is added too only if the
								// reverse check also passes.
								if(otherBubble!=null && otherBubble.hexGrid!=null && !otherBubble.isDead && 
									otherBubble!=b && 
									b.hexGrid!=null && !b.isDead && 
									otherBubble.hexGrid!=b.hexGrid && 
									otherBubble.bubbleState == BubbleState.NORMAL && 
									otherBubble.CanBeOverlapped(b.bubbleId)){

									bubblesToDestroy.Add(otherBubble);
									
									if(b.CanBeOverlapped(otherBubble.bubbleId)){
										bubblesToDestroy.Add(b);
									}
								}
							}
						}

						b.gameObject.layer = originalLayer;
					}
				}

				if(bubblesToDestroy.Count>0){
					FocusData focus = null;
					foreach(Bubble bb in bubblesToDestroy){
						// The first bubble creates one focus at its new hex coordinate, and every
						// later one is forced to match next turn against that same focus.
						if(focus == null){
							focus = main.turnsProvider.CreateFocusOnHexCoord(bb.hexGrid,bb.newHexCoord,true,"hexGridCollisionHandler",
								true);
						}
						else {
							main.turnsProvider.ForceMatchNextTurn(focus,bb);
						}
						
						main.HandleBubbleDestroyedOutOfTurn(bb.hexGrid,bb.bubbleId);
						// The removal happens here, after the loop over this set has finished, so
						// the set is not changed while it is being enumerated.
						bubblesInsideColliderAndViewport.Remove(bb);
					}
					
					bubblesToDestroy.Clear();
				}
			}
		}

		protected override void OnDisable () {
			base.OnDisable ();
		}
	}
}
