using UnityEngine;

public class TestAssetLoader : MonoBehaviour {

	public AudioSource myAudiosource;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.A)){
			string AssetName = "MNB_FX2";
			// The clip is assigned only when the loader invokes OnAudioLoaded. Each press of A
			// requests another load.
			AssetLoader.LoadAssetByName<AudioClip> (AssetName, OnAudioLoaded);
		}
	}

	private void OnAudioLoaded(AudioClip aud){
		myAudiosource.clip = aud;
		DebugColor.Log("LOADED CLIP", "yellow", true);
	}

}
