using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Fetches the current date and time from a web page once at start-up; other scripts read isGetTime
/// before trusting currDataTime or currUnixTime.
/// </summary>
public class DdTimeController:MonoBehaviour
{
	public int currWeekDay;
	public DateTime currDataTime;
	public double currUnixTime;
	
	public int time;
	public bool isGetTime = false;

	public string timeURL = "http://www.beijing-time.org/time15.asp";

	void Start()
	{
		// With no carrier or LAN reachability no request is made, so isGetTime stays false for the
		// whole session.
		if (IsNetwork ()) {
			StartCoroutine ( GetTime());
		}
	}

	IEnumerator GetTime()
	{
		Debug.Log ("开始获取网络时间");
		WWW www =new WWW(timeURL);
		while (!www.isDone) {
			Debug.Log ("获取中");
			// Yielding the WWW object resumes the coroutine once the download has finished, so the
			// loop body runs a single time in practice.
			yield return www;
			SplitString (www);
			
		}
}

	public void SplitString(WWW www)
	{
		string[] fields=www.text.Split(';');
		// The reply must split into exactly nine ';'-separated fields; any other count leaves the
		// stored time untouched and isGetTime false.
		if (fields.Length!=9) {
			Debug.Log("获取时间错误");
			return;
		}

		
		string[] values = new string[fields.Length];
		for (int i=0; i<fields.Length; i++) {
			string[] parts=fields[i].Split('=');
			// Only the last '='-separated piece of each field is kept, so "key=value" becomes
			// "value" and a field with no '=' is kept whole.
			foreach(string part in parts)
			{
				values[i]=part;
			}
		}

		// Fields 1-3 are year, month and day, field 4 the weekday, and 5-7 hour, minute and
		// second; a non-numeric field makes int.Parse throw before isGetTime is set.
		currWeekDay=int.Parse(values[4]);
		currDataTime =new DateTime(int.Parse(values[1]),int.Parse(values[2]),int.Parse(values[3]),int.Parse(values[5]),int.Parse(values[6]),int.Parse(values[7]));
		currUnixTime = ConvertDateTimeInt (currDataTime);
		Debug.Log ("成功获取网络时间"+currDataTime);
		isGetTime = true;
	}

	/// <summary>
	/// Converns the int data time.
	/// </summary>
	/// <returns>The int data time.</returns>
	/// <param name="d">D.</param>
	public static DateTime ConverIntDataTime(double d)
	{
		DateTime time = DateTime.MinValue;  
		// The epoch is shifted to local time first, so d = 86400 gives local midnight on 2 January
		// 1970; this is the inverse of ConvertDateTimeInt.
		time = TimeZone.CurrentTimeZone.ToLocalTime ( new DateTime(1970,1,1,0,0,0)).AddSeconds(d);
		return time;
	}

	/// <summary>
	/// Converts the date time int.
	/// </summary>
	/// <returns>The date time int.</returns>
	/// <param name="time">Time.</param>
	public static double ConvertDateTimeInt(DateTime time)
	{
		double intResult = 0;  
		// Measured from the local-time epoch, so the result counts seconds of local wall-clock
		// time, not true UTC Unix seconds.
		DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); 
		intResult = (time - startTime).TotalSeconds;   
		return intResult;
	}

	/// <summary>
	/// Determines whether this instance is next day the specified last defaultDateTime.
	/// </summary>
	/// <returns><c>true</c> if this instance is next day the specified last defaultDateTime; otherwise, <c>false</c>.</returns>
	/// <param name="last">Last.</param>
	/// <param name="curr">Curr.</param>
	public static bool IsNextDay(DateTime last, DateTime curr)
	{
		// A later month or day counts only within the same year and month, so a date moved back
		// never counts as a new day.
		if (curr.Year > last.Year) 
		{ 
			return true;
		}

		if (curr.Year == last.Year && curr.Month > last.Month) 
		{
			return true;
		}

		if (curr.Year == last.Year && curr.Month == last.Month && curr.Day > last.Day) 
		{
			
			return true; 
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is network.
	/// </summary>
	/// <returns><c>true</c> if this instance is network; otherwise, <c>false</c>.</returns>
	public static bool IsNetwork()
	{
		// Only carrier data or LAN reachability counts as online.
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) 
		{
			return true;
		}
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) 
		{
			return true;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			return false;
		}
		return false;
	}
}
