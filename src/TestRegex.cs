using UnityEngine;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

public class TestRegex : MonoBehaviour {
	
	public string[] testSubjects;
	public bool getOnlyNumbers = true;


	void Update () {
		if (Input.GetKeyDown(KeyCode.A))
		{
			foreach( string s in testSubjects)
			{
				if (getOnlyNumbers)
				{
					Debug.Log(GetNumbersFromString(s).ToString());
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.I))
		{
			foreach( string s in testSubjects)
			{
				if (getOnlyNumbers)
				{
					Debug.Log(GetNumbersFromString(s).ToString());
				}
			}
		}
	}
	public static int GetCentsNumbersFromString(string priceWithCurrency){
		int result = 0;
		//test with 0,99€
		Regex regInteger = new Regex(@"([^0\.\d\,])");
		// Keeps only digits, dots and commas, so "US$ 4.50" becomes "4.50" and, after the steps
		// below, 450 cents.
		string cleanPrice = regInteger.Replace(priceWithCurrency,string.Empty);

		Regex regDot = new Regex(@"([^0\d])([^0\d])");
		cleanPrice = regDot.Replace(cleanPrice,"$1.$2");

		if(cleanPrice.StartsWith("."))
		{
			cleanPrice = cleanPrice.Remove(0,1);
		}
		// A comma or dot before the last one or two digits is the decimal point; any other one
		// groups digits. "1.299,99" and "1,299.99" both give 1299.99.
		cleanPrice = Regex.Replace(cleanPrice, @"[.,](?!\d{1,2}$)", string.Empty).Replace(',', '.');

		if(!string.IsNullOrEmpty(cleanPrice))
		{
			// Parsed invariantly once any comma has become a dot; a malformed string throws here,
			// outside the try, while empty input returns 0.
			double doublePrice = Double.Parse(cleanPrice, CultureInfo.InvariantCulture);
			try
			{
				result = (int)Math.Round(doublePrice*100);
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}
		
		return result; 
	}
	
	public static float GetNumbersFromString(string s)
	{
		string regex = @"\D";
		// Whatever comes before the first digit (a currency symbol) is dropped first.
		string[] partitions = Regex.Split(Regex.Replace(s, @"^\D+", string.Empty), regex);
		string matchPartition = "MISSMATCH";
		
		for (int i = 0; i < partitions.Length; i++)
		{
			if (Regex.IsMatch(partitions[i], regex))
			{
				matchPartition = partitions[i];
			}
		}
		// Only the first two digit groups are joined, so "$1.99" becomes "1.99"; a failed parse
		// leaves dev at 0.
		matchPartition = partitions[0] + (partitions.Length > 1? "."+partitions[1] : string.Empty);
		
		float dev = -1;
		bool result = float.TryParse(matchPartition, NumberStyles.Float, CultureInfo.InvariantCulture, out dev);
		return dev;
	}
}
