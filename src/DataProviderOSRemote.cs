/*
 * Adapts OsRemoteStorage to the DataProviderBase contract, forwarding each call unchanged to an
 * AndroidRemoteStorage that the constructor creates and that starts Play Games sign-in at once.
 */
using System;

public class DataProviderOSRemote : DataProviderBase {

	protected OsRemoteStorage _remoteStorage;
	protected Action<bool> _refreshCallback;

	protected RemoteStorageState _state;
	public RemoteStorageState currentState
	{ get { return _state; } }

	public DataProviderOSRemote() {
		_remoteStorage = new AndroidRemoteStorage();
	}

	#region dataprovider interface

	public override bool HasKey(string key) {
		return _remoteStorage.Haskey(key);
	}

	public override int getIntValue(string key) {
		return _remoteStorage.getIntValue(key);
	}
	
	public override string getStringValue(string key) {
		return _remoteStorage.getStringValue(key);
	}

	public override bool getBoolValue(string key) {
		return _remoteStorage.getBoolValue(key);
	}

	public override void setIntValue(string key, int newVal) {
		_remoteStorage.setIntValue(key, newVal);
	}
	
	public override void setStringValue(string key, string newVal) {
		_remoteStorage.setStringValue(key, newVal);
	}

	public override void setBoolValue(string key, bool newVal) {
		_remoteStorage.setBoolValue(key, newVal);
	}

	public override void clearAll() {
		_remoteStorage.clearAll();
	}
	
	public override void deleteKey(string keyToDelete) {
		_remoteStorage.deleteKey(keyToDelete);
	}
	#endregion

	/// <summary>
	/// Stores the caller's callback and hands the storage a wrapper; a second refresh before the
	/// first completes replaces the stored callback, so only the latest caller is notified, and
	/// only if the storage calls the wrapper.
	/// </summary>
	public void refreshOSStorageData(Action<bool> callback = null) {
		_refreshCallback = callback;
		_remoteStorage.refreshCachedData(osStorageDataRefreshCallback);
	}
	
	protected void osStorageDataRefreshCallback(bool finished) {
		if(_refreshCallback != null) {
			_refreshCallback(finished);
		}
	}
}
