/*
 * Debug UI behaviour that drives the PersistentDataSystem singleton from buttons and shows lives,
 * the score of "test_Level_01" and the last unblocked level in Text fields. The add and subtract
 * actions write through the singleton and then adjust a local cached copy instead of re-reading
 * it, while the level actions call Refresh to reload all three values. Two coroutines walk 1000
 * level names one physics step at a time: one writes scores, the other reads back those whose
 * score key exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using System.Collections.Generic;

public class PersistentDataSystemTest : MonoBehaviour {
	
	public Text scoreText;
	public Text livesText;
	public Text currentLevelText;
	public Text levelsInfoText;
	int cachedLives;
	int cachedScore;
	string cachedCurrentLevel;

	// Use this for initialization
	void Start () {
		Refresh();
	}
	
	public void AddLive(){
		// The label follows the local counter. SetLives may clamp the stored value, and Refresh
		// re-reads it.
		SingletonGameObject<PersistentDataSystem>.Instance.SetLives(cachedLives+1);
		cachedLives ++;
		refreshLivesText();
	}
	
	public void RestLive(){
		SingletonGameObject<PersistentDataSystem>.Instance.SetLives(cachedLives-1);
		cachedLives --;
		refreshLivesText();
	}
	
	public void AddScore(){
		// Writes through the best-score data object, so the stored score may not follow the local
		// counter.
		SingletonGameObject<PersistentDataSystem>.Instance.SetLevelScore("test_Level_01", cachedScore+1);
		cachedScore ++;
		refreshScoreText();
	}
	
	public void RestScore(){
		SingletonGameObject<PersistentDataSystem>.Instance.SetLevelScore("test_Level_01", cachedScore-1);
		cachedScore --;
		refreshScoreText();
	}
	
	public void SetCurrentLevel1(){
		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon("Level_01");
		Refresh();
	}
	
	public void SetCurrentLevel2(){
		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon("Level_02");
		Refresh();
	}

	public void SetLevelsInfo(){
		StopCoroutine("setLevelsInfo_cor");
		StartCoroutine("setLevelsInfo_cor");
	}

	/// <summary>
	/// Each step writes Level_i a score of 1000000+i and redisplays Level_900's score and stars,
	/// waiting one fixed update per level.
	/// </summary>
	IEnumerator setLevelsInfo_cor(){
		for(int i=0; i < 1000; i++){
			SingletonGameObject<PersistentDataSystem>.Instance.SetLevelScore("Level_"+i,1000000+i);
			int score = SingletonGameObject<PersistentDataSystem>.Instance.GetLevelScore("Level_"+900);
			int stars = SingletonGameObject<PersistentDataSystem>.Instance.GetLevelStars("Level_"+900);
			string infodebug = ("SetLevelsInfo for Level_"+900+" Score: "+ score + " stars: "+stars);
			levelsInfoText.text = infodebug;
			yield return new WaitForFixedUpdate();
		}
		yield break;
	}

	//This func takes a looooooooooot of time to be done!
	public void GetLevelsInfo(){
		StopCoroutine("showLevelsInfo");
		StartCoroutine("showLevelsInfo");
	}


	IEnumerator showLevelsInfo(){
		for(int i=0; i < 1000; i++){
			// Probes the prefix followed by "_Level_" and the index; only levels whose key some
			// provider holds are displayed, and only those steps yield.
			if(SingletonGameObject<PersistentDataSystem>.Instance.Haskey(PersistentDataSystem.key_prefix_levelScore+"_Level_"+i)){
			int score = SingletonGameObject<PersistentDataSystem>.Instance.GetLevelScore("Level_"+i);
			int stars = SingletonGameObject<PersistentDataSystem>.Instance.GetLevelStars("Level_"+i);
			string infodebug = ("GetLevelsInfo for Level_"+i+" Score: "+ score + " stars: "+stars);
			levelsInfoText.text = infodebug;
			yield return new WaitForFixedUpdate();
			}
		}
		yield break;
	}

	/// <summary>
	/// Writes straight to every provider, skipping the best-level merge, so a lower level can
	/// replace a higher stored one.
	/// </summary>
	public void ForceSetCurrentLevel1(){
		//YA QUE TODO ES TRANSPARENTE A LOS PROVIDERS, HACEMOS DIRECTO SET.STRING.
		foreach(DataProviderBase provider in SingletonGameObject<PersistentDataSystem>.Instance.dataProviders){
			provider.setStringValue("TLD_CurrentLevel", "Level_01");
		}
		Refresh();
	}
	
	/// <summary>
	/// Re-reads all three values from the singleton and redraws every label, resyncing the local
	/// caches.
	/// </summary>
	public void Refresh(){
		cachedLives = SingletonGameObject<PersistentDataSystem>.Instance.GetLives();
		cachedScore = SingletonGameObject<PersistentDataSystem>.Instance.GetLevelScore("test_Level_01");
		cachedCurrentLevel = SingletonGameObject<PersistentDataSystem>.Instance.GetLastLevelUnblocked();
		Debug.Log("Refresh cachedScore " +cachedScore);
		refreshLivesText();
		refreshScoreText();
		refreshCurrentLevelText();
	}
	
	private void refreshLivesText(){
		livesText.text = "Lives: " + cachedLives;
	}
	
	private void refreshScoreText(){
		scoreText.text = "Score: " + cachedScore;
	}
	
	private void refreshCurrentLevelText(){
		currentLevelText.text = "CurrentLevel: " + cachedCurrentLevel;
	}
}
