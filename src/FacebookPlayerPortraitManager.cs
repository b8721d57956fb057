/*
 * Shows or hides a Facebook player portrait on a map button. It starts visible when the player is
 * logged in to Facebook and is re-checked on every login or logout. Whenever the cylinder loads or
 * unloads a map piece, the portrait is re-checked against the button indices that the event
 * carries. Visibility always requires an active Facebook login.
 */
using com.CYNORIX.GameManagerFramework;
using UnityEngine;
using com.CYNORIX.Other;
using Facebook;
using ElmeNex.Cymetec;
using System.Collections.Generic;

public class FacebookPlayerPortraitManager : MonoBehaviour {
	[SerializeField]
	private FacebookCameraFacingBillboard _playerPortrait;

	[SerializeField]
	private CylinderInitializer _initializer;

	/// <summary>
	/// This index is compared against the button index lists that arrive with map-piece load and
	/// unload events.
	/// </summary>
	public int buttonIdx;

	private void Start () {
        checkFBLoggedPlayerPortrait();   
		SocialManager.Instance.OnFBLoggedInFinished.AddListener(handleOnLoggedIn);
		SocialManager.Instance.OnFBLoggedOutFinished.AddListener(handleOnLoggedOut);
		_initializer.OnMapPieceLoaded.AddListener(handleOnMapPieceLoaded);
		_initializer.OnMapPieceUnLoaded.AddListener(handleOnMapPieceUnloaded);
	}

	private void OnDisable() {
		if (SingletonGameObject<SocialManager>.exists) {
			SocialManager.Instance.OnFBLoggedInFinished.RemoveListener(handleOnLoggedIn);
			SocialManager.Instance.OnFBLoggedOutFinished.RemoveListener(handleOnLoggedOut);
		}
	}

	// ---------------------------------------------------------------------
	// ---
	// ---
	// --- CALLBACKS
	// ---
	// ---
	// ----------------------------------------------------------------------
	void handleOnLoggedIn (){
        checkFBLoggedPlayerPortrait();
    }
	void handleOnLoggedOut (){
        checkFBLoggedPlayerPortrait();
    }
	
	void handleOnMapPieceLoaded (List<int> buttonsLoaded) {
		checkPlayerPortraitOnButtonsChanged(buttonsLoaded);
	}

	void handleOnMapPieceUnloaded (List<int> buttonsLoaded) {
		checkPlayerPortraitOnButtonsChanged(buttonsLoaded);
	}

	/// <summary>
	/// Load and unload events both hand over a list. The portrait shows only if that list contains
	/// buttonIdx: with buttonIdx 3, the list {1, 2} hides it and {3, 4} shows it.
	/// </summary>
	void checkPlayerPortraitOnButtonsChanged(List<int> buttonsLoaded) {

		if (!buttonsLoaded.Contains(buttonIdx)) {
			showPlayerPortrait(false);
		} else {
			showPlayerPortrait(true);
		}
	}

	void checkFBLoggedPlayerPortrait () {
		showPlayerPortrait(true);
	}

	/// <summary>
	/// Both conditions must hold, so a logged-out player never sees the portrait, whatever mustShow
	/// is.
	/// </summary>
	void showPlayerPortrait (bool mustShow) {
		_playerPortrait.gameObject.SetActive(FB.IsLoggedIn && mustShow);
	}
}
