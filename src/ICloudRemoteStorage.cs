/*
 * Implements remote storage on JCloudData key-value calls and saves after each write. Level
 * scores, recognised by a key containing the score marker, live in an in-memory map that is
 * written as one JSON string under a single bundle key. refreshCachedData reloads that map from
 * the bundle, passes its keys to PersistentDataSystem.RefreshWithBetterValues and then reports
 * true to the callback.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;

using System.Linq;

public class ICloudRemoteStorage : OsRemoteStorage {

	/// <summary>
	/// Bundle key under which the whole score map is stored as JSON.
	/// </summary>
	protected static readonly string _levelScoreDatasKey = "TLP_LevelScoresDatas";	

	protected Action<bool> _refreshCallback;

	protected Dictionary<string,int > _scoresByLevel;

	public ICloudRemoteStorage() {
		_scoresByLevel = new Dictionary<string, int>();
	}

	#region overrides from OsRemoteStorage

	public override bool Haskey(string key) {
		// Score keys are looked up in the cached map, which holds bundle contents only after
		// refreshCachedData or a score write.
		return JCloudData.HasKey(key) || _scoresByLevel.ContainsKey(key);
	}

	public override int getIntValue(string key) {
		if(key.Contains(PersistentDataSystem.key_prefix_levelScore)) {
			return getScoreForLevel(key);
		}
		return JCloudData.GetInt(key);
	}
	
	public override string getStringValue(string key) {
		return JCloudData.GetString(key);
	}

	public override bool getBoolValue(string key) {
		return (JCloudData.GetInt(key) == 1)?true:false;
	}

	public override void setIntValue(string key, int newVal) {
		if( key.Contains(PersistentDataSystem.key_prefix_levelScore)) {
			setScoreForLevel(key, newVal);
		} else {
			JCloudData.SetInt(key, newVal);
			JCloudData.Save();
		}
	}
	
	public override void setStringValue(string key, string newVal) {
		JCloudData.SetString(key, newVal);
		JCloudData.Save();
	}

	public override void setBoolValue(string key, bool newVal) {
		JCloudData.SetInt(key, ((newVal)?1:0));
		JCloudData.Save();
	}
	
	#endregion

	protected int getScoreForLevel(string LevelKey) {
					if(_scoresByLevel != null && _scoresByLevel.ContainsKey(LevelKey)) {
							return _scoresByLevel[LevelKey];
					}
					// A level with no score gives -1, while other missing ints come from
					// JCloudData.
					return -1;
	}
	
	protected void setScoreForLevel(string LevelKey, int newVal) {
		if(_scoresByLevel == null) {
			_scoresByLevel = new Dictionary<string, int>();
		}
		
		if(_scoresByLevel.ContainsKey(LevelKey)) {
			_scoresByLevel[LevelKey] = newVal;
		} else {
			_scoresByLevel.Add(LevelKey, newVal);
		}
		
		// Every score write rewrites the whole bundle; before the first refresh the map holds only
		// scores set in this session, so the stored bundle is replaced by those alone.
		string jsonScoresBundle = JsonMapper.ToJson(_scoresByLevel);
		
		JCloudData.SetString(_levelScoreDatasKey, jsonScoresBundle);
		JCloudData.Save();
	}

	public override void clearAll() {
		// The cached scores go too, so the next score write does not put them back.
		JCloudData.DeleteAll();
		_scoresByLevel.Clear();
	}
	
	public override void deleteKey(string key) {
		// Score keys are not in JCloudData individually: they are removed from the score map and
		// the bundle is rewritten.
		if(JCloudData.HasKey(key)) {
			JCloudData.DeleteKey(key);
		}
		if(_scoresByLevel.Remove(key)) {
			JCloudData.SetString(_levelScoreDatasKey, JsonMapper.ToJson(_scoresByLevel));
			JCloudData.Save();
		}
	}
	
	public override void refreshCachedData(Action<bool> callback) {
		_refreshCallback = callback;
		string data = JCloudData.GetString(_levelScoreDatasKey);
		Debug.Log("refreshCachedData " + data);
		// An empty or missing bundle keeps the current map instead of clearing it.
		if(!string.IsNullOrEmpty(data)) {
			_scoresByLevel = JsonMapper.ToObject<Dictionary<string, int>>(data);

		}
		
		string[] scorekeyList = _scoresByLevel.Keys.ToArray();
		if(scorekeyList.Length > 0) {
			SingletonGameObject<PersistentDataSystem>.Instance.RefreshWithBetterValues(scorekeyList);
		}
		
		if(_refreshCallback != null) {
			_refreshCallback(true);
		}
	}
}
