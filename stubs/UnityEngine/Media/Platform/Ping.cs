// Part of the stand-in for the Unity engine: Ping. It never reaches the address the code names: it pings the machine named by the
// setting UNITY_STANDIN_PING_HOST (default this machine, 127.0.0.1). time is the round trip in ms, -1 when no answer came.
using System;

namespace UnityEngine
{
	public sealed class Ping
	{
		public bool isDone { get; private set; }
		public int time { get; private set; } = -1;

		public Ping(string address)
		{
			string host = Environment.GetEnvironmentVariable("UNITY_STANDIN_PING_HOST");
			try
			{
				using (var p = new System.Net.NetworkInformation.Ping())
				{
					var reply = p.Send(string.IsNullOrEmpty(host) ? "127.0.0.1" : host, 1000);
					if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) time = (int)reply.RoundtripTime;
				}
			}
			catch (Exception) { }
			isDone = true;
		}
	}
}
