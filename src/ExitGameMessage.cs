/*
 * Calls UcSend.ExitGame on every Escape key release; the right side of the || needs no platform.
 */
using UnityEngine;

public class ExitGameMessage : MonoBehaviour {

	public PopUpManagerSettings pop;
	void Update () {

		if(Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)||Input.GetKeyUp(KeyCode.Escape)){
			UcSend.ExitGame();
		}

	

	}
}
