/*
 * Small Facebook-style API whose calls complete at once. Init sets the initialized flag and runs
 * its callback synchronously. Login and API call back straight away with an FBResult whose Text
 * and Error stay empty. UserId returns a fixed string, and Json.Deserialize returns a new blank
 * object whatever the input.
 */
namespace Facebook
{
	using UnityEngine;
	using System;
	using Facebook.MiniJSON;

	public class FB {
		protected static bool _logged = false;
		public FB() { }
		protected static bool _initialized = false;
		public static bool IsLoggedIn { get { return _logged; } }
		public static bool IsInitialized { get { return _initialized; } }

		public static void Init(Action OnFBinitialized)
		{
			_initialized = true;
			OnFBinitialized();
		}
		/// <summary>
		/// Calls back without changing _logged, so IsLoggedIn stays as it was.
		/// </summary>
		public static void Login(string scope, Action<FBResult> OnFBLoggedFlow)
		{
			OnFBLoggedFlow(new FBResult(string.Empty));
		}

		public static void Logout()
		{
			_logged = false;
		}

		public static void API(string query, HttpMethod method, Action<FBResult> callback)
		{
			callback(new FBResult(string.Empty));
		}

		public static string UserId { get { return "Muppet"; } }
	}

	public class FBResult : UnityEngine.Object {
		public string Text = string.Empty;
		public string Error = string.Empty;
		/// <summary>
		/// data is ignored, so Text and Error always keep their empty defaults.
		/// </summary>
		public FBResult(string data) { }
	}
}
namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string v)
		{
			return new object();
		}
	}
}
