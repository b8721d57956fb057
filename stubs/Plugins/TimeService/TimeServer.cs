// Stands in for the network time web page that DdTimeController reads (a time service on the internet, not reached
// here): at its address it answers the machine's current time as nine ';'-separated "key=value" fields, the form
// DdTimeController.SplitString parses (year, month, day, weekday, hour, minute, second between two others). The address
// comes from the TIME_SERVICE_URL setting.
using System;
using System.Text;
using UnityEngine.StandIn;

public static class TimeServer
{
	/// <summary>The service's address: TIME_SERVICE_URL, by default one on this machine.</summary>
	public static readonly string Url = Environment.GetEnvironmentVariable("TIME_SERVICE_URL") ?? "http://localhost/time";

	static TimeServer()
	{
		Web.Register(Url, url => new Web.Reply { bytes = Encoding.UTF8.GetBytes(Answer(DateTime.Now)) });
	}

	static string Answer(DateTime t)
	{
		return "time=" + t.Ticks + ";year=" + t.Year + ";month=" + t.Month + ";day=" + t.Day + ";weekday=" + (int)t.DayOfWeek
			+ ";hour=" + t.Hour + ";minute=" + t.Minute + ";second=" + t.Second + ";";
	}
}
