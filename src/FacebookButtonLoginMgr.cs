/*
 * Keeps the Facebook login button clickable only while logged out, checking again on enable and on
 * SocialManager's login and logout events.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework;
using UnityEngine.UI;

public class FacebookButtonLoginMgr : MonoBehaviour
{
    [SerializeField]
    private Button btnFB;

    private void OnEnable()
    {
        btnFB.interactable = !Facebook.FB.IsLoggedIn;
        SingletonGameObject<SocialManager>.Instance.OnFBLoggedInFinished.AddListener(OnLoginFBFinished);
        SingletonGameObject<SocialManager>.Instance.OnFBLoggedOutFinished.AddListener(OnLogOutFBFinished);
    }

    private void OnDisable()
    {
        // Unsubscribes only while SocialManager still exists, which it may not at shutdown.
        if (SingletonGameObject<SocialManager>.exists)
        {
            SingletonGameObject<SocialManager>.Instance.OnFBLoggedInFinished.RemoveListener(OnLoginFBFinished);
            SingletonGameObject<SocialManager>.Instance.OnFBLoggedOutFinished.RemoveListener(OnLogOutFBFinished);
        }
    }

    public void buttonLoginFBPushed()
    {
        Debug.Log("button fb pushed");
        // Disabled during the login flow to stop repeat presses; OnLoginFBFinished turns it back
        // on if the login did not succeed.
        btnFB.interactable = false;
        SingletonGameObject<SocialManager>.Instance.LoginFBFlow();
    }

    private void OnLoginFBFinished()
    {
        btnFB.interactable = !Facebook.FB.IsLoggedIn;
    }

    private void OnLogOutFBFinished()
    {
        btnFB.interactable = !Facebook.FB.IsLoggedIn;
    }
}
