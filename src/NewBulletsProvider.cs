/*
 * Chooses the bubble id each shot receives and counts the shots left. Queued ids in nextBullets
 * come first; otherwise a random id comes from main, and IsValid, with validations on, rejects an
 * id that has already come twice in a row.
 */
using ElmeNex;
using ElmeNex.BubbleShooter;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class NewBulletsProvider : BubbleShooterMonoBehaviour {
	public bool unlimitedBullets;
	public int bullets = 10;
	public int lastBubbleId = -1;
	public int lastBubbleIdAmmout = 0;
	public List<int> nextBullets = new List<int>();
	public bool validations = true;

	public void Init(){
		if (gameConditionsManager.hasBulletsLimitCondition)
			this.bullets = gameConditionsManager.shotsRemaining;
		else
        {
			// Consume still subtracts from int.MaxValue; the flag keeps GetNextBulletID working.
			this.bullets = int.MaxValue;
			this.unlimitedBullets = true;
        }
	}

	public void SetRemainingBullets(int tBullets){
		this.bullets = tBullets;
		this.unlimitedBullets = false;
	}

	public int GetNextBulletID(){
		return GetNextBulletID(false);
	}

	/// <summary>
	/// Returns -1 once the bullets run out, unless the count is unlimited or limits are ignored.
	/// </summary>
	public int GetNextBulletID(bool ignoreLimits){
		if (bullets > 0 || unlimitedBullets || ignoreLimits) {
			if(nextBullets.Count > 0){
				int id = nextBullets[0];
				nextBullets.RemoveAt(0);
				// A queued id resets the repeat tracking.
				lastBubbleId = -1;
				lastBubbleIdAmmout = 0;
				return id;
			} 
			int item = GetNextBubble();
			// Ids 3 then 3 leave the count at 1, so IsValid(3) then returns false.
			if(lastBubbleId == item){
				lastBubbleIdAmmout++;
			}else{
				lastBubbleId = item;
				lastBubbleIdAmmout = 0;
			}

			return item;
		}
		return -1;
	}

	protected int GetNextBubble(){
		main.CalculateBubblesIdsInScene ();
    
		// The level draw is used first; if it gives nothing, setup draws repeat until valid or
		// null, and an invalid level draw falls back to scanning the in-scene id lists.
		BubbleData db = main.GetRandomBulletDataFromLevel (true, null);
		if(db == null){
			bool valid = false;
			do {
				db = main.GetRandomBulletDataFromLevelSetup (true,null);
				valid = db == null || (validations ? IsValid (db.id) : true);
			} while (db != null && !valid);
		}else {
			bool valid = validations ? IsValid (db.id) : true;
			if (!valid) {
				int i;
				for (i = 0; i < main.baseBubblesIdsInScene.Count; i++) {
					if (IsValid (main.baseBubblesIdsInScene [i])) {
						db = main.GetBubbleDataById (main.baseBubblesIdsInScene [i]);
						valid = true;
						break;
					}
				}

				if (!valid) {
					for (i = 0; i < main.baseBubblesIdsInSceneSetup.Count; i++) {
						if (IsValid (main.baseBubblesIdsInSceneSetup [i])) {
							db = main.GetBubbleDataById (main.baseBubblesIdsInSceneSetup [i]);
							valid = true;
							break;
						}
					}
					if (!valid)
						db = null;
				}
			}
		}

		return db != null ? db.id : -1;
	}

	public void addFirst(int bubbleId){
		this.nextBullets.Insert (0,bubbleId);
	}

	public bool hasNext{
		get{ return bullets > 0;}
	}

	public void Consume(BubbleBullet bullet){
		BubbleData db = main.GetBubbleDataById (bullet.bubbleId);
		Consume (db.shotsConsumed);
	}

	public void Consume(BubbleData bubbleData){
		Consume (bubbleData.shotsConsumed);
	}

	public void Consume(int num){
		// The count can go below zero; hasNext then reports false.
		bullets = bullets - num;
	}

	protected bool IsValid(int bubbleId){
		if (lastBubbleId == -1) {
			return true;
		}

		if (lastBubbleId == bubbleId && lastBubbleIdAmmout > 0) {
			return false;
		}

		return true;
	}

}
