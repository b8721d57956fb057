using UnityEngine;

public class LoadAssetOnStart : MonoBehaviour {

    public string asset;

	// Use this for initialization
	void Start () {
        // Loads asynchronously and creates one copy once the asset arrives.
        AssetLoader.LoadAssetByName<GameObject>(asset, OnAssetLoaded);
	}

	void OnAssetLoaded(GameObject myasset)
	{
		Instantiate(myasset);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
