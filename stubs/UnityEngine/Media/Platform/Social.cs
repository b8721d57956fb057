// Part of the stand-in for the Unity engine: Social and the social-platform user. Nobody signs in here: authentication fails and reports are refused.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	sealed class LocalUser : ILocalUser
	{
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly ILocalUser user = new LocalUser();
		public static ILocalUser localUser { get { return user; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
	}
}
