/*
 * Keeps the game's key-value data in an in-memory AndroidGameData and mirrors it to one Google
 * Play Games saved-game slot. Construction starts sign-in on a coroutine run by the
 * PersistentDataSystem singleton; on success the slot is opened, its bytes are read and merged
 * into memory, and PersistentDataSystem is told the data is updating. Every setter, clearAll and a
 * deleteKey that removed something write the whole data back while signed in. A write waits for an
 * open slot handle, and each successful commit reopens the slot, which reads and merges again. All
 * getters answer from memory only.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using System.Linq;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.SavedGame;
using System;

using ElmeNex.BubbleShooter.Internal;

public class AndroidRemoteStorage : OsRemoteStorage {

	/// <summary>
	/// The only data instance: it is created once in the constructor and afterwards only mutated or
	/// merged into, never replaced.
	/// </summary>
	protected AndroidGameData _gameData;

	/// <summary>
	/// Slot handle from the last successful open; null until then, and SaveGame commits through it
	/// only while IsOpen is true.
	/// </summary>
	protected ISavedGameMetadata _savedGameData;

	protected IEnumerator _loginCor;

	/// <summary>
	/// Pending deferred save; SaveGame stops a running one before starting another, so at most one
	/// waits.
	/// </summary>
	protected IEnumerator _waitForSavedGameCor;

	/// <summary>
	/// Sign-in starts during construction, so getters called before the asynchronous open and read
	/// complete see empty data and defaults.
	/// </summary>
	public AndroidRemoteStorage() {
		_gameData = new AndroidGameData();
		Login();
	}

	/// <summary>
	/// Each call initialises and activates the Play Games platform with saved games enabled, then
	/// restarts the sign-in coroutine.
	/// </summary>
	public void Login() {
		#region google play configuration setup
		PlayGamesClientConfiguration _clientConfiguration = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames ().Build();
		// Activate the Google Play Games platform
		PlayGamesPlatform.InitializeInstance(_clientConfiguration);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		#endregion
	
		// The running sign-in coroutine is kept, so a repeated Login stops it before starting anew.
		if(_loginCor != null) SingletonGameObject<PersistentDataSystem>.Instance.StopCoroutine(_loginCor);
		_loginCor = login_cor();
		SingletonGameObject<PersistentDataSystem>.Instance.StartCoroutine(_loginCor);
	}

	public IEnumerator login_cor() {
			// Authentication is checked only after the end of the current frame; its result
			// arrives later through the Authenticate callback.
			yield return new WaitForEndOfFrame();
			
			if (!Social.localUser.authenticated) {
				// Both outcomes report back: success opens the slot, failure tells
				// PersistentDataSystem the remote storage is not logged in.
				Social.localUser.Authenticate ((bool success) => {
					if (success) {
					OpenSavedGame();
					Debug.Log ("AndroidRS Login success");
				}
				else {
						Debug.Log ("AndroidRS Login errror"); 
						SingletonGameObject<PersistentDataSystem>.Instance.OnRemoteStorageNotLogged();
				}
			});
		} else {
			Debug.Log ("AndroidRS Already logged");
			OpenSavedGame();
		}
	}

	/// <summary>
	/// Opens the slot under a fixed name from cache or network; the true flag asks for both
	/// versions' bytes to arrive with a conflict, which goes to ConflictHandler, while the final
	/// result goes to OnSavedGameOpened.
	/// </summary>
	protected void OpenSavedGame() { 
		// Get a reference to the saved game client
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		string savedGame = "BSSavedGame";
		savedGameClient.OpenWithManualConflictResolution(savedGame, DataSource.ReadCacheOrNetwork, true,
			ConflictHandler, OnSavedGameOpened);
	}

	/// <summary>
	/// On failure _savedGameData keeps its previous value and PersistentDataSystem gets the same
	/// not-logged-in notice as after a failed sign-in.
	/// </summary>
	protected void OnSavedGameOpened(SavedGameRequestStatus  status, ISavedGameMetadata game) {
		if(status == SavedGameRequestStatus.Success) {
			Debug.Log("AndroidRS OnSavedGameOpened success " + game.ToString());
			Debug.Log("AndroidRS OnSavedGameOpened success");
			_savedGameData = game;
			// The read is asynchronous; OnRemoteStorageUpdating fires once it has finished.
			LoadGameData(game);
		} else {
			Debug.Log ("AndroidRS OnSavedGameOpened 3rrrrrrr0r");
			SingletonGameObject<PersistentDataSystem>.Instance.OnRemoteStorageNotLogged();
		}		
	}
	
	/// <summary>
	/// Runs when the cloud and local slot versions differ; merges both versions' data (fetched with
	/// the open) into _gameData, asks the persistence system to re-pick better values for every
	/// known key, keeps the unmerged metadata, then writes the merged data.
	/// </summary>
	protected void ConflictHandler (IConflictResolver resolver, ISavedGameMetadata original,
	                                       byte[] originalData, ISavedGameMetadata unmmerged, byte[] unmergedData) {
		Debug.Log("AndroidRS ConflictHandler " + originalData);
		// Merging keeps maxima, so for ints the order of the two versions does not matter; scores
		// 1200 and 900 for one level leave 1200 in _gameData.
		MergeGameData(AndroidGameData.FromBytes(originalData));
		MergeGameData(AndroidGameData.FromBytes(unmergedData));

		// Each non-empty key set goes to RefreshWithBetterValues in its own call; empty sets are
		// skipped.
		string[] keyList = _gameData.intPlayerPrefs.Keys.ToArray();
			Debug.Log("AndroidRS ConflictHandler keylist " + keyList);
		if(keyList.Length > 0) {
			SingletonGameObject<PersistentDataSystem>.Instance.RefreshWithBetterValues(keyList);
		}

		keyList = _gameData.stringPlayerPrefs.Keys.ToArray();
		if(keyList.Length > 0) {
			SingletonGameObject<PersistentDataSystem>.Instance.RefreshWithBetterValues(keyList);
		}

		keyList = _gameData.scoresByLevel.Keys.ToArray();
		if(keyList.Length > 0) {
			SingletonGameObject<PersistentDataSystem>.Instance.RefreshWithBetterValues(keyList);
		}

		keyList = _gameData.starsByLevel.Keys.ToArray();
		if(keyList.Length > 0) {
			SingletonGameObject<PersistentDataSystem>.Instance.RefreshWithBetterValues(keyList);
		}

		// Resolving with the unmerged side; SaveGame then overwrites it with the merged _gameData.
		resolver.ChooseMetadata (unmmerged);
		SaveGame ();
	}


	/// <summary>
	/// Reads only while signed in; otherwise nothing follows, so OnRemoteStorageUpdating is not
	/// raised for this open.
	/// </summary>
	protected void LoadGameData (ISavedGameMetadata game) { 
		if(Social.localUser.authenticated) {
			Debug.Log("AndroidRS LoadGameData");
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
		} else {
			Debug.Log("AndroidRS LoadGameData not logged");
		}
	}

	/// <summary>
	/// A failed read only logs: no retry and no OnRemoteStorageUpdating follow.
	/// </summary>
	protected void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data) {
		if(status == SavedGameRequestStatus.Success) {
			// The read data is merged in, so values set since the last commit are kept.
			if(data != null && data.Length > 0) {
				Debug.Log ("AndroidRS OnSavedGameDataRead Success 1");
				MergeGameData(AndroidGameData.FromBytes(data));
			} else {
				Debug.Log ("AndroidRS OnSavedGameDataRead Success 2");
			}
			Debug.Log ("AndroidRS OnSavedGameDataRead Success data" + data);
			Debug.Log ("AndroidRS scoresByLevel" + _gameData.scoresByLevel);
			// Raised after every successful read, also when the slot was empty and nothing was
			// merged.
			SingletonGameObject<PersistentDataSystem>.Instance.OnRemoteStorageUpdating();
		} else {
			Debug.Log ("AndroidRS OnSavedGameDataRead Error");
		}
	}

	/// <summary>
	/// Raises _gameData to a read copy's values: a key missing here is added, an int keeps the
	/// higher copy (scores, stars and flags only rise) and a level name the further level.
	/// </summary>
	protected void MergeGameData(AndroidGameData read) {
		RaiseInts(_gameData.scoresByLevel, read.scoresByLevel);
		RaiseInts(_gameData.starsByLevel, read.starsByLevel);
		RaiseInts(_gameData.intPlayerPrefs, read.intPlayerPrefs);
		// Level data lets string values that name levels be compared by progress rather than by
		// text.
		GameLevelsData levels = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData;
		foreach(KeyValuePair<string, string> pair in read.stringPlayerPrefs) {
			string val;
			bool found = _gameData.stringPlayerPrefs.TryGetValue(pair.Key, out val);
			GameLevelData level = levels.getLevelDataByName(val);
			GameLevelData readLevel = levels.getLevelDataByName(pair.Value);
			// The read value wins when the key is new here, or when it names a known level and the
			// held value names no known level or one not equal or better; a read value naming no
			// known level never replaces a held one.
			if(!found || (readLevel != null && (level == null || !level.IsLevelEqualOrBetterThan(readLevel)))) {
				_gameData.stringPlayerPrefs[pair.Key] = pair.Value;
			}
		}
	}

	/// <summary>
	/// Keeps the larger value per key: into {a:5} merged with read {a:3, b:2} becomes {a:5, b:2};
	/// equal values leave the entry untouched.
	/// </summary>
	protected static void RaiseInts(Dictionary<string, int> into, Dictionary<string, int> read) {
		foreach(KeyValuePair<string, int> pair in read) {
			int val;
			if(!into.TryGetValue(pair.Key, out val) || pair.Value > val) {
				into[pair.Key] = pair.Value;
			}
		}
	}

	/// <summary>
	/// Serialises the whole of _gameData on every call; nothing is sent while signed out.
	/// </summary>
	protected void SaveGame() { 
		if(Social.localUser.authenticated) {
			Debug.Log("AndroidRS SaveGame");
			// Get the saved game serialized data
			byte[] savedData = _gameData.ToBytes();
			
			// Get current instance of the SavedGame platform object
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			
			// Built with no fields set, so the commit carries the data bytes without metadata
			// changes.
			SavedGameMetadataUpdate updatedMetadata = new SavedGameMetadataUpdate.Builder().Build();

			Debug.Log("AndroidRS _savedGameData " + ((_savedGameData == null)?0:1));
			Debug.Log("AndroidRS updatedMetadata " + updatedMetadata);
			Debug.Log("AndroidRS savedData " + savedData);

			// The slot is not open yet or has been closed by a commit; saving is deferred until
			// OpenSavedGame delivers an open handle. A wait already running is stopped first, so
			// one wait commits.
			if(_savedGameData == null || !_savedGameData.IsOpen) {
				if(_waitForSavedGameCor != null) SingletonGameObject<PersistentDataSystem>.Instance.StopCoroutine(_waitForSavedGameCor);
				_waitForSavedGameCor = WaitForSavedGameDataReady();
				SingletonGameObject<PersistentDataSystem>.Instance.StartCoroutine(_waitForSavedGameCor);
			} else {
				Debug.Log("AndroidRS CommitUpdate");
				// Writes are not batched: each setter call commits the full data again.
				savedGameClient.CommitUpdate(_savedGameData, updatedMetadata, savedData, OnSavedGameWritten);
			}

		} else {
			Debug.Log("AndroidRS SaveGame not logged");
		}
	}

	/// <summary>
	/// Polls once per frame with no limit until an open handle exists, then calls SaveGame, which
	/// then commits directly unless sign-in has been lost.
	/// </summary>
	public IEnumerator WaitForSavedGameDataReady() {
		Debug.Log("AndroidRS WaitForSavedGameDataReady");
		do {
			yield return new WaitForEndOfFrame();
		} while(_savedGameData == null || !_savedGameData.IsOpen);
		Debug.Log("AndroidRS WaitForSavedGameDataReady finished");
		SaveGame ();
	}


	/// <summary>
	/// A successful write reopens the slot, which re-reads, merges and raises
	/// OnRemoteStorageUpdating; a failed write only logs.
	/// </summary>
	protected void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game) {
		if(status == SavedGameRequestStatus.Success) {
			Debug.Log("AndroidRS OnSavedGameWritten Success");
			OpenSavedGame();
		} else {
			Debug.Log("AndroidRS OnSavedGameWritten Error status " + status.ToString());
		}		
	}

	/// <summary>
	/// Score and stars keys are told apart by a marker anywhere in the key, checked in that order;
	/// any other key counts if either generic map holds it.
	/// </summary>
	public override bool Haskey(string key) {
		bool foundKey = false;
		{
			if(IsScoreKey(key)) { 
				foundKey = _gameData.scoresByLevel.ContainsKey(key);
			} else if(IsStarsKey(key)) {
				foundKey = _gameData.starsByLevel.ContainsKey(key);
			} else {
				foundKey = _gameData.intPlayerPrefs.ContainsKey(key) || _gameData.stringPlayerPrefs.ContainsKey(key);
			}
		}
		
		return foundKey;
	}

	/// <summary>
	/// A missing key returns 0, not -1: TryGetValue writes default(int) when it fails, so the
	/// initial -1 is always overwritten.
	/// </summary>
	public override int getIntValue(string key) {
		int val = -1;
		if(IsScoreKey(key)) {
			_gameData.scoresByLevel.TryGetValue(key, out val);
		} else if(IsStarsKey(key)) {
			_gameData.starsByLevel.TryGetValue(key, out val);
		} else {
			_gameData.intPlayerPrefs.TryGetValue(key, out val);
		}
		return val;
	}
	
	/// <summary>
	/// A missing key returns null, because TryGetValue replaces the empty-string start with
	/// default(string).
	/// </summary>
	public override string getStringValue(string key) {
		string val = string.Empty;
		_gameData.stringPlayerPrefs.TryGetValue(key, out val);
		return val;
	}

	/// <summary>
	/// Only a stored 1 reads as true; a missing key or any other int is false. Booleans share
	/// intPlayerPrefs with plain ints.
	/// </summary>
	public override bool getBoolValue(string key) {
		int val = 0;
		_gameData.intPlayerPrefs.TryGetValue(key, out val);
		return (val == 1)?true:false;
	}

	/// <summary>
	/// Routes by key kind as Haskey does and overwrites without comparing, so a lower score
	/// replaces a higher one here; only merging keeps maxima.
	/// </summary>
	public override void setIntValue(string key, int newVal) {
		if(IsScoreKey(key)) {
			if(!_gameData.scoresByLevel.ContainsKey(key)) {
				_gameData.scoresByLevel.Add(key, newVal);
			}  else {
				_gameData.scoresByLevel[key] = newVal;
			}
		} else if(IsStarsKey(key)) {
			if(!_gameData.starsByLevel.ContainsKey(key)) {
				_gameData.starsByLevel.Add(key, newVal);
			}  else {
				_gameData.starsByLevel[key] = newVal;
			}
		} else {
			if(_gameData.intPlayerPrefs.ContainsKey(key)) {
				_gameData.intPlayerPrefs[key] = newVal;
			} else {
				_gameData.intPlayerPrefs.Add(key,  newVal);
			}
		}
		
		SaveGame();
	}
	
	/// <summary>
	/// Strings always go to stringPlayerPrefs, whatever marker the key contains.
	/// </summary>
	public override void setStringValue(string key, string newVal) {
		if(!_gameData.stringPlayerPrefs.ContainsKey(key)) {
			_gameData.stringPlayerPrefs.Add(key, newVal);
		} else {
			_gameData.stringPlayerPrefs[key] = newVal;
		}
		SaveGame();
	}

	public override void setBoolValue(string key, bool newVal) {
		if(!_gameData.intPlayerPrefs.ContainsKey(key)) {
			_gameData.intPlayerPrefs.Add(key, ((newVal)?1:0) );
		} else {
			_gameData.intPlayerPrefs[key] = ((newVal)?1:0);
		}
		SaveGame();
	}
	
	public override void clearAll() {
		_gameData.intPlayerPrefs.Clear();
		_gameData.scoresByLevel.Clear();
		_gameData.starsByLevel.Clear();
		_gameData.stringPlayerPrefs.Clear();
		SaveGame();
	}
	
	/// <summary>
	/// Removes the key from the first map holding it, in the order scores, stars, ints, strings,
	/// and saves only when something was removed.
	/// </summary>
	public override void deleteKey(string key) {
		bool foundKey = _gameData.scoresByLevel.Remove(key);
		if(!foundKey) {
			foundKey = _gameData.starsByLevel.Remove(key);
		}
		if(!foundKey) {
			foundKey = _gameData.intPlayerPrefs.Remove(key);
		}
		if(!foundKey) {
			foundKey = _gameData.stringPlayerPrefs.Remove(key);
		}
		
		if(foundKey) {
			SaveGame();
		}
	}

	/// <summary>
	/// Only reopens the slot while signed in; the callback argument is not called here.
	/// </summary>
	public override void refreshCachedData(Action<bool> callback) {
		if(Social.localUser.authenticated) {
			OpenSavedGame();
		}
	}
	
	/// <summary>
	/// Substring match, not a prefix check: any key containing the score marker is a score key, and
	/// it is tested before the stars marker.
	/// </summary>
	protected bool IsScoreKey(string key) {
		return key.Contains(PersistentDataSystem.key_prefix_levelScore);
	}

	protected bool IsStarsKey(string key) {
		return key.Contains(PersistentDataSystem.key_prefix_levelStars);
	}
}
