using UnityEngine;
using System;
using System.Text.RegularExpressions;

public static class TestRegex {
	
	public static int GetCentsNumbersFromString(string priceWithCurrency){
		int result = 0;
		//test with 0,99€
		Regex regInteger = new Regex(@"([^0\.\d\,])");
		string cleanPrice = regInteger.Replace(priceWithCurrency,string.Empty);

		Regex regDot = new Regex(@"([^0\d])([^0\d])");
		cleanPrice = regDot.Replace(cleanPrice,"$1.$2");

		if(cleanPrice.StartsWith("."))
		{
			cleanPrice = cleanPrice.Remove(0,1);
		}

		if(!string.IsNullOrEmpty(cleanPrice))
		{
			double doublePrice = Double.Parse(cleanPrice);
			try
			{
				result = (int)(doublePrice*100);
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}
		
		return result; 
	}
	
}
