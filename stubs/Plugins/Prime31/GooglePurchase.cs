// Stands in for Prime31's GooglePurchase: one Google Play purchase record.
namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string originalJson;
		public string signature;
	}
}
