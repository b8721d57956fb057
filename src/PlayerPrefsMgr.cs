/*
 * Stores objects in PlayerPrefs as JSON under a caller's key, converting both ways with LitJson,
 * and can delete a key.
 */
using UnityEngine;
using LitJson;

public class PlayerPrefsMgr
{
	public static T GetDataFromPlayerPrefs<T>(string PlayerPrefString) where T : new()
	{
		string jsonString = PlayerPrefs.GetString(PlayerPrefString);

		if (!string.IsNullOrEmpty(jsonString))
		{
			return JsonMapper.ToObject<T>(jsonString);
		}
		else
		{
			// When nothing is stored, value types return their default and reference types get a
			// new instance instead of null.
			var t = default(T);
			if (t != null)
			{
				t = default(T);
				return t;
			}
			else
			{
				return new T();
			}
		}
	}
	
	public static void SaveDataToPlayerPrefs<T>(T data, string PlayerPrefString) where T : new()
	{
		string jsonString = JsonMapper.ToJson(data);
		if (!string.IsNullOrEmpty(jsonString))
		{
			PlayerPrefs.SetString(PlayerPrefString, jsonString);
		}
	}

	public static void CleanPlayerPref (string PlayerPrefString)
	{
		PlayerPrefs.DeleteKey(PlayerPrefString);
	}
}
