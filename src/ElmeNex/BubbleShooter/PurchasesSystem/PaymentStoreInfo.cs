/*
 * Component holding one store product's ID, texts, currency and numeric price.
 */
using UnityEngine;

namespace ElmeNex.BubbleShooter.PurchasesSystem
{
	public class PaymentStoreInfo : MonoBehaviour
	{
		public string appID;
		public string title;
		public string currencyCode;
		public string description;
		public float price;
	}
}
