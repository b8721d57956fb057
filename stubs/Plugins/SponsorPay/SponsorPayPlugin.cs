// Stands in for the SponsorPay (Fyber) plugin object the game drives. No network and no offers: video
// requests answer "no offers", a video start ends in an error and coin requests fail.
using System;

namespace SponsorPay
{
	public class SponsorPayPlugin
	{
		public event Action<SuccessfulCurrencyResponse> OnSuccessfulCurrencyRequestReceived;
		public event Action<RequestError> OnDeltaOfCoinsRequestFailed;
		public event Action<bool> OnBrandEngageRequestResponseReceived;
		public event Action<string> OnBrandEngageRequestErrorReceived;
		public event Action<string> OnNativeExceptionReceived;
		public event Action<string> OnOfferWallResultReceived;
		public event Action<string> OnBrandEngageResultReceived;

		public void ShowBrandEngageRewardNotification(bool show)
		{
		}

		public void ShowVCSNotifications(bool show)
		{
		}

		public void EnableLogging(bool enable)
		{
		}

		public void Start(string appId, string userId, string securityToken)
		{
		}

		public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
		{
			if (OnBrandEngageRequestResponseReceived != null)
				OnBrandEngageRequestResponseReceived(false);
		}

		public void StartBrandEngage()
		{
			if (OnBrandEngageResultReceived != null)
				OnBrandEngageResultReceived("ERROR");
		}

		public void RequestNewCoins()
		{
			if (OnDeltaOfCoinsRequestFailed != null)
				OnDeltaOfCoinsRequestFailed(new RequestError { Type = "ERROR_OTHER", Code = string.Empty, Message = "The currency server cannot be reached" });
		}
	}
}
