/*
 * Logs every frame until callbackTest runs, then logs whether the store reported
 * STORE_INITIALIZED.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.PurchasesSystem;

public class JsonTest : MonoBehaviour {
	private bool callbackCalled;

	void Start () {
		Debug.Log("INIT STORE");
		
	}

	void Update(){
		if(!callbackCalled){
			Debug.Log("WAITING FOR STORE");
		}
	}
	
	/// <summary>
	/// Matches the callback signature that ManagerPurchases.InitStore expects.
	/// </summary>
	public void callbackTest(bool initialized, StoreInitCallbackInfo info){
		callbackCalled=true;

		if(info == StoreInitCallbackInfo.STORE_INITIALIZED){
			Debug.Log("STORE INITIALIZED");
		}
		else {
			Debug.Log("STORE FAILED WITH ERROR: ");
		}
	}
}
