/*
 * Pressing Z requests the url and logs whether the request came back without an error, with the
 * time before and after.
 */
using UnityEngine;
using System.Collections;

public class TestWWW : MonoBehaviour {
	
	private bool connected = false;
	
	public string url = "url dummy file";
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Z)){
			StartCoroutine(CheckDownload());
		}
	}
	
	IEnumerator CheckDownload(){
		Debug.Log("Time: "+Time.time);
		// Yielding the nested coroutine waits for it to finish, so the callback has set connected
		// before it is logged.
		yield return StartCoroutine(checkInternetConnection((isConnected)=>{
			                          // handle connection status here
			connected = isConnected;
			
		}));
		
		Debug.Log("Connected: "+connected);
		Debug.Log("Time: "+Time.time);
	}
	
	private IEnumerator checkInternetConnection(System.Action<bool> action){
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null) {
			action (false);
		} else {
			action (true);
		}
	}
}
