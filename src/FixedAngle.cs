using UnityEngine;

public class FixedAngle : MonoBehaviour {
	public Vector3 rotation;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Runs in LateUpdate so this fixed rotation overrides any rotation set during Update.
	/// </summary>
	void LateUpdate () {
		transform.eulerAngles = rotation; 
	}
}
