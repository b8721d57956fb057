// Stands in for Prime31's GoogleIABManager, the component that raises the Google billing events
// (never raised here: no purchase succeeds).
using System;
using UnityEngine;

namespace Prime31
{
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	}
}
