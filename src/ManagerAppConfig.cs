/*
 * Loads the app configuration JSON, falling back to the copy saved in PlayerPrefs or to a bundled
 * resource, then indexes per-level overrides and raises OnAppConfigManagerFinished. Initialize
 * starts the getConfigApp coroutine. IsReady turns true only when the remote download succeeds,
 * but the finished event fires on the fallback paths too. The getters read configData, so they
 * depend on the coroutine having parsed it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using LitJson;

public class ManagerAppConfig : SingletonGameObject<ManagerAppConfig>
{
	private bool _managerReady = false;
	public bool IsReady
	{
		get
		{
			return _managerReady;
		}
	}

	private string AppConfigJsonURL = "url/TLPAppConfig.json";
	private string AppConfigJsonForDebugURL = "url/TLPAppConfig.json";
	private string AppConfigPlayerPrefsKey = "TLP_AppConfig";
	public AppConfigData configData;

	public event System.Action OnAppConfigManagerFinished;

	protected Dictionary<string, LevelInfoOverride> overrideInfoByLevelName = new Dictionary<string, LevelInfoOverride>();

	public override void Initialize()
	{
		StartCoroutine("getConfigApp");
	}

	override protected void Awake()
	{
		base.Awake();
	}

	IEnumerator getConfigApp() 
	{
		var www = new WWW(AppConfigJsonURL);
		var elapsedTime = 0.0f;
		var timeout = 8.0f;
		// Counts unscaled time, so the 8 second timeout still runs when timeScale is 0.
		while(!www.isDone)
		{
			elapsedTime += Time.unscaledDeltaTime;
			if(elapsedTime >= timeout)
			{
				break;
			}
			yield return null;
		} 
		
		var response = string.Empty;
		// A timeout leaves isDone false and is handled the same way as a download error.
		if(!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			if(PlayerPrefs.HasKey(AppConfigPlayerPrefsKey))
			{
				response = PlayerPrefs.GetString(AppConfigPlayerPrefsKey);
			}else
			{
				var file = (TextAsset)Resources.Load(AppConfigJson.GetJsonReadPath());
				if(file)
				{
					response = file.text;
				}
			}
		}else
		{
		    Debug.Log("Correct Remote File!");
		    response = www.text;
		    _managerReady = true;
		}
		// Whatever text was used is saved as the cached copy, the fallback included, and an empty
		// string is saved when no source gave text.
		PlayerPrefs.SetString(AppConfigPlayerPrefsKey, response);

		configData = JsonMapper.ToObject<AppConfigData>(response);

		var lioList = configData.overrideLevelsInfo;

		for(var i = 0; i < lioList.Count; i++)
		{
			var lio = lioList[i];

			// When level names repeat, the first entry is kept.
			if(!overrideInfoByLevelName.ContainsKey(lio.levelName))
			{
				overrideInfoByLevelName.Add(lio.levelName, lio);
			}
		}

		if(OnAppConfigManagerFinished != null)
		{
			OnAppConfigManagerFinished();
		}
	}

	public LevelInfoOverride GetOverrideInfoForLevel(string levelName)
	{
		// For an unknown name, TryGetValue replaces this instance with the type's default value,
		// and that default is what gets returned.
		var lio = new LevelInfoOverride();

		overrideInfoByLevelName.TryGetValue(levelName, out lio);
		
		return lio;
	}
	
	public bool MustShowButtonPrice()
	{
		return configData.showPriceAndroid;
	}

	public bool VideoForRetryEnabled()
	{
		var timesLostSinceLastVideo = SingletonGameObject<PersistentDataSystem>.Instance.GetTimesLostSinceLastVideo();
		var videoEnabledForFirstTime = SingletonGameObject<PersistentDataSystem>.Instance.videoEnabledForFirsTime;

		Debug.Log("VideoForRetryEnabled videoEnabledForFirstTime: " + videoEnabledForFirstTime);
		Debug.Log("VideoForRetryEnabled timesLostSinceLastVideoShown: " + timesLostSinceLastVideo);

		// Example: with the flag on and timesToLoseForWatchVideo at 3, the video is offered on the
		// third loss since the last video, or at once when the first-time flag is set.
		return configData.viewVideoForContinueAndroid && (videoEnabledForFirstTime || timesLostSinceLastVideo >= configData.timesToLoseForWatchVideo);
	}
}
