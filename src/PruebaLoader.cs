/*
 * Test helper. Pressing A asks the CylinderSectionLoader on this object to load the asset at path,
 * and the callback logs the loaded asset's name when loading finishes.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;

public class PruebaLoader : MonoBehaviour {

	protected CylinderSectionLoader loaderr;
	public string path = "PruebaParaElLoader";

	static CylinderSectionLoader.OnLoadFinishDelegate onLoadFinish;
	// Use this for initialization
	void Start () {
		loaderr = GetComponent<CylinderSectionLoader>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.A))
		{
			loaderr.LoadGameObject(path, delegate( CylinderSectionLoader loader, string loadedPath,	GameObject asset, object userData ) 
			{
				Debug.Log(asset.name);
			},
			null);
		}
	}
}
