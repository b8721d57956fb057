/// <summary>
/// State of the cloud mirror of the saves (PersistentDataSystem.remoteStorageState).
/// </summary>
public enum RemoteStorageState {Error, NotLogged, Loading, Ready, Updating};

/// <summary>
/// OnlyLocal: the saves come from PlayerPrefs alone; FullyReady: the cloud mirror is merged too.
/// </summary>
public enum PersistentDataSystemState {Initializing, OnlyLocal, FullyReady};
