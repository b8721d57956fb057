/*
 * Pressing A downloads a bundle, parses its main asset as a JSON index with LitJson, and logs the
 * index name and each element path.
 */
using UnityEngine;
using System.Collections;

public class TestingAssetBundles : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.A)){
			StartCoroutine(LoadAssetCoroutine());
		}
	}
	
	IEnumerator LoadAssetCoroutine(){
		string url = "https://downloads.example/bundles/Bundle4.unity3d";
        yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, 1));
        Debug.Log("AssetBundle downloaded");
        // The url and version 1 must match the download call above to fetch the same bundle.
        AssetBundle bundle = AssetBundleManager.getAssetBundle(url, 1);
		TextAsset textAsset = bundle.mainAsset as TextAsset;
		AssetBundleIndex myIndex = LitJson.JsonMapper.ToObject<AssetBundleIndex>(textAsset.text);
		Debug.Log(myIndex.name);
		foreach(AssetBundleElement el in myIndex.assets){
			Debug.Log("ELEMENT: "+el.path);
		}
	}
 }
