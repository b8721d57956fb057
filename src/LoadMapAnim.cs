/*
 * On start, spawns a copy of animObj as a child of this object, at its local origin with unit
 * scale.
 */
using UnityEngine;

public class LoadMapAnim : MonoBehaviour {

	public GameObject animObj;

	void Start ()
	{
		GameObject characterAnim = Instantiate(animObj, transform.position, transform.rotation);
		characterAnim.transform.SetParent(transform);

		characterAnim.transform.localPosition = new Vector3 (0, 0, 0);
		characterAnim.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
	}

	void Update ()
	{
	
	}
}
