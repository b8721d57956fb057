/*
 * Runs a Facebook login from a popup and fills a scrolling list with friends' scores for the
 * current level. A button press subscribes to the login-finished event for that one attempt. A
 * successful login then subscribes to the friends-data event and requests scores for
 * main.levelFileName. The data callback hides the loading indicator and creates one row per
 * friend, or hides the bottom area when the list is empty. OnDisable drops whichever of the two
 * subscriptions is still held.
 */
using UnityEngine;
using UnityEngine.UI;
using com.CYNORIX.GameManagerFramework;
using Facebook;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;

public class FacebookPopUpContent : BubbleShooterMonoBehaviour
{
	[SerializeField]
	private Button btnFB;
	[SerializeField]
	private ScrollRect scroll;
	[SerializeField]
	private GameObject loading;
	[SerializeField]
	private GameObject bottomBase;
	[SerializeField]
	private UserScoreForLevel scoreUserInfoPrefab;
	[SerializeField]
	private Text debugStencil;

    // Use this for initialization
    void Start()
	{
	}
	
	void OnDisable()
	{
		if (SocialManager.exists) {
			SocialManager.Instance.OnFriendsDataForLevelRetrieved.RemoveListener(GetScoreFriendsForLevelCallback);
			SocialManager.Instance.OnFBLoggedInFinished.RemoveListener(OnLoginFBFinished);
		}
	}

	public void buttonLoginFBPushed()
	{
		Debug.Log("button fb pushed");
        // Disabled while the login runs; OnLoginFBFinished enables it again.
        btnFB.interactable = false;
		// The subscription lasts only for this attempt, because OnLoginFBFinished removes it.
		SocialManager.Instance.OnFBLoggedInFinished.AddListener(OnLoginFBFinished);
		SocialManager.Instance.LoginFBFlow();
	}

	void OnLoginFBFinished()
	{
		// The button stays visible, to try again, when the login did not succeed.
		btnFB.gameObject.SetActive(!FB.IsLoggedIn);
		// The button is re-enabled whatever the login outcome, undoing the lock set on the press.
		btnFB.interactable = true;
		SocialManager.Instance.OnFBLoggedInFinished.RemoveListener(OnLoginFBFinished);
		if (FB.IsLoggedIn) {
            getAndShowFriendsData ();
		}
	}

	void getAndShowFriendsData()
	{
		// The loading indicator stays up until GetScoreFriendsForLevelCallback hides it.
		loading.SetActive(true);
		SocialManager.Instance.OnFriendsDataForLevelRetrieved.AddListener(GetScoreFriendsForLevelCallback);
		SocialManager.Instance.GetScoreFriendsForLevel(main.levelFileName);

	}

	/// <summary>
	/// Rows are built from the end of the list backwards, so the last entry gets position 1. With
	/// three friends, i runs 2, 1, 0 and gets positions 1, 2, 3.
	/// </summary>
	void GetScoreFriendsForLevelCallback(List<FriendScoreData> friendsDataList)
	{
		int friendsDataListCount = friendsDataList.Count;

		int userPopUpsForShow = friendsDataListCount;

		loading.SetActive(false);

		if(friendsDataListCount<1)
		{
			bottomBase.SetActive(false);
		}else
		{
            FriendScoreData data;
            UserScoreForLevel userPopUp;

            int pos = 1,i= friendsDataListCount-1;

            // Without stencil buffer support, at most four rows are built and scrolling is turned
            // off. With 7 friends, only entries 6 down to 3 appear.
            if (!this.SupportsStencilBuffer() && friendsDataListCount > 4)
            {
                userPopUpsForShow = 4;         
                scroll.enabled = false;
            }

            scroll.gameObject.SetActive(true);

			while(userPopUpsForShow>0) {
				data = friendsDataList[i];
				userPopUp = Instantiate(scoreUserInfoPrefab);
				userPopUp.gameObject.transform.SetParent(scroll.content);
				// SetParent keeps the world scale by default, so the local scale is set back to
				// one after reparenting.
				userPopUp.transform.localScale = Vector3.one;

				userPopUp.ConfigureUserScore(data.name,data.score,pos,data.profileImage);

				++pos;
				--userPopUpsForShow;
				--i;
			}

			// This jumps the list back to its left end after the rows are added.
			scroll.horizontalNormalizedPosition = 0;
		}
	}

}
