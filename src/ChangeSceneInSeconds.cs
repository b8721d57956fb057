/*
 * After Start, waits secondsToWait, opens every bundle from BundleConfig, then loads the scene
 * named in level.
 */
using UnityEngine;
using System.Collections;

public class ChangeSceneInSeconds : MonoBehaviour
{
	public string level;
	public float secondsToWait;
	
	
	void Start () {
		StartCoroutine(ChangeInSeconds(level, secondsToWait));
	}
	
	
	void Update () {
	
	}
	
	
	IEnumerator ChangeInSeconds(string scene, float seconds)
	{
	
		yield return new WaitForSeconds(seconds);
		
			
		BundleLoader.Instance.OpenBundles(BundleConfig.AllBundles(), x =>
		{
	
			// Loading runs inside the callback, so it happens only once OpenBundles calls back.
			Application.LoadLevel(scene);
		});
	}


}
