// Stands in for the Prime31 FacebookManager: the static events through which the Facebook plug-in reports results.
using System;

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<string> dialogFailedEvent;
	/// <summary>
	/// This stub never raises either graph request event, while the plug-in fires them with graph
	/// results.
	/// </summary>
	public static event Action<object> graphRequestCompletedEvent;
	public static event Action<string> graphRequestFailedEvent;

	internal static void sessionOpened() { if (sessionOpenedEvent != null) { sessionOpenedEvent(); } }
	internal static void loginFailed(string error) { if (loginFailedEvent != null) { loginFailedEvent(error); } }
	internal static void dialogCompletedWithUrl(string url) { if (dialogCompletedWithUrlEvent != null) { dialogCompletedWithUrlEvent(url); } }
	internal static void dialogFailed(string error) { if (dialogFailedEvent != null) { dialogFailedEvent(error); } }
}
