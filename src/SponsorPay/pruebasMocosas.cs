/*
 * Holds plain data types for the SponsorPay plugin and a helper that logs that the called method
 * does nothing on the current platform. The response classes share the success flag from
 * AbstractResponse and add their own error and availability or result fields.
 */
using UnityEngine;

using SponsorPay;

using ElmeNex.BubbleShooter.Internal;

using System.Diagnostics;
using System.Reflection;
		
namespace SponsorPay
{
	public class SPLocation
	{
		public SPLocation ()
		{
		}
		
		public double Long {
			get;
			set;
		}
			
		public double Lat {
			get;
			set;
		}
	}
	
	public class SPUtils
	{
		public SPUtils ()
		{
		}
		
		public static void printWarningMessage ()
		{	UnityEngine.Debug.Log ("WARNING: SponsorPay plugin is not available on this platform.");
			UnityEngine.Debug.Log ("WARNING: the \"" + GetMethodName () + "\" method does not do anything");
		}

		/// <summary>
		/// Frame 0 is this method and frame 1 is printWarningMessage, so frame 2 is the method that
		/// called printWarningMessage, whose name is logged.
		/// </summary>
		private static string GetMethodName()
		{	StackTrace st = new StackTrace ();
			
			StackFrame sf = st.GetFrame (2);
			
			return sf.GetMethod ().Name;
		}
	}
	
	public class BrandEngageResponse : AbstractResponse
	{
		public BrandEngageResponse ()
		{
		}
		
		public string error { get; set; }
		
		public bool offersAvailable { get; set; }
	}
	
	public class InterstitialResponse : AbstractResponse
	{
		public InterstitialResponse ()
		{
		}
		
		public string error { get; set; }
				
		public bool adsAvailable { get; set;}
	}
	
	public class InterstitialAdStatus : AbstractResponse
	{
		public InterstitialAdStatus ()
		{
		}
		
		public string error { get; set; }
				
		public string closeReason { get; set;}
	}
	
	public class VCSResponse : AbstractResponse
	{
		public VCSResponse ()
		{
		}
		
		/// <summary>
		/// Unlike the other responses, the error here is a RequestError object rather than a
		/// string.
		/// </summary>
		public RequestError error { get; set; }
						
		public SuccessfulCurrencyResponse transaction { get; set; }
	}
	
	public class AbstractResponse
	{
		public AbstractResponse ()
		{
		}
		
		public bool success { get; set; }
		
	}

}
