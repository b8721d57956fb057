/*
 * Rotates its object about its local up axis by spd degrees per second.
 */
using UnityEngine;

public class SpinToWin : MonoBehaviour {

	public float spd = 10f;
	void Update () {
	
		transform.Rotate( Vector3.up * spd * Time.deltaTime );
	}
}
