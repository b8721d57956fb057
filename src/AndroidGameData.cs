/*
 * Holds save data in four string-keyed dictionaries and converts it to and from JSON with LitJson.
 * ToBytes and FromBytes both go through the platform's default text encoding, so bytes are read
 * back with the same encoding that wrote them.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class AndroidGameData  {

	public	Dictionary<string, int> scoresByLevel;
	public	Dictionary<string, int> starsByLevel;

	//generic non level related
	public Dictionary<string, int> intPlayerPrefs;
	public Dictionary<string, string> stringPlayerPrefs;
	
	public AndroidGameData() {
		scoresByLevel = new Dictionary<string, int> ();
		starsByLevel = new Dictionary<string, int> ();
		intPlayerPrefs = new Dictionary<string, int>();
		stringPlayerPrefs = new Dictionary<string, string>();
	}

	public override string ToString() {
		string json = LitJson.JsonMapper.ToJson(this);
		return json;
	}

	public byte[] ToBytes() {
		return Encoding.Default.GetBytes(ToString());
	}
	
	public static AndroidGameData FromBytes(byte[] bytes) {
		string jsonString = Encoding.Default.GetString (bytes);
		return FromString (jsonString);
	}

	public static AndroidGameData FromString(string s) {

		Debug.Log ("AndroidGameData FromString " + s);

		// Null or empty input yields a fresh instance with four empty dictionaries instead of a
		// parse attempt.
		if(string.IsNullOrEmpty(s) ) {
				return new AndroidGameData();
		}
		return JsonMapper.ToObject<AndroidGameData>(s);
	}
}
