/*
 * Implements the provider contract directly on Unity PlayerPrefs, one call per operation.
 */
using UnityEngine;

public class DataProviderPlayerPrefs : DataProviderBase {
	
	public DataProviderPlayerPrefs() {

	}

	public override bool HasKey(string key) {
		return PlayerPrefs.HasKey(key);
	}

	public override int getIntValue(string key) {
		return PlayerPrefs.GetInt(key);
	}
	
	public override string getStringValue(string key) {
		return PlayerPrefs.GetString(key);
	}

	/// <summary>
	/// Booleans are stored as the ints 1 and 0; only 1 reads as true, and a missing key reads as 0
	/// and so as false.
	/// </summary>
	public override bool getBoolValue(string key) {
		return (PlayerPrefs.GetInt(key) == 1)?true:false;
	}

	public override void setIntValue(string key, int newVal) {
		PlayerPrefs.SetInt(key, newVal);
	}
	
	public override void setStringValue(string key, string newVal) {
		PlayerPrefs.SetString(key, newVal);
	}
	
	public override void setBoolValue(string key, bool newVal) {

		PlayerPrefs.SetInt(key, ((newVal == true)?1:0));
	}
	
	/// <summary>
	/// DeleteAll removes every PlayerPrefs key of the application, not only keys written through
	/// this provider.
	/// </summary>
	public override void clearAll() {
		PlayerPrefs.DeleteAll();
	}
	
	public override void deleteKey(string keyToDelete) {
		PlayerPrefs.DeleteKey(keyToDelete);
	}
}
