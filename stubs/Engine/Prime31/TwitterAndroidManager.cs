// Stands in for the Prime31 TwitterAndroidManager: the static events through which the Twitter plug-in reports results.
using System;

public static class TwitterAndroidManager
{
	public static event Action twitterInitializedEvent;
	public static event Action<string> loginDidSucceedEvent;
	/// <summary>
	/// This stub never raises loginDidFailEvent, while the plug-in fires it when a login fails.
	/// </summary>
	public static event Action<string> loginDidFailEvent;
	public static event Action<object> requestSucceededEvent;
	public static event Action<string> requestFailedEvent;

	internal static void twitterInitialized() { if (twitterInitializedEvent != null) { twitterInitializedEvent(); } }
	internal static void loginDidSucceed(string username) { if (loginDidSucceedEvent != null) { loginDidSucceedEvent(username); } }
	internal static void requestSucceeded(object result) { if (requestSucceededEvent != null) { requestSucceededEvent(result); } }
	internal static void requestFailed(string error) { if (requestFailedEvent != null) { requestFailedEvent(error); } }
}
