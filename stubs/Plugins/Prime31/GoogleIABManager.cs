// Stands in for Prime31's GoogleIABManager, the component that raises the Google billing events.
using System;
using UnityEngine;

namespace Prime31
{
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

		internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
		{
			if (consumePurchaseSucceededEvent != null)
				consumePurchaseSucceededEvent(purchase);
		}
	}
}
