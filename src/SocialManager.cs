/*
 * Keeps the player's game data in a string dictionary that is mirrored to a Parse score row, and
 * gathers friends' rows to rank scores per level. The row is keyed by the Facebook id with a
 * suffix added. After Facebook init or login, OnFBLoggedFlow starts three jobs. It fetches the
 * player's row, loading its JSON file into the dictionary or creating a row from local progress
 * when none exists. It requests the profile and friend list from the Graph API, and it loads the
 * player's picture. The friend list leads to a Parse query for the friends' rows, and only after
 * their files are read does friendsInfoRetrieved turn true, which GetScoreFriendsForLevel waits
 * on.
 */
using Facebook;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using LitJson;
using Parse;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.CYNORIX.GameManagerFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SocialManager : com.CYNORIX.GameManagerFramework.SingletonGameObject<SocialManager>
{
	#region Events
	
	/// <summary>
	/// Invoked with the sorted list of friend and player scores for one level, built by
	/// GetScoreFriendsForLevel.
	/// </summary>
	public ElmeNex.BubbleShooter.RetrieveFriendsDataForLevelEvent OnFriendsDataForLevelRetrieved = new ElmeNex.BubbleShooter.RetrieveFriendsDataForLevelEvent();

	public UnityEvent OnFBLoggedInFinished = new UnityEvent();
	public UnityEvent OnFBLoggedOutFinished = new UnityEvent();

	/// <summary>
	/// Invoked with the player's own picture once it has downloaded.
	/// </summary>
	public ElmeNex.BubbleShooter.ImageDownloadedEvent OnFBUserPictureRetrieved = new ElmeNex.BubbleShooter.ImageDownloadedEvent();
	/// <summary>
	/// Invoked once every friend row from the friends query has been processed and
	/// friendsInfoRetrieved has turned true.
	/// </summary>
	public UnityEvent OnFBFriendsInfoRetrieved = new UnityEvent();

	#endregion

	#region Public and Serialize Fields

	public bool parseReady
	{
		get 
		{ 
			return _parseReady; 
		}
	}

	/// <summary>
	/// Set true together with _friendsInfoRetrieved at the end of ProcessFriendsDataRetrieved;
	/// nothing here sets it back to false.
	/// </summary>
	protected bool _parseReady;

    [SerializeField]
    protected PopUpsManager socialPopupsManager;

	[SerializeField]
	protected int _parseQuerysCounter;

    #endregion

    #region Private and Protected Fields
	
	private readonly string KEY_PARSE_FBID = "FBid";
	private readonly string KEY_PARSE_FILE_STRINGS = "Strings_file";
	private readonly string KEY_PARSE_PROGRESSVALUE = "Progress";
	private readonly string KEY_PARSE_SCOREDATA = "GameScores";
	private readonly string KEY_PARSE_EMAIL = "Email";

	/// <summary>
	/// Appended to the Facebook id to form the value stored under the FBid column, so "123" is
	/// stored as "123_Android". Friend ids get the same suffix for the query and lose it again when
	/// their rows are read.
	/// </summary>
	private readonly string androidParseIDSufix = "_Android";

	/// <summary>
	/// The player's own data, for example level names mapped to scores, with all values held as
	/// strings and serialized whole as JSON into the row's file.
	/// </summary>
	protected Dictionary<string, string> stringDict = new Dictionary<string, string>();
	/// <summary>
	/// Filled from each friend row's Progress value by ProcessFriendsDataRetrieved and read by
	/// GetFBIDsWithProgress.
	/// </summary>
	private Dictionary<int, List<string>> fbIdsByProgress = new Dictionary<int, List<string>> ();
	/// <summary>
	/// Each friend's decoded data, keyed by the id without the suffix; a friend without a file gets
	/// an empty dictionary.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> stringsDictByFBID = new Dictionary<string, Dictionary<string, string>> ();

	protected string stringJson = string.Empty;
	/// <summary>
	/// The player's Parse row; null until the query finds it or CreateData makes one, and
	/// SaveData_Cor only writes to the row while it is set.
	/// </summary>
	private ParseObject gameScorePO;
	/// <summary>
	/// Raised only by FacebookNewProgressValue, or replaced outright by the value read from the
	/// row.
	/// </summary>
	private static int cachedProgressValue;

    private Texture2D _userTexture;

	protected bool _friendsInfoRetrieved;
	private static Dictionary<string, string> friendNameByID = new Dictionary<string, string>();
	private static List<string> friendsIDs = new List<string>();
	/// <summary>
	/// Null until the Graph friends request answers; holds id, email and first_name of the player.
	/// </summary>
	private static Dictionary<string, string> profile = null;
	private static Dictionary<string, Texture2D> friendImages = new Dictionary<string, Texture2D> ();

	#endregion

	#region Unity Methods

    /// <summary>
    /// FB.Init runs only when the SDK is not yet initialized; its callback continues into the login
    /// flow when a session already exists.
    /// </summary>
    public override void Initialize()
    {
		if(FB.IsInitialized == false) 
		{
			FB.Init(OnFBinitialized);
		}
    }

	private void OnFBinitialized()
	{
		if (FB.IsLoggedIn) 
		{
			// OnFBLoggedFlow reads only FB.IsLoggedIn, never its argument.
			OnFBLoggedFlow (new FBResult("data"));
		}
	}
	
	private void OnFBLoggedFlow(FBResult result)
	{
		// Stops the fallback poll that LoginFBFlow starts, so it does not call this flow a second
		// time once the login callback has arrived.
		StopCoroutine ("WaitingForOnLogged");

		if (FB.IsLoggedIn) 
		{
			StartCoroutine("RetrieveParsePlayerDataQuery");

			// Cleared before the friend request, so score requests made meanwhile wait in
			// GetScoreFriendsForLevel_cor until ProcessFriendsDataRetrieved sets it again.
			_friendsInfoRetrieved = false;
			requestAPIFBFriends ();
			LoadPictureAPI(FacebookUtils.GetPictureURL("me", 128, 128), MyPictureCallback);

		}
		else
		{
			// On a logged-in flow the loading popup is closed later, by MyPictureCallback.
			hidePopupFBLoading();
		}
		// Fires whether or not the login succeeded.
		OnFBLoggedInFinished.Invoke ();
	}

    #endregion

    #region Parse Retrieve Player Data

    private IEnumerator RetrieveParsePlayerDataQuery()
    {
		Debug.Log ("loginParseFlow");
		if(FB.IsLoggedIn) 
		{
			// Looks for the one score row whose FBid equals the suffixed player id.
			var query = ParseObject.GetQuery(KEY_PARSE_SCOREDATA)
				.WhereEqualTo(KEY_PARSE_FBID, getPlayerParseID());
			yield return StartCoroutine(ParseQuerySingleResultCoroutine(query.FirstAsync(), OnRetrieveParsePlayerDataQueryFinished));
			
			// Counted only after the query and its callback have finished, because the nested
			// coroutine is yielded on.
			_parseQuerysCounter += 1;
		}
    }

	private void OnRetrieveParsePlayerDataQueryFinished(ParseObject po, AggregateException exc)
	{
		// Only a "No results" failure is treated as a first login; any other failure loads
		// nothing.
		if (exc != null && exc.ToString().Contains("No results")) 
		{
			// With no row yet, local progress and level scores are copied into the dictionary
			// without saving. CreateData then serializes that dictionary into the file of the new
			// row.
			FetchLocalDataAfterFBLogin (false);
			StartCoroutine ("CreateData");
		} 
		else if (po != null)
		{
			gameScorePO = po;
			// The stored progress replaces the cached value even when it is lower.
			cachedProgressValue = gameScorePO.Get<int>(KEY_PARSE_PROGRESSVALUE);
			var file = gameScorePO.Get<ParseFile>(KEY_PARSE_FILE_STRINGS);
			if(file != null)
			{
				// Once downloaded, the file replaces the dictionary, local data is merged in and
				// the result is saved.
				StartCoroutine("downloadParseFile", file);
			}
		}
	}

    #endregion

    #region Facebook LoginFlow

    /// <summary>
    /// Shows the loading popup, asks for friends and email permissions and starts a poll. The poll
    /// runs OnFBLoggedFlow itself unless the login callback reaches that method first and stops it.
    /// </summary>
    public void LoginFBFlow()
	{
		showPopupFBLoading ();
		FB.Login("user_friends,email", OnFBLoggedFlow);
		StartCoroutine ("WaitingForOnLogged");

    }

	private void showPopupFBLoading()
	{
		socialPopupsManager.ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_FACEBOOK_LOADING, null);
	}

	private void hidePopupFBLoading()
	{
		var currentPopUpGroup = socialPopupsManager.currentGroup;
		// Closes only the loading popup, so another group opened meanwhile stays on screen.
		if(currentPopUpGroup != null && currentPopUpGroup.name == CommonFlowPopUpsManager.POPUP_FACEBOOK_LOADING)
		{
			socialPopupsManager.CloseCurrentPopUp();
		}
	}

	/// <summary>
	/// Each pass adds only the frame delta but waits a full second. With 0.016 s frames, the loop
	/// keeps waiting in one-second steps until FB.IsLoggedIn turns true or the summed deltas reach
	/// 1. It then waits one more second and runs OnFBLoggedFlow whatever the login state.
	/// </summary>
	private IEnumerator WaitingForOnLogged()
	{
		float timeElapsed = 0;
		do
		{
			timeElapsed += Time.deltaTime;
			Debug.Log ("WaitingForOnLogged " + timeElapsed);
			yield return new WaitForSeconds (1);
		}while(timeElapsed < 1 && FB.IsLoggedIn == false);

		yield return new WaitForSeconds (1);
		OnFBLoggedFlow (new FBResult("data"));
	}
				
	
	public void LogoutFB()
	{
		FB.Logout();
		// Cached friend data and the player's dictionary are left as they are.
		OnFBLoggedOutFinished.Invoke ();
	}

    private void FBLoginCallback(FBResult result)
    {
		FB.API("/me/permissions", HttpMethod.GET, response => {
			Debug.Log("---------------> " + response.Text);
			Debug.Log("---------------> " + response.Error);
			Debug.Break();
		});
    }

    #endregion

    #region Local Data Handling

    /// <summary>
    /// Returns -1 for a missing or empty key, so any positive new score beats it in SetIntValue;
    /// text that is not a number makes int.Parse throw.
    /// </summary>
    public int GetIntValue(string key)
    {
        if (stringDict != null)
        {
			string intStr = string.Empty;
			stringDict.TryGetValue(key, out intStr);
			
			if(!string.IsNullOrEmpty(intStr))
			{
            	return int.Parse(intStr);
			}
        }

        return -1;
    }

    public string GetStringValue(string key)
    {
        if (stringDict != null)
        {
			string str = string.Empty;
			stringDict.TryGetValue(key, out str);

			if(!string.IsNullOrEmpty(str))
			{
            return stringDict[key];
			}
        }

        return string.Empty;
    }

    /// <summary>
    /// Missing or empty keys read as false; the text "True" or "False" written by SetBoolValue
    /// parses back through bool.Parse.
    /// </summary>
    public bool GetBoolValue(string key)
    {
		if (stringDict != null) {
			string str = string.Empty;
			stringDict.TryGetValue (key, out str);

			if (!string.IsNullOrEmpty (str)) {
				return bool.Parse (stringDict [key]);
			}
		}
		return false;
    }

    /// <summary>
    /// Does nothing while logged out. Keys containing "Level" hold best scores that only rise: with
    /// 500 stored, 400 is dropped and 700 is kept, and zero or negative values are never stored.
    /// Other keys are overwritten. Passing false for mustSave lets a caller write many keys and
    /// save once.
    /// </summary>
    public void SetIntValue(string key, int value, bool mustSave = true)
    {
        if (FB.IsLoggedIn)
        {
			if(key.Contains("Level"))
			{
				int levelStoredScore = GetIntValue(key);
				Debug.Log("New Value for level: " + key + " actual val: " + levelStoredScore + " value: " + value);
				if(value > 0 && value > levelStoredScore)
				{
					stringDict[key] = value.ToString();
				}
			}
			else
			{
				stringDict [key] = value.ToString ();
			}

			if(mustSave)
			{
				SaveData();
			}
        }
    }

    public void SetStringValue(string key, string value)
    {
        if (FB.IsLoggedIn)
        {
            stringDict[key] = value;
            SaveData();
        }
    }

    public void SetBoolValue(string key, bool value)
    {
        if (FB.IsLoggedIn)
        {
            stringDict[key] = value.ToString();
            SaveData();
        }
    }

	/// <summary>
	/// The cached progress only rises, but a save starts even when it did not change.
	/// </summary>
	public void FacebookNewProgressValue(int newProgress)
	{
		if (FB.IsLoggedIn) 
		{
			if(newProgress > cachedProgressValue)
			{
				cachedProgressValue = newProgress;
			}
			SaveData ();
		}
	}

    #endregion


	#region Facebook API

	public UnityEngine.Texture2D userTexture
	{
		get{ return _userTexture; }
	}

	public bool friendsInfoRetrieved
	{
		get{ return _friendsInfoRetrieved; }
	}

	/// <summary>
	/// When friend data is ready, it builds one entry per friend whose dictionary holds a score for
	/// the level, plus the player's entry from the local dictionary. It sends the list through
	/// OnFriendsDataForLevelRetrieved, ordered by ascending score. Otherwise it starts a coroutine
	/// that calls this method again once the data arrives.
	/// </summary>
	public void GetScoreFriendsForLevel(string levelName)
	{
		if (_friendsInfoRetrieved) 
		{
			List<FriendScoreData> levelScoreFriends = new List<FriendScoreData>();
			string intStr;
			for(int i = 0; i < friendsIDs.Count; i++)
			{
				intStr = string.Empty;
				string friendId = friendsIDs[i];
				Dictionary<string, string> friendDictionary;
				stringsDictByFBID.TryGetValue(friendId, out friendDictionary);
				if(friendDictionary != null)
				{
					friendDictionary.TryGetValue(levelName, out intStr);
					if(!string.IsNullOrEmpty(intStr))
					{
						FriendScoreData fsd = new FriendScoreData();
						fsd.FBID = friendId;
						fsd.score = int.Parse(intStr);
						fsd.name = friendNameByID[friendId];
						// May be null while that friend's picture download is still running.
						fsd.profileImage = GetImageProfileForID(friendId);
						levelScoreFriends.Add(fsd);
					}
				}
			}

			stringDict.TryGetValue(levelName, out intStr);
			if(!string.IsNullOrEmpty(intStr))
			{
				FriendScoreData local = new FriendScoreData();
				// The player's entry carries the suffixed id, while friend entries carry ids
				// without the suffix.
				local.FBID = getPlayerParseID();
				local.score = int.Parse(intStr);
				// profile is set in APIFriendsRequestCallback, which runs before the friends query
				// that leads to _friendsInfoRetrieved turning true.
				local.name = profile["first_name"];
				local.profileImage = _userTexture;
				levelScoreFriends.Add(local);
			}

			List<FriendScoreData> sortedScores = levelScoreFriends.OrderBy(fsd => fsd.score).ToList();

			OnFriendsDataForLevelRetrieved.Invoke(sortedScores);
		}
		else
		{
			StartCoroutine("GetScoreFriendsForLevel_cor", levelName);
		}
	}

	/// <summary>
	/// Checks once per frame; when the flag is set, the public method takes its ready branch.
	/// </summary>
	private IEnumerator GetScoreFriendsForLevel_cor(string levelName)
	{
		do {
			yield return null;
		} while(!_friendsInfoRetrieved);

		GetScoreFriendsForLevel (levelName);
	}

	/// <summary>
	/// Returns a new empty list when no friend has that progress, and otherwise the stored list
	/// itself, so changes by the caller alter the index.
	/// </summary>
	public List<string> GetFBIDsWithProgress(int progress)
	{
		List<string> ids = null;
		fbIdsByProgress.TryGetValue (progress, out ids);
		if (ids == null || ids.Count == 0) {
			return new List<string>();
		}
		return ids;
	}
	
	#region Parse Handle Methods

	/// <summary>
	/// Restarting means that of several quick saves only the latest runs to the end; a stopped one
	/// never attaches its uploaded file to the row.
	/// </summary>
	private void SaveData()
	{
		StopCoroutine ("SaveData_Cor");
		StartCoroutine ("SaveData_Cor");
	}
	
	private IEnumerator SaveData_Cor()
	{
		// The dictionary is serialized at the start, so changes made during the upload wait for
		// the next save.
		stringJson = JsonMapper.ToJson(stringDict);
		byte[] dataStrings = System.Text.Encoding.UTF8.GetBytes(stringJson);
		
		// Each save uploads a new file, and the row is then pointed at it.
		var fileStrings = new ParseFile("stringsDict.json", dataStrings);
		Task task = fileStrings.SaveAsync();

		do
		{
			yield return null;
		}while(task.IsCompleted == false);
		// A failed upload leaves the row as it is.
		if(task.IsFaulted || task.IsCanceled) yield break;

		// If no row exists yet, for example while CreateData is still uploading, the new file is
		// not attached to anything.
		if(FB.IsLoggedIn && gameScorePO != null)
		{
			gameScorePO [KEY_PARSE_FILE_STRINGS] = fileStrings;
			gameScorePO [KEY_PARSE_PROGRESSVALUE] = cachedProgressValue;

			string email = string.Empty;
			// The profile is null until the Graph answers the first login.
			if(profile != null) profile.TryGetValue("email", out email);
			if(!string.IsNullOrEmpty(email))
			{
				gameScorePO [KEY_PARSE_EMAIL] = profile["email"];
			}

			_parseQuerysCounter++;
			// The row save is started but not waited on.
			gameScorePO.SaveAsync ();
		}
	}

	/// <summary>
	/// Uploads the dictionary the same way as SaveData_Cor, then builds a new row holding the
	/// suffixed id, the file, the progress and the email if one is known.
	/// </summary>
	private IEnumerator CreateData()
	{
		stringJson = JsonMapper.ToJson(stringDict);
		byte[] dataStrings = System.Text.Encoding.UTF8.GetBytes(stringJson);
		
		var fileStrings = new ParseFile("stringsDict.json", dataStrings);
		Task task = fileStrings.SaveAsync();
		
		do
		{
			yield return null;
		}while(task.IsCompleted == false);
		if(task.IsFaulted || task.IsCanceled) yield break;
		
		if(FB.IsLoggedIn)
		{
			var po = new ParseObject(KEY_PARSE_SCOREDATA);
			po [KEY_PARSE_FBID] = getPlayerParseID();
			po [KEY_PARSE_FILE_STRINGS] = fileStrings;
			po [KEY_PARSE_PROGRESSVALUE] = cachedProgressValue;
			string email = string.Empty;
			if(profile != null) profile.TryGetValue("email", out email);
			if(!string.IsNullOrEmpty(email))
			{
				po [KEY_PARSE_EMAIL] = profile["email"];
			}
			
			po.SaveAsync ();
			// Set right after starting the save, so later SaveData calls update this object rather
			// than creating another row.
			gameScorePO = po;
		}
	}

	/// <summary>
	/// Reads the row's file over HTTP and replaces the whole dictionary with its decoded JSON.
	/// FetchLocalDataAfterFBLogin(true) then merges local progress and scores, which for level keys
	/// only rise, and saves.
	/// </summary>
	private IEnumerator downloadParseFile(ParseFile pf)
	{
		var parseFileTextRequest = new WWW(pf.Url.AbsoluteUri);
		
		// Wait for the text request to complete
		yield return parseFileTextRequest;
		
		// Extract the text from the file
		string fileText = parseFileTextRequest.text;
		Debug.Log( "-------------> parse file retrieved " + fileText);
		stringDict = JsonMapper.ToObject<Dictionary<string, string>>(fileText);
		FetchLocalDataAfterFBLogin (true);
	}
	
	private IEnumerator RetrieveFriendsParseDataTask()
	{
		// Rows store suffixed ids, so every friend id gets the suffix before the contained-in
		// query.
		List<string> friendAndroidIDs = new List<string>();
		for(int i = 0 ; i < friendsIDs.Count; i++)
		{
			friendAndroidIDs.Add(convertFriendParseIdIOSToAndroid(friendsIDs[i]));
		}
		
		var query = ParseObject.GetQuery(KEY_PARSE_SCOREDATA).WhereContainedIn(KEY_PARSE_FBID, friendAndroidIDs);
		_parseQuerysCounter++;
		yield return StartCoroutine(ParseQueryMultipleResultCoroutine(query.FindAsync(), OnRetrieveFriendsParseDataTaskFinished));
	}
	
	private void OnRetrieveFriendsParseDataTaskFinished(IEnumerable<ParseObject> results, AggregateException exc)
	{
		// On failure friend data stays unretrieved, so score requests already waiting keep
		// polling.
		if (exc != null) 
		{
			return;
		}

		StartCoroutine("ProcessFriendsDataRetrieved", results);

	}

	/// <summary>
	/// Friend files are downloaded one after another, since each request is yielded on before the
	/// next row is handled.
	/// </summary>
	private IEnumerator ProcessFriendsDataRetrieved(IEnumerable<ParseObject> results)
	{
		foreach (var friendPO in results)
		{
			int progress = friendPO.Get<int>(KEY_PARSE_PROGRESSVALUE);
			// The suffix is stripped so the keys match the ids in friendsIDs.
			string friendFBID = convertFriendParseIdAndroidToIOS(friendPO.Get<string>(KEY_PARSE_FBID));

			List<string> fbids = null;
			fbIdsByProgress.TryGetValue(progress, out fbids);
			if(fbids == null)
			{
				fbids = new List<string>();
			}
			fbids.Add(friendFBID);
			// Two friends whose rows both store progress 5 end up together in fbIdsByProgress[5].
			fbIdsByProgress[progress] = fbids;

			ParseFile pf = null;
			string fileText = string.Empty;
			friendPO.TryGetValue<ParseFile>(KEY_PARSE_FILE_STRINGS, out pf);
			if(pf != null)
			{
				var parseFileTextRequest = new WWW(pf.Url.AbsoluteUri);
				yield return parseFileTextRequest;
				_parseQuerysCounter++;
				fileText = parseFileTextRequest.text;
			}

			if(!string.IsNullOrEmpty(fileText))
			{
				stringsDictByFBID[friendFBID] = JsonMapper.ToObject<Dictionary<string, string>>(fileText);
			}
			else
			{
				// A friend without a file is still known, but has no scores for any level.
				stringsDictByFBID[friendFBID] = new Dictionary<string, string>();
			}
		}


		yield return null;
		_parseReady = true;
		_friendsInfoRetrieved = true;

		OnFBFriendsInfoRetrieved.Invoke();
	}

	protected string getPlayerParseID()
	{
		return FB.UserId + androidParseIDSufix;
	}

	protected string convertFriendParseIdIOSToAndroid(string friendID)
	{
		return friendID + androidParseIDSufix;
	}

	protected string convertFriendParseIdAndroidToIOS(string friendID)
	{
		// Replace removes the suffix wherever it appears in the id, not only at its end.
		return friendID.Replace(androidParseIDSufix, string.Empty);
	}
	#endregion

	/// <summary>
	/// Finds the best level won locally, raises the cached progress to its progressValue, then
	/// walks level indices from that value down to 0. Each level's local score is written without
	/// saving, then one save follows if asked. For a progressValue of 3, the levels at indices 3,
	/// 2, 1 and 0 are written.
	/// </summary>
	private void FetchLocalDataAfterFBLogin(bool mustSaveInParse)
	{
		PersistentDataSystem pds = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance;
		
		string bestLevelWon = pds.GetBestLevelWon ();
		
		GameLevelsData levelData = pds.gameLevelsData;

		GameLevelData lastWon = levelData.getLevelDataByName (bestLevelWon);
		if (lastWon != null) 
		{
			FacebookNewProgressValue(lastWon.progressValue);

			for (int i = lastWon.progressValue; i >= 0; i--) 
			{
				GameLevelData gld = levelData.getDataByIndex (i);
				if (gld != null) 
				{
					int intScore = pds.GetLevelScore(gld.levelName);

					// Written through SetIntValue, so level names keep the higher of the local and
					// the stored score, and nothing is written while logged out.
					SocialManager.Instance.SetIntValue (gld.levelName, intScore, false);
				}
			}
		}

		if(mustSaveInParse)
		{
			SaveData();
		}
	}

	private delegate void LoadPictureCallback(UnityEngine.Texture2D texture);

	/// <summary>
	/// On a Graph error the same request is sent again. Otherwise the one response yields both the
	/// profile and the friend list, and each friend's id, name and picture are recorded before the
	/// friends Parse query starts.
	/// </summary>
	private void APIFriendsRequestCallback(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error)) 
		{
			requestAPIFBFriends ();
			return;
		}

		profile = FacebookUtils.DeserializeJSONProfile(result.Text);
		List<object> friendsList = FacebookUtils.DeserializeJSONFriends(result.Text);

		foreach (object friend in friendsList) 
		{
			var entry = (Dictionary<string,object>) friend;
			var id = (string)entry["id"];
			var name = (string)entry["first_name"];
			
			// The id list is static and survives later logins, so each id is added only once.
			if(!friendsIDs.Contains(id))
			{
				friendsIDs.Add(id);
			}
			friendNameByID[id] = name;
			downloadFriendImage(id);
		}

		StartCoroutine ("RetrieveFriendsData");
	}
	
	private void downloadFriendImage(string friendId)
	{
		// Already cached pictures are not downloaded again; a null texture is not cached.
		if (!friendImages.ContainsKey (friendId)) 
		{
			LoadPictureAPI(FacebookUtils.GetPictureURL(friendId, 128, 128), pictureTexture =>
			{
				if (pictureTexture != null) 
				{
					friendImages.Add (friendId, pictureTexture);
				}
			});
		}
	}

	private IEnumerator RetrieveFriendsData()
	{
		yield return StartCoroutine(RetrieveFriendsParseDataTask());
	}
	
	/// <summary>
	/// A null texture repeats the same request. On success the texture is stored and announced, and
	/// the loading popup is closed.
	/// </summary>
	private void MyPictureCallback(Texture2D texture)
	{
		if (texture == null) 
		{
			LoadPictureAPI(FacebookUtils.GetPictureURL("me", 128, 128), MyPictureCallback);
			return;
		}
		
		_userTexture = texture;
        OnFBUserPictureRetrieved.Invoke(_userTexture);
		hidePopupFBLoading();
	}
	
	private IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
	{
		WWW www = new WWW (url);
		yield return www;
		// Called once the download has finished, with the texture decoded from the response.
		callback (www.texture);
	}
	
	/// <summary>
	/// Asks the Graph API for the picture, reads the image URL from the JSON reply, then downloads
	/// that image. On a Graph error nothing further happens and the callback is not called.
	/// </summary>
	private void LoadPictureAPI(string url, LoadPictureCallback callback)
	{
		FB.API(url, HttpMethod.GET, result => 
		       {
			if(!string.IsNullOrEmpty(result.Error))
			{
				return;
			}
			
			string imageUrl = FacebookUtils.DeserializePictureURLString(result.Text);
			StartCoroutine(LoadPictureEnumerator(imageUrl, callback));
		});
	}

	private void LoadPictureURL(string url, LoadPictureCallback callback)
	{
		StartCoroutine(LoadPictureEnumerator(url,callback));
	}
	
	private void requestAPIFBFriends()
	{
		// One Graph call returns the profile fields and up to 100 friends with first name and id;
		// the same text is parsed for both.
		FB.API("/me?fields=id,email,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, APIFriendsRequestCallback);
	}

	/// <summary>
	/// Returns null when no picture has been cached for the id.
	/// </summary>
	public Texture2D GetImageProfileForID(string id)
	{
		Texture2D texture;
		friendImages.TryGetValue (id, out texture);
		return texture;
	}
	#endregion

	#region Coroutine Tasks
	
	/// <summary>
	/// Turns a Parse task into a coroutine by checking it once per frame. The callback runs on
	/// Unity's main thread, with the result and a null exception on success, or with null and the
	/// task's exception on failure or cancellation.
	/// </summary>
	public IEnumerator ParseQuerySingleResultCoroutine(Task<ParseObject> task, Action<ParseObject, AggregateException> action)
	{
		while (!task.IsCompleted) 
		{
			yield return null;
		}
		
		if(task.IsFaulted || task.IsCanceled)
		{
			action(null, task.Exception);
		}
		else
		{
			action(task.Result, null);
		}
	}
	
	/// <summary>
	/// Works like the single-result version, for queries that return several rows.
	/// </summary>
	public IEnumerator ParseQueryMultipleResultCoroutine(Task<IEnumerable<ParseObject>> task, Action<IEnumerable<ParseObject>, AggregateException> action)
	{
		while (!task.IsCompleted) 
		{
			yield return null;
		}
		
		if(task.IsFaulted || task.IsCanceled)
		{
			action(null, task.Exception);
		}
		else
		{
			action(task.Result, null);
		}
	}
	#endregion
	
}
