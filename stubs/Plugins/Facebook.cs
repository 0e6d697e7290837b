// Stand-in for the Facebook SDK for Unity: FB, FBResult, Facebook.HttpMethod. There is no Facebook here:
// the SDK initialises, sign-in answers not signed in (a cancelled login), Graph calls answer an error,
// and app events are dropped.
using System;

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
	}
}

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return ""; } }
	public static string AccessToken { get { return ""; } }

	public static void Init(Action onInitComplete, Action<bool> onHideUnity)
	{
		if (onInitComplete != null) onInitComplete();
	}

	// The login dialog cannot open, so it ends as a cancelled login.
	public static void Login(string scope, Action<FBResult> callback)
	{
		if (callback != null) callback(new FBResult("{\"cancelled\":true}", null));
	}

	public static void Logout()
	{
	}

	// Graph requests need a signed-in user.
	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
	{
		if (callback != null) callback(new FBResult("", "not logged in"));
	}

	public static class AppEvents
	{
		public static void LogEvent(string logEvent)
		{
		}

		public static void LogPurchase(float logPurchase, string currency)
		{
		}
	}
}
