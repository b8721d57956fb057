// Stands in for the SponsorPay plugin's answer to a successful virtual-currency request.
namespace SponsorPay
{
	public class SuccessfulCurrencyResponse
	{
		public double DeltaOfCoins { get; set; }
		public string LatestTransactionId { get; set; }
		public string CurrencyId { get; set; }
		public string CurrencyName { get; set; }
	}
}
