/*
 * Wraps the rewarded-offer plugin for the game. On start it keeps itself across scene loads, wires
 * the plugin's callbacks to its handlers and starts the plugin with the credentials for the
 * running platform. Callers request and play videos or coin updates through its methods. They
 * learn the results through the public Action fields, and each handler raises its Action with this
 * manager only when a listener is subscribed.
 */
using UnityEngine;
using System.Collections;

public class SponsorPayMgr : MonoBehaviour 
{
	SponsorPay.SponsorPayPlugin sponsorPayPlugin ;
    public System.Action<SponsorPayMgr> OnInternalError;
    public System.Action<SponsorPayMgr> OnOffersAvaible;
    public System.Action<SponsorPayMgr> OnNotOffersAvaible;
    public System.Action<SponsorPayMgr> OnOffersError; 
    public System.Action<SponsorPayMgr> OnVideoFinished;
    public System.Action<SponsorPayMgr> OnVideoCancelled;
    public System.Action<SponsorPayMgr> OnRewardReceived;
    public System.Action<SponsorPayMgr> OnRewardFailed;	
	public string appId = "YOUR_APP_ID";
	public string securityToken = "YOUR_SECURITY_TOKEN";


    public string appId_IOS = "YOUR_APP_ID";
    public string securityToken_IOS = "YOUR_SECURITY_TOKEN";

    bool started = false;
    void Awake()
    {
        // When the plugin instance already exists at wake, this whole game object is destroyed.
        if (SponsorPayPluginMonoBehaviour.PluginInstance != null)
        {
           Debug.Log("ATENCION:Cuidado se esta destruyendo un Fyber,porque se a vuelto a cargar el main.Si no esta bien la ejecucion de los scripts igual se lia.");
            MonoBehaviour.Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start () 
	{   DontDestroyOnLoad(gameObject);
		sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		sponsorPayPlugin.OnSuccessfulCurrencyRequestReceived += OnSuccessfulCurrencyRequestReceived;
		sponsorPayPlugin.OnDeltaOfCoinsRequestFailed += OnSPDeltaOfCoinsRequestFailed;
		sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
		sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
		sponsorPayPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;
		sponsorPayPlugin.OnOfferWallResultReceived += OnOFWResultReceived;
		sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;
		sponsorPayPlugin.ShowBrandEngageRewardNotification(false);
		sponsorPayPlugin.ShowVCSNotifications(false);
		sponsorPayPlugin.EnableLogging(true);

		// Every platform other than Android, including the editor, starts with the iOS
		// credentials.
		if (Application.platform == RuntimePlatform.Android) 
		{
			Debug.Log("Using Fyber in Android Platform");
	        sponsorPayPlugin.Start(appId, null, securityToken);
		}
		else
		{
			Debug.Log("Using Fyber in Ios Platform");
			sponsorPayPlugin.Start(appId_IOS, null, securityToken_IOS);
		}
        started = true;
	}

	public void RequestVideo()
	{
		sponsorPayPlugin.RequestBrandEngageOffers(null,false);
	}

	public void PlayVideo()
	{
		sponsorPayPlugin.StartBrandEngage();
	}

	public void RequestCoins()
	{
		sponsorPayPlugin.RequestNewCoins();
	}
	
	public void RequestReward()
	{
		// The three-second delay runs as a coroutine on this object, so it stops if the object is
		// deactivated or destroyed first.
		StartCoroutine(RequestReward(3f));	
	}
	
	System.Collections.IEnumerator RequestReward( float seconds )
	{
		yield return new WaitForSeconds (seconds);
		Debug.Log("RequestNewCoins");
		sponsorPayPlugin.RequestNewCoins();
	}
	
	

	/// <summary>
	/// A successful currency response raises OnRewardReceived before it logs the response's
	/// details.
	/// </summary>
	public void OnSuccessfulCurrencyRequestReceived(SponsorPay.SuccessfulCurrencyResponse response)
	{
		if (OnRewardReceived != null)
			OnRewardReceived(this);
			
		Debug.Log("Delta of coins: " + response.DeltaOfCoins + ". Transaction ID: " + response.LatestTransactionId + ". Currency ID: " + response.CurrencyId + ". Currency Name: " + response.CurrencyName);
	}

	/// <summary>
	/// A failed coin request raises OnRewardFailed, then logs the error's type, code and message.
	/// </summary>
	public void OnSPDeltaOfCoinsRequestFailed(SponsorPay.RequestError error)
	{
        if (OnRewardFailed != null)
            OnRewardFailed (this);

		Debug.Log("Error Type: " + error.Type + ". Error Code: " + error.Code + ". Error Message: " + error.Message);
	}

	/// <summary>
	/// Raises OnOffersAvaible or OnNotOffersAvaible according to the plugin's answer.
	/// </summary>
	public void OnSPBrandEngageResponseReceived(bool offersAvailable)
	{
		if (offersAvailable) 
		{
			Debug.Log("OFFERS_AVAILABLE");
            if (OnOffersAvaible != null)
                OnOffersAvaible (this);
		}
		else
        {
            Debug.Log("NO_OFFERS_AVAILABLE");
			if(OnNotOffersAvaible != null)
			   OnNotOffersAvaible(this);
		}

	}

    public void OnSPBrandEngageErrorReceived(string message)
    {
        Debug.Log("BrandEngage Error Received: " + message);
        if (OnOffersError != null)
            OnOffersError (this);
    }

	public void OnNativeExceptionReceivedFromSDK(string message)
	{
        if (OnInternalError != null)
            OnInternalError (this);
		Debug.Log("Native Exception Received From SDK: " + message);
	}

	/// <summary>
	/// Offer-wall results are only logged, and no Action is raised.
	/// </summary>
	public void OnOFWResultReceived(string message)
	{
		Debug.Log("Offer Wall Result Received: " + message);
	}

	public void OnMBEResultReceived(string message)
	{
		Debug.Log("BrandEngage Result Received: " + message);
        // Only the exact message CLOSE_FINISHED counts as a finished video. Every other result
        // message raises OnVideoCancelled, whatever it says.
        if (message.Equals ("CLOSE_FINISHED")) {
            if (OnVideoFinished != null)
                OnVideoFinished (this);
        } else {
            if (OnVideoCancelled != null)
                OnVideoCancelled(this);
        }
	}
}
