/*
 * Each frame, this object's x is set to Follower's x, while its own y and z stay unchanged.
 */
using UnityEngine;

public class shadowfollower : MonoBehaviour 
{	public Transform Follower;
	
	void Update()
	{ transform.position = new Vector3(Follower.position.x, transform.position.y, transform.position.z); }
}
