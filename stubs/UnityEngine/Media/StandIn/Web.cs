// Part of the stand-in for the Unity engine: the stand-in servers that answer WWW requests to http(s) addresses (no network is used).
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	public static class Web
	{
		public sealed class Reply
		{
			public byte[] bytes;
			public string error;
		}

		static readonly List<KeyValuePair<string, Func<string, Reply>>> servers = new List<KeyValuePair<string, Func<string, Reply>>>();

		/// <summary>A stand-in service answers every URL that starts with prefix.</summary>
		public static void Register(string prefix, Func<string, Reply> server)
		{
			lock (servers) servers.Add(new KeyValuePair<string, Func<string, Reply>>(prefix, server));
		}

		/// <summary>The registered server's reply, or null when no server stands at that address.</summary>
		internal static Reply Answer(string url)
		{
			Func<string, Reply> server = null;
			lock (servers)
				foreach (var s in servers)
					if (url.StartsWith(s.Key, StringComparison.OrdinalIgnoreCase)) server = s.Value;
			return server != null ? server(url) : null;
		}
	}
}
