using UnityEngine;

public class ImageTextLanguage : MonoBehaviour {

	public  GameObject defaultText;
	/// <summary>
	/// Only the Chinese text object is switched on; defaultText is never touched here.
	/// </summary>
	public  GameObject chineseText;

	void Awake(){

		chineseText.SetActive (true);
	}

	// Update is called once per frame
	void Update () {

	}
}
