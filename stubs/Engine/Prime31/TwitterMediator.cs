// Stands in for Teldanor.Prime31.TwitterMediator, the wrapper over the Prime31 Twitter plug-in.
// No Twitter here: the login dialog logs in a local user and posts succeed while logged in; each result comes
// back one frame later through TwitterAndroidManager's events, as from the plug-in.
using System.Collections.Generic;
using UnityEngine;

namespace Teldanor.Prime31
{
	public static class TwitterMediator
	{
		static bool s_loggedIn;

		public static void init(string consumerKey, string consumerSecret)
		{
			PluginCallbacks.Post(() => TwitterAndroidManager.twitterInitialized());
		}

		public static bool isLoggedIn()
		{
			return s_loggedIn;
		}

		public static void showOauthLoginDialog()
		{
			PluginCallbacks.Post(() => {
				s_loggedIn = true;
				TwitterAndroidManager.loginDidSucceed("player");
			});
		}

		public static void logout()
		{
			s_loggedIn = false;
		}

		public static void postStatusUpdate(string status)
		{
			Debug.Log("[Twitter] post: " + status);
			PluginCallbacks.Post(() => {
				if (s_loggedIn) { TwitterAndroidManager.requestSucceeded(new Dictionary<string, object> { { "text", status } }); }
				else { TwitterAndroidManager.requestFailed("not logged in"); }
			});
		}

		public static void postUpdateWithImage(string status, string pathToImage)
		{
			postStatusUpdate(status + " [" + pathToImage + "]");
		}
	}
}
