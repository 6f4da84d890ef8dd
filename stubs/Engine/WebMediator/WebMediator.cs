// Stands in for WebMediator, the web-view plug-in, and its WebMediatorMessage. No page is shown: the view keeps
// its URL and visibility (margins are logged). A page talks to the game by loading a "unity:" URL
// ("unity:/path?key=value&..."); such a load is not a page but a message, queued for PollMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebMediatorMessage
{
	public string path;
	public Hashtable args = new Hashtable();
}

public static class WebMediator
{
	static bool s_installed;
	static bool s_visible;
	static readonly Queue<WebMediatorMessage> s_messages = new Queue<WebMediatorMessage>();

	public static string Url { get; private set; }

	public static void Install()
	{
		s_installed = true;
	}

	public static void unInstall()
	{
		s_installed = false;
		s_visible = false;
		Url = null;
		s_messages.Clear();
	}

	public static void LoadUrl(string url)
	{
		if (!s_installed) { return; }
		if (!url.StartsWith("unity:", StringComparison.Ordinal)) {
			Debug.Log("[WebMediator] load " + url);
			Url = url;
			return;
		}
		string[] parts = url.Substring(6).Split(new[] { '?' }, 2);
		WebMediatorMessage msg = new WebMediatorMessage { path = parts[0] };
		if (parts.Length > 1) {
			foreach (string pair in parts[1].Split('&')) {
				string[] kv = pair.Split(new[] { '=' }, 2);
				msg.args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
			}
		}
		s_messages.Enqueue(msg);
	}

	public static void SetMargin(int left, int top, int right, int bottom)
	{
		Debug.Log("[WebMediator] margin " + left + "," + top + "," + right + "," + bottom);
	}

	public static void Show()
	{
		s_visible = s_installed;
	}

	public static void Hide()
	{
		s_visible = false;
	}

	public static bool IsVisible()
	{
		return s_visible;
	}

	public static WebMediatorMessage PollMessage()
	{
		return s_messages.Count > 0 ? s_messages.Dequeue() : null;
	}
}
