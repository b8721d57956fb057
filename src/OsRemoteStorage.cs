/*
 * Abstract contract for cloud-backed stores used by DataProviderOSRemote: typed get and set, key
 * check, delete, clear, and refreshCachedData, whose callback defaults to null.
 */
using System;

public abstract class OsRemoteStorage {

	public abstract bool Haskey(string key);
	
	public abstract int getIntValue(string key);
	public abstract string getStringValue(string key);
	public abstract bool getBoolValue(string key);
	
	public abstract void setIntValue(string key, int newVal);
	public abstract void setStringValue(string key, string newVal);
	public abstract void setBoolValue(string key, bool newVal);
	public abstract void refreshCachedData(Action<bool> callback = null);
	public abstract void clearAll();
	
	public abstract void deleteKey(string key);
}
