/*
 * Abstract typed key-value store contract for the PlayerPrefs and OS-remote providers: get, set,
 * delete and clear, with HasKey answering false unless overridden.
 */
using UnityEngine;

public abstract class DataProviderBase {

	public abstract int getIntValue(string key);
	public abstract string getStringValue(string key);
	public abstract bool getBoolValue(string key);

	public abstract void setIntValue(string key, int newVal);
	public abstract void setStringValue(string key, string newVal);
	public abstract void setBoolValue(string key, bool newVal);

	public abstract void clearAll();
	public abstract void deleteKey(string key);

	public virtual bool HasKey(string key) {
		return false;
	}
}
