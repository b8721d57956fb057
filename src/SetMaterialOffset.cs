/*
 * Applies a fixed texture offset to the material's "_Diffuse" property once at start.
 */
using UnityEngine;

public class SetMaterialOffset : MonoBehaviour {

    public Vector2 materialOffset = Vector2.zero;

	// Use this for initialization
	void Start () {
        GetComponent<Renderer>().material.SetTextureOffset("_Diffuse", materialOffset);
	}
	
}
