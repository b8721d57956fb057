// Stands in for the SponsorPay plugin's request error.
namespace SponsorPay
{
	public class RequestError
	{
		public string Type { get; set; }
		public string Code { get; set; }
		public string Message { get; set; }
	}
}
