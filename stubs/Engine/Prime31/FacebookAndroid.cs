// Stands in for the Prime31 Facebook plug-in for Android (FacebookAndroid, Facebook, FacebookSessionDefaultAudience).
// No Facebook here: login opens a local session, posts and dialogs succeed while a session is open; the results
// come back one frame later through FacebookManager's events or the completion handler, as from the SDK.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FacebookSessionDefaultAudience
{
	Friends,
	EVERYONE
}

public static class FacebookAndroid
{
	static bool s_session;
	static readonly List<object> s_permissions = new List<object>();

	public static void init(bool printKeyHash)
	{
		Debug.Log("[Facebook] init");
	}

	public static bool isSessionValid()
	{
		return s_session;
	}

	public static void login()
	{
		PluginCallbacks.Post(() => {
			s_session = true;
			FacebookManager.sessionOpened();
		});
	}

	public static void logout()
	{
		s_session = false;
		s_permissions.Clear();
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		PluginCallbacks.Post(() => {
			if (!s_session) {
				FacebookManager.loginFailed("no session");
				return;
			}
			foreach (string p in permissions) {
				if (!s_permissions.Contains(p)) { s_permissions.Add(p); }
			}
			FacebookManager.sessionOpened();
		});
	}

	public static List<object> getSessionPermissions()
	{
		return new List<object>(s_permissions);
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		Debug.Log("[Facebook] dialog " + dialogType);
		PluginCallbacks.Post(() => {
			if (s_session) { FacebookManager.dialogCompletedWithUrl("fbconnect://success"); }
			else { FacebookManager.dialogFailed("no session"); }
		});
	}
}

public class Facebook
{
	static readonly Facebook s_instance = new Facebook();

	public static Facebook instance { get { return s_instance; } }

	public void postMessage(string message, Action<string, object> completionHandler)
	{
		Debug.Log("[Facebook] post: " + message);
		post(completionHandler);
	}

	public void postImage(byte[] image, string message, Action<string, object> completionHandler)
	{
		Debug.Log("[Facebook] post image (" + image.Length + " bytes): " + message);
		post(completionHandler);
	}

	void post(Action<string, object> completionHandler)
	{
		PluginCallbacks.Post(() => {
			if (FacebookAndroid.isSessionValid()) { completionHandler(null, new Dictionary<string, object> { { "id", Guid.NewGuid().ToString("N") } }); }
			else { completionHandler("no session", null); }
		});
	}
}
