using UnityEngine;

using ElmeNex.BubbleShooter.Internal;

public class TestDimension : MonoBehaviour {

	private PersistentDataSystem pds;
	public string Dimension = string.Empty;

	// Use this for initialization
	void Start () {
		pds = SingletonGameObject<PersistentDataSystem>.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		// Polled every frame so the inspector field tracks the current value. Unity runs Start
		// before the first Update, so pds is already set here.
		Dimension = pds.GetPlayerDimension();
	}

}
