using UnityEngine;

/// <summary>
/// T is constrained to be a MonoBehaviour itself.
/// </summary>
public class GenericCustomMono <T> : MonoBehaviour where T: MonoBehaviour  {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
