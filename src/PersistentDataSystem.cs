/*
 * Singleton that owns the data providers (player prefs first, OS remote storage second) and one
 * persistent-data object per saved value. It exposes typed getters and setters for lives, coins,
 * level progress, scores, stars, boosters, unlockables, tutorials and sound flags. Initialize
 * builds the providers before the data objects, which read the provider list, then requests a
 * remote refresh and subscribes to the bubble game's start, win, lose and finish events. Whether a
 * level is blocked is not stored: it is derived from the best level won, whose next level is the
 * last unblocked one, and unlockable items are recomputed from that. Remote results come back
 * through remoteStorageCallback, the better-value coroutine or the external-change handler, and
 * each of them may reconcile values and recompute unlocks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using System;

public class PersistentDataSystem : SingletonGameObject<PersistentDataSystem> {
	//PERSISTENCE
	protected RemoteStorageState _remoteStorageState = RemoteStorageState.Error;
	public DataProviderPlayerPrefs playerPrefsDataProvider;
	public DataProviderOSRemote OSRemoteDataProvider;
	public DataRegisterParse parseDataRegister;
	public GameLevelsData gameLevelsData;

	/// <summary>
	/// Filled in Initialize. Order matters: PersistentDataBestLevelWon.getBetterValue starts from
	/// index 0, so on equal ranks the player prefs copy wins.
	/// </summary>
	public List<DataProviderBase> dataProviders = new List<DataProviderBase>();

	/// <summary>Repositories
	/// <para>For now we define the datas here and will be moved into other repositories as separated mds'</para>
	protected PersistentDataIntLocal livesData;
	protected PersistentDataIntLocal currencyData;
	protected PersistentDataBestLevelWon bestLevelWonData;
	protected PersistentDataStringLocal lastLevelPlayedData;
	protected PersistentDataStringLocal playerDimensionData;
	protected PersistentDataIntBetterHigh scoreLevelData;
	protected PersistentDataIntLocalParamKey localIntParamKeyData;
	protected PersistentDataBoolLocalKeyParam localBoolParamKeyData;
	protected PersistentDataBoolKeyParam remoteBoolParamKeyData;
	///</summary>

	protected PersistentDataDoubleLocal			lastSignRewardTime;
	protected PersistentDataIntLocal			currSignRewardID;
	protected PersistentDataIntBetterHigh       starsRewardLevelData;

	/// <summary>
	/// Held only in this field and never written to a provider; losses increment it and
	/// ResetTimesLostSinceLastVideo zeroes it.
	/// </summary>
	protected int timesLostSinceLastVideo = 0;

	/// <summary>
	/// One-shot callback: remoteStorageCallback invokes it once and then clears it.
	/// </summary>
	protected System.Action<bool> refreshExternalCallback = null;

	//EVENT HANDLING
	/////////////////////
	protected PersistentDataSystemState _state;
	/// <summary>
	/// Cleared when a game starts, and set after a win only if that win moved the last unblocked
	/// level.
	/// </summary>
	public bool IsNewTheUnblockedLevel;
	/// <summary>
	/// Invoked with the previous and the clamped new lives value after the value is stored.
	/// </summary>
	public System.Action<int, int> OnLivesValueChange;

	//constants definition
	protected static readonly string key_currentLevel = "TLD_CurrentLevel";
	protected static readonly string key_lastLevelPlayed = "TLD_LastLevelPlayed";
	protected static readonly string key_lives = "TLD_Lives";
	protected static readonly string key_currency = "TLD_Currency";
	protected static readonly string key_playerDimension = "TLD_Player_Dimension";
	protected static readonly string key_timesLostSinceLastVideo = "TLD_TimesLostSinceLastVideo";
	public static readonly string key_soundMuted = "TLD_SoundMuted";
	protected static readonly string key_lastSignRewardTime = "TLD_LastSignRewardTime";
	protected static readonly string key_currSignRewardID = "TLD_CurrSignRewardID";
	protected static readonly string key_starsRewardLevelData = "TLD_StarsRewardLevelData";

	/// <summary>
	/// Prefixes are joined with a level, item or other suffix to form per-entry keys; the refresh
	/// coroutine and the external-change handler recognise score keys with Contains on
	/// key_prefix_levelScore.
	/// </summary>
	public static readonly string key_prefix_levelScore = "TLD_Score";
	public static readonly string key_prefix_levelStars = "TLD_Stars";
	public static readonly string key_prefix_levelTries = "TLD_Tries";
	public static readonly string key_prefix_unlockableItem = "TLD_UnlockableItem";

	public bool videoEnabledForFirsTime = true;

	//------------------------------
	//  DATA FIELDS PROPERTIES 
	//------------------------------
	public RemoteStorageState remoteStorageState{
		get{
			return _remoteStorageState;
		}
	}
	public PersistentDataSystemState stateSystem{
		get{
			return _state;
		}
	}

	/// <summary>
	/// An unknown name or index yields null data, which the overload below reports as blocked.
	/// </summary>
	public bool IsLevelBlocked(string name){
		return IsLevelBlocked(gameLevelsData.getLevelDataByName(name));
	}

	public bool IsLevelBlocked(int index){
		return IsLevelBlocked(gameLevelsData.getDataByIndex(index));
	}

	/// <summary>
	/// Compares the level's progressValue with that of the last unblocked level (0 if that name is
	/// unknown). Example: last unblocked progress 5 gives progress 3 → not blocked, 5 → not
	/// blocked, 6 → blocked. A progress of 0 is never blocked, and null data is always blocked.
	/// </summary>
	public bool IsLevelBlocked(GameLevelData data){		
		bool result = true;
		if(data != null){
			//it is blocked by default, so it will only return false 
			//if its progressValue is lower or equal than the last unblocked one

			int dataProgress = data.progressValue;
			string lastUnblockedDataName = GetLastLevelUnblocked();
			GameLevelData lastUnblockedData = gameLevelsData.getLevelDataByName(lastUnblockedDataName);
			int unblockedProgress = (lastUnblockedData == null)? 0: lastUnblockedData.progressValue;

			if(dataProgress == 0) return false;  //dataProgress cannot be 0

			result = (dataProgress <= unblockedProgress)? false: true;
		}
		return result;
	}
	
	/// <summary>
	/// Providers must be created and listed before the data objects, whose constructors read
	/// dataProviders and gameLevelsData from this singleton.
	/// </summary>
	public override void Initialize(){
		//init providers
		_state = PersistentDataSystemState.Initializing;
		playerPrefsDataProvider = new DataProviderPlayerPrefs();
		OSRemoteDataProvider = new DataProviderOSRemote();
		parseDataRegister = new DataRegisterParse();

		dataProviders.Add(playerPrefsDataProvider);
		dataProviders.Add(OSRemoteDataProvider);

		//init local data
		livesData = new PersistentDataIntLocal(key_lives);
		currencyData = new PersistentDataIntLocal(key_currency);
		bestLevelWonData = new PersistentDataBestLevelWon(key_currentLevel);
		scoreLevelData = new PersistentDataIntBetterHigh(key_prefix_levelScore);
		localIntParamKeyData = new PersistentDataIntLocalParamKey();
		localBoolParamKeyData = new PersistentDataBoolLocalKeyParam();
		lastLevelPlayedData = new PersistentDataStringLocal(key_lastLevelPlayed);
		playerDimensionData = new PersistentDataStringLocal(key_playerDimension);

		//init remote data
		remoteBoolParamKeyData = new PersistentDataBoolKeyParam();

		lastSignRewardTime = new PersistentDataDoubleLocal( key_lastSignRewardTime );
		currSignRewardID = new PersistentDataIntLocal( key_currSignRewardID );
		starsRewardLevelData = new PersistentDataIntBetterHigh( key_starsRewardLevelData );

		// The result arrives asynchronously in remoteStorageCallback, which sets _state and
		// recomputes unlocks.
		OSRemoteDataProvider.refreshOSStorageData(remoteStorageCallback);

		SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.AddListener(handleOnBubbleGameStarted);
		SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameWin.AddListener(handleOnBubbleGameWon);
		SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameLose.AddListener(HandleOnBubbleGameLose);
		SingletonGameObject<BubbleShooter>.Instance.OnGameplayFinishEvent.AddListener (HandleOnBubbleGamePlayFinished);

	}

	/// <summary>
	/// After two seconds, turns a still-Error remote state into NotLogged; any other state is left
	/// alone.
	/// </summary>
	IEnumerator WaitTimeToDeclareICloudAsUnlogged(){
		yield return new WaitForSeconds(2.0f);
		if(_remoteStorageState == RemoteStorageState.Error){
			_remoteStorageState = RemoteStorageState.NotLogged;
		}
		yield break;
	}
	

	protected override void  OnDisable() {
		base.OnDisable();
		// Listeners are removed only while the BubbleShooter singleton still exists.
		if (SingletonGameObject<BubbleShooter>.exists){
			SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.RemoveListener(handleOnBubbleGameStarted);
			SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameWin.RemoveListener(handleOnBubbleGameWon);
			SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameLose.RemoveListener(HandleOnBubbleGameLose);
			SingletonGameObject<BubbleShooter>.Instance.OnGameplayFinishEvent.RemoveListener (HandleOnBubbleGamePlayFinished);
		}
	}
	
	protected void handleOnBubbleGameStarted(){
		string levelName = SingletonGameObject<BubbleShooter>.Instance.levelFileName;
		IsNewTheUnblockedLevel = false;

		SingletonGameObject<PersistentDataSystem>.Instance.SetLastLevelPlayed(levelName);
		AnalyticsManager.LevelStarted (levelName);
		AnalyticsManager.StartGame ();
		AnalyticsManager.MovesAtStartOfGame (SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.shotsRemaining);
	}
	
	/// <summary>
	/// The last unblocked level is read before the win is saved so the comparison after
	/// SetBetterLevelWon can tell whether a new level opened.
	/// </summary>
	protected void handleOnBubbleGameWon(){

		string previousLevelUnblocked = GetLastLevelUnblocked();
		string levelName = SingletonGameObject<BubbleShooter>.Instance.levelFileName;

		SingletonGameObject<PersistentDataSystem>.Instance.SetBetterLevelWon(levelName);
		IsNewTheUnblockedLevel = (GetLastLevelUnblocked() != previousLevelUnblocked);
		GameLevelData levelData = gameLevelsData.getLevelDataByName (levelName);
		if (levelData != null) {
				SingletonGameObject<ManagerAchievements>.Instance.ReportLevelProgressAchievement (levelData.progressValue);
				}
	}
	
	void HandleOnBubbleGameLose (GameConditionData obj)
	{
		int score = SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.score;
		string levelName = SingletonGameObject<BubbleShooter>.Instance.levelFileName;


	}

	/// <summary>
	/// Runs on both wins and losses. Only losses advance the counter, and analytics are reported
	/// for both outcomes.
	/// </summary>
	void HandleOnBubbleGamePlayFinished (bool won, int score)
	{
		//we cant put this in the OnlyLoseListener because of other flows, like reseting lives when the player wins

        if (!won)
        {
            timesLostSinceLastVideo++;
        }

		// ANALYTICS
		PersistentDataSystem data = SingletonGameObject<PersistentDataSystem>.Instance;
		string levelName = SingletonGameObject<BubbleShooter>.Instance.levelFileName;
		int highestScore = data.GetLevelScore(levelName);
		// A stored score of 0 on a win is taken to mean this is the first victory in the level.
		if (won && highestScore == 0) {
				// player got the first victory in this level
				int tries =  data.GetTriesForLevel(levelName);
				AnalyticsManager.TriesBeforeFirstVictory (levelName, tries);
				}
		if (won)
			AnalyticsManager.LevelCompleted (levelName, score);
		int movesLeftover = SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.shotsRemaining;
		AnalyticsManager.MovesLeftover (movesLeftover);

	}


	/// <summary>
	/// Only a finished refresh updates _state and recomputes unlocks; Error and Updating states
	/// leave _state unchanged. The external callback fires in both cases and is then cleared, so
	/// each RefreshRemoteStorages call gets one answer.
	/// </summary>
	protected void remoteStorageCallback(bool finished){
		if(finished){
			//here we have to check and refresh our dataproviders
			switch(OSRemoteDataProvider.currentState){
				case RemoteStorageState.NotLogged:
					_state = PersistentDataSystemState.OnlyLocal;
				break;
				case RemoteStorageState.Loading:
					//for testing
					_state = PersistentDataSystemState.OnlyLocal;
				break;
				case RemoteStorageState.Ready:
					_state = PersistentDataSystemState.FullyReady;
				break;
			}
			recalculateUnblockedItems(false);
		}
		if(refreshExternalCallback != null){
			refreshExternalCallback(finished);
			refreshExternalCallback = null;
		}
	}
	
	
	//#####################
	// GENERIC INTERFACE
	//#####################
	public bool Haskey(string key){
		// True if any provider holds the key, checked in list order.
		for(int i = 0; i < dataProviders.Count; i++){
			if(dataProviders[i].HasKey(key)) return true;
		}
		return false;
	}
	//#####################
	
	
	// LIVES
	public int GetLives(){
		return livesData.getValue();
	}
		
	/// <summary>
	/// The old value is captured before clamping and saving so listeners get both. Example: a
	/// request for -1 is stored as 0.
	/// </summary>
	public void SetLives(int newValue){
		int currentValue = livesData.getValue();
		newValue = Mathf.Clamp(newValue, 0, AppData.maxLives);
		livesData.setValue(newValue);
		LifeTextUpdater[] updaters = FindObjectsOfType<LifeTextUpdater>();
		foreach(var u in updaters){
			u.Refresh();
		}
		if (OnLivesValueChange != null)
						OnLivesValueChange (currentValue, newValue);
	}

	// SIGN REWARDS SYSTEM
	public int GetCurrSignRewardID(){
		return currSignRewardID.getValue();
	}

	public void SetCurrSignRewardID( int newValue ){
		currSignRewardID.setValue( newValue );
	}

	public double GetLastSignRewardTime(){
		// Stored as text, so the saved string must parse as a double.
		return double.Parse( lastSignRewardTime.getValue() );
	}
	
	public void SetLastSignRewardTime( double newValue ){
		lastSignRewardTime.setValue( newValue.ToString() );
	}

	//powerUp Amounts
	public int GetPoweUpAmount(POWERUP_TYPES pwUpType){
		return localIntParamKeyData.getValue(pwUpType.ToString());
	}
	
	public void SetPowerUpAmount(POWERUP_TYPES pwUpType, int amount){
		localIntParamKeyData.setValue(pwUpType.ToString(), amount);
	}

	//booster Amounts
	public int GetBoosterAmount(BOOSTER_TYPES boosterType){
		return localIntParamKeyData.getValue(boosterType.ToString());
	}
	
	public void SetBoosterAmount(BOOSTER_TYPES boosterType, int amount){
		localIntParamKeyData.setValue(boosterType.ToString(), amount);
	}

	//booster Actives
	public bool IsBoosterActive(BOOSTER_TYPES boosterType){
		// The suffix gives the active flag its own key, separate from the bare booster name used
		// for its amount.
		return localBoolParamKeyData.getValue(boosterType.ToString()+"_IS_ACTIVE");
	}
	
	public void SetBoosterActive(BOOSTER_TYPES boosterType, bool active){
		localBoolParamKeyData.setValue(boosterType.ToString()+"_IS_ACTIVE", active);
	}

	// CURRENCY (COINS?)
	public int GetCoins(){
		return currencyData.getValue();
	}
	
	public void SetCurrencyAmount(int newCurrencyAmount){
		currencyData.setValue(newCurrencyAmount);
		CoinsTextUpdater[] updaters = FindObjectsOfType<CoinsTextUpdater>();
		foreach(var u in updaters){
			u.Refresh();
		}
	}

	/// <summary>
	/// Defaults to the first level in GameLevelsData. If the best level won is known, returns its
	/// nextLevelName, or the level itself when its progressValue equals FinalLevelIndex. Example:
	/// best Level_03 with nextLevelName Level_04 returns Level_04. An unknown best name, or an
	/// empty next name, falls back to the first level.
	/// </summary>
	public string GetLastLevelUnblocked(){
		string result = gameLevelsData.getDataByIndex(0).levelName;
		string bestLevelName = GetBestLevelWon();
		
		if(!string.IsNullOrEmpty(bestLevelName)){
			//return nextLevel in Data if exists
			GameLevelData bestLevelData = gameLevelsData.getLevelDataByName(bestLevelName);
			if(bestLevelData == null){
				return result;	
			}
			string nextLevelName = (bestLevelData.progressValue == gameLevelsData.FinalLevelIndex)? bestLevelData.levelName: bestLevelData.nextLevelName;

			if(!string.IsNullOrEmpty(nextLevelName)) 
				result = nextLevelName;
		}
		return result;
	}
	
	public string GetBestLevelWon(){
		string result = bestLevelWonData.getValue();
		
		if(string.IsNullOrEmpty(result)){
			// An empty reconciled value is replaced by this fixed name, so callers never receive
			// an empty string.
			return "Level_00";
		}
		else {
			return result;
		}
	}
	
	public void SetBetterLevelWon(string levelName){
		bestLevelWonData.setValue(levelName);
	}

	public string GetLastLevelPlayed(){
		return lastLevelPlayedData.getValue();
	}
	
	public void SetLastLevelPlayed(string levelName){
		lastLevelPlayedData.setValue(levelName);
	}

	// PLAYER DEFAULT SKIN
	public string GetPlayerDimension(){
		return playerDimensionData.getValue();
	}
	
	public void SetPlayerDimension(string newDim){
				playerDimensionData.setValue(newDim);
	}

	// LEVEL SCORE
	public int GetLevelScore(string levelName){
		return scoreLevelData.getValue(levelName);
	}
		
	public void SetLevelScore(string levelName, int newScore){
		scoreLevelData.setValue(levelName, newScore);
	}

	// LEVEL STARS
	public int GetLevelStars( string levelName ){

		GameLevelData levelData = gameLevelsData.getLevelDataByName( levelName );
		if( levelData == null ) return 0;

		int levelscore = GetLevelScore( levelName ); 
		
		// StarPoints is read as three ascending thresholds, checked from the highest. Example:
		// thresholds 100/200/300 and score 250 fail at index 2, pass at index 1 and return 2
		// stars.
		for( int i=2; i>=0; i-- ){
			if( levelscore >= levelData.StarPoints[i] ){
				return i+1;
			}
		}

		return 0;
	}

	public int GetLevelStarsReward(string levelName){
		return starsRewardLevelData.getValue( levelName );
	}

	public void SetLevelStarsReward(string levelName, int State){
		starsRewardLevelData.setValue( levelName, State );
	}


	// SOUND MUTED
	public bool GetSoundGroupMuted(string groupID){
		return localBoolParamKeyData.getValue(key_soundMuted+groupID);
	}
		
	public void SetSoundGroupMuted(string groupID, bool muted){
		localBoolParamKeyData.setValue(key_soundMuted+groupID, muted);
	}
	
   	// LEVEL UNLOCKED UNLOCKABLE FEATURES
	public void SetUnlockableItemUnlocked(UnlockableTypes item, bool unlocked){
		// Goes through the remote boolean store, where only true values are written.
		remoteBoolParamKeyData.setValue(key_prefix_unlockableItem+item.ToString(), unlocked);
	}

	public bool IsUnlockableItemUnlocked(UnlockableTypes item){			
		return remoteBoolParamKeyData.getValue(key_prefix_unlockableItem+item.ToString());
	}

	protected void setUnlockableItemStatus(UnlockableTypes item, bool unlock){
		remoteBoolParamKeyData.setValue(key_prefix_unlockableItem+item.ToString(), unlock);
	}

	public void SetTriesForLevel(string levelName, int tries){
		localIntParamKeyData.setValue(key_prefix_levelTries+levelName, tries);
	}
	
	public int GetTriesForLevel(string levelName){
		return localIntParamKeyData.getValue(key_prefix_levelTries+levelName);
	}

	// ASSET BUNDLES
	public void SetAssetBundleDownloaded(string assetBundleId, bool downloaded){
		localBoolParamKeyData.setValue(assetBundleId, downloaded);
	}
	
	public bool IsAssetBundleDownloaded(string assetBundleId){
		return localBoolParamKeyData.getValue(assetBundleId);
	}

	//Tutorials
	public void SetTutorialShowed(string tutorialId, bool showed){
		localBoolParamKeyData.setValue(tutorialId, showed);
	}
	
	public bool IsTutorialShowed(string tutorialId){
		return localBoolParamKeyData.getValue(tutorialId);
	}

	public int GetTimesLostSinceLastVideo(){
		return timesLostSinceLastVideo;
	}
	
	public void ResetTimesLostSinceLastVideo(){
		timesLostSinceLastVideo = 0;
	}

	/// <summary>
	/// Replaces any pending external callback; only the latest caller is notified.
	/// </summary>
	public void RefreshRemoteStorages(System.Action<bool> callback){
		refreshExternalCallback = callback;
		OSRemoteDataProvider.refreshOSStorageData(remoteStorageCallback);
	}

	/// <summary>
	/// Marks the unlocks of every level for which IsLevelEqualOrBetterThan the last unblocked level
	/// is false.
	/// </summary>
	protected void recalculateUnblockedItems(bool firstTime = true){
		GameLevelData lastUnblockedLevel = gameLevelsData.getLevelDataByName(GetLastLevelUnblocked());
		foreach (var data in gameLevelsData.datas) {
			if(!data.IsLevelEqualOrBetterThan(lastUnblockedLevel))
				setUnblockedItemsForLevel(data, true, firstTime);
		}
	}

	protected void setUnblockedItemsForLevel(GameLevelData LevelGLD, bool unblocked, bool firstTime = true){
		// Levels that are missing or define no unlocks are skipped.
		if(LevelGLD == null || LevelGLD.unlocksAtThisLevel == null) return;
		List<UnlockableTypes> unlocks = LevelGLD.unlocksAtThisLevel;
		foreach (UnlockableTypes item in unlocks) {
			setUnlockableItemStatus(item, unblocked);
		}
	}	
	
	public void RefreshWithBetterValues(string[] keysUpdated){
		// Stop and start use the same method name, so a new call cancels a pass still in progress
		// before restarting.
		StopCoroutine("refreshWithBetterValues_cor"); //as it is polling the OSs by cicles
		StartCoroutine("refreshWithBetterValues_cor", keysUpdated);
	}
	
	public void OnRemoteStorageNotLogged(){
		_remoteStorageState = RemoteStorageState.NotLogged;
	}
	
	public void OnRemoteStorageUpdating(){
		_remoteStorageState = RemoteStorageState.Updating;
	}

	protected IEnumerator refreshWithBetterValues_cor(string[] keysUpdated){		
		System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
		System.Diagnostics.Stopwatch totalWatch = new System.Diagnostics.Stopwatch();

		totalWatch.Start();
		bool mustRecalculateUnblockedItems = false;
		int perFrameCount = 0;
		// The stopwatch keeps running across keys until more than 2 ms pass, then the loop yields
		// a frame and resets it, spreading long key lists over several frames.
		for(int keyCounter = 0; keyCounter < keysUpdated.Length; keyCounter++){
			watch.Start();
			string keyUpdated = keysUpdated[keyCounter];
			// Score keys are reconciled one by one. A best-level key is reconciled immediately,
			// but the unlock recompute waits until the end so it runs once.
			if(keyUpdated.Contains(key_prefix_levelScore)){
				//score
				scoreLevelData.setBetterValue(keyUpdated);
			}
			else if(keyUpdated == key_currentLevel){
				mustRecalculateUnblockedItems = true;				
				bestLevelWonData.setBetterValue();
			}			
			if(watch.ElapsedMilliseconds > 2) {
				yield return new WaitForEndOfFrame();
				watch.Reset(); perFrameCount++;
			}
		}
		if(mustRecalculateUnblockedItems){
			recalculateUnblockedItems(false);
		}
		// Set after every key has been handled, whatever state it had on entry.
		_remoteStorageState = RemoteStorageState.Ready;
	}
	

	void JCloudDataDidChangeExternally (JCloudDataExternalChange change)
	{
		// Set first, so callers see Updating while the changed keys are applied.
		_remoteStorageState = RemoteStorageState.Updating;

		if (change.Reason == JCloudDataChangeReason.JCloudDataQuotaViolationChange) {
			//do nothing
		}
		foreach (JCloudKeyValueChange keyValueChange in  change.ChangedKeyValues) {
			string key = keyValueChange.Key;

			if(key == key_currentLevel){				
				// The param overload falls through to the best-level setValue, which merges the
				// incoming name with the providers' copies rather than overwriting them.
				bestLevelWonData.setValue(key, (string)keyValueChange.NewValue);
				recalculateUnblockedItems(false);
			}
			else if(key.Contains(key_prefix_levelScore)){
				scoreLevelData.setBetterValue(key);
			}
			else {
				// Any other changed key triggers a full remote refresh with no callback, once per
				// such key.
				OSRemoteDataProvider.refreshOSStorageData(null);
			}
		}
	}
	

	//SIMULADOR DE PROGRESO.
	[ButtonAttribute("Simulate Progress", "metodoChorra")]
	public bool simulateProgressButton;
	[SerializeField]
	private string levelToSimulateProgress = "Level_25";
	/// <summary>
	/// Wipes level progress, records levelToSimulateProgress as the best level won, recomputes
	/// unlocks and then loads the "worldscroll 1" scene.
	/// </summary>
	public void metodoChorra(){
			clearLevelProgressInfo();
			
			SetBetterLevelWon(levelToSimulateProgress);
			recalculateUnblockedItems();

			UnityEngine.Application.LoadLevel("worldscroll 1");
	}

	//hago este porque el metodo de arriba la unlockea onda loco
	public void metodoChorraParaUnlockButton(string levelToSim){
		clearLevelProgressInfo();
		
		SetBetterLevelWon(levelToSim);
		recalculateUnblockedItems();
	}
	
	/// <summary>
	/// Asks every provider to clear everything, including values outside level progress.
	/// </summary>
	public void clearAll(){
		foreach(DataProviderBase provider in dataProviders){
			provider.clearAll();	
		}
	}
	
	/// <summary>
	/// Removes the best level won from every provider and each defined level's score, then sends
	/// false for every unlockable that any level grants.
	/// </summary>
	public void clearLevelProgressInfo(){
		bestLevelWonData.deleteValue();
		foreach (var data in gameLevelsData.datas) {
			scoreLevelData.deleteValue(data.levelName);
			List<UnlockableTypes> unlocks = data.unlocksAtThisLevel;
			for (int u = 0; unlocks != null && u < unlocks.Count; u++) {
				setUnlockableItemStatus(unlocks[u], false);
			}
		}
	}


	public void AdjustEvent(object o){

	}

}
