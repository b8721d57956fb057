using UnityEngine;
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
	public static int GetCentsNumbersFromString(string s)
	{
		string regex = @"\D";
		string[] partitions = Regex.Split(s, regex);
		string matchPartition = "MISSMATCH";
		
		for (int i = 0; i < partitions.Length; i++)
		{
			if (Regex.IsMatch(partitions[i], regex))
			{
				matchPartition = partitions[i];
			}
		}
		// Example: "4.50" gives "4" + "50", which is 450. "4.5" is padded to 450, and "4.999" is
		// cut to 499.
		matchPartition = partitions[0] + (partitions.Length > 1? partitions[1].PadRight(2, '0').Substring(0,Mathf.CeilToInt(2)) : string.Empty);
		
		int dev = -1;
		// When parsing fails, TryParse sets dev to 0, so 0 is returned rather than -1.
		bool result = int.TryParse(matchPartition, out dev);
		return dev;
	}
	
	public static float GetNumbersFromString(string s)
	{
		string regex = @"\D";
		string[] partitions = Regex.Split(s, regex);
		string matchPartition = "MISSMATCH";
		
		for (int i = 0; i < partitions.Length; i++)
		{
			if (Regex.IsMatch(partitions[i], regex))
			{
				matchPartition = partitions[i];
			}
		}
		// Splitting on every non-digit character leaves digit runs. "4.99 USD" gives "4" and "99",
		// which joined give 4.99.
		matchPartition = partitions[0] + (partitions.Length > 1? "."+partitions[1] : string.Empty);
		
		float dev = -1;
		bool result = float.TryParse(matchPartition, out dev);
		return dev;
	}
}
