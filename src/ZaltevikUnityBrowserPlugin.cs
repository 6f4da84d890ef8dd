/*
 * Drives an Android web view through Unity's Java bridge. Init creates the Java object and passes
 * it this GameObject's name. Instance calls are then forwarded to that object, and each forwarding
 * method returns without effect while it is still null. The public methods that take a single
 * string (page started, page finished, URL override, script message) hand it to whichever callback
 * was registered. OpenStandardBrowser and ShowToast call static Java methods, so they work without
 * Init.
 */
using System;
using UnityEngine;

public class ZaltevikUnityBrowserPlugin : MonoBehaviour
{
	private Action<string> jsCallback;
	private Action<string> shouldOverrideUrlLoadingCallback;
	private Action<string> onPageStartedCallback;
	private Action<string> onPageFinishedCallback;
	private Action userCancelCallback;
	/// <summary>
	/// If this returns false, Close stops before doing anything else: the view stays open and the
	/// cancel callback stays registered.
	/// </summary>
	private Func<ZaltevikUnityBrowserPlugin, bool> closingCallback;
	private AndroidJavaObject webView;
	private Vector2 offset;

	public bool isDebug { get; set; }

	public bool isVisible { get; set; }

	public void Init()
	{
		DebugPrint("name = " + name);
		offset = new Vector2(0, 0);
		webView = new AndroidJavaObject("jp.co.a_tm.unitywebview.WebViewPlugin");
		// Each call creates a new Java object and replaces the one held in webView.
		webView.Call("init", name);
	}


	public void SetOnJavaScript(Action<string> callback)
	{
		jsCallback = callback;
	}

	public void SetOnShouldOverrideUrlLoading(Action<string> callback)
	{
		shouldOverrideUrlLoadingCallback = callback;
	}

	public void SetOnPageStarted(Action<string> callback)
	{
		onPageStartedCallback = callback;
	}

	public void SetOnPageFinished(Action<string> callback)
	{
		onPageFinishedCallback = callback;
	}

	public void SetClosingCallback(Func<ZaltevikUnityBrowserPlugin, bool> callback)
	{
		closingCallback = callback;
	}

	public void UserCancel()
	{
		DebugPrint("UserCancel");
		// Read before Close, because Close clears the field. The callback still runs when the
		// closing callback vetoes the close.
		var callback = userCancelCallback;
		Close();

		if(callback != null) {
			callback();
		}
	}

	public void ClearCookie()
	{
		DebugPrint("ClearCookie");
		if(webView == null) {
			return;
		}
		webView.Call("clearCookie");
	}

	public void Close()
	{
		if(closingCallback != null) {
			var result = closingCallback(this);
			if(!result) {
				return;
			}
		}

		userCancelCallback = null;

		if(webView == null) {
			return;
		}
		webView.Call("close");
	}

	public void Reload()
	{
		if(webView == null) {
			return;
		}
		webView.Call("reload");
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		if(webView == null) {
			return;
		}
		this.offset = new Vector2(left, top);
		webView.Call("setMargins", left, top, right, bottom);
	}

	public void SetVisibility(bool v)
	{
		isVisible = v;
		if(webView == null) {
			return;
		}
		webView.Call("setVisibility", v);
	}

	public void SetVisibility(string visibility)
	{
		var b = false;
		// "True", "TRUE" and "1" all give true. Any other string, such as "yes", gives false.
		if(visibility.ToLower().Equals("true")) {
			b = true;
		}
		if(visibility.Equals("1")) {
			b = true;
		}

		SetVisibility(b);
	}

	public void LoadURL(string url)
	{
		if(webView == null) {
			return;
		}

		webView.Call("loadURL", url);
	}

	public void LoadURL(string url, Action userCancelCallback)
	{
		// Stored even while webView is null. UserCancel reads it, and a permitted Close clears it.
		this.userCancelCallback = userCancelCallback;
		LoadURL(url);
	}

	public void OpenStandardBrowser(string url)
	{
		using(var clazz = new AndroidJavaClass("jp.co.a_tm.unitywebview.WebViewPlugin")) {
			clazz.CallStatic("openStandardBrowser", url);
		}
	}

	public void ShowToast(string message)
	{
		DebugPrint("ShowToast");
		using(var clazz = new AndroidJavaClass("jp.co.a_tm.unitywebview.WebViewPlugin")) {
			clazz.CallStatic("showToast", message);
		}
	}

	public void EvaluateJS(string js)
	{
		if(webView == null) {
			return;
		}
		// Runs the script by loading it as a URL, so "alert(1)" becomes "javascript:alert(1)".
		webView.Call("loadURL", "javascript:" + js);
	}

	public void ShouldOverrideUrlLoading(string url)
	{
		DebugPrint("shouldOverrideUrlLoading : " + url);
		DebugPrint("shouldOverrideUrlLoadingCallback is " + (shouldOverrideUrlLoadingCallback != null ? "not null" : "null"));
		if(shouldOverrideUrlLoadingCallback != null) {
			shouldOverrideUrlLoadingCallback(url);
		}
	}

	public void OnPageStarted(string url)
	{
		DebugPrint("OnPageStarted : " + url);
		if(onPageStartedCallback != null) {
			onPageStartedCallback(url);
		}
	}

	public void OnPageFinished(string url)
	{
		DebugPrint("OnPageFinished : " + url);
		if(onPageFinishedCallback != null) {
			onPageFinishedCallback(url);
		}
	}

	public void CallFromJS(string message)
	{
		// Messages that arrive before a callback is registered are dropped.
		if(jsCallback != null) {
			jsCallback(message);
		}
	}

	public void putOverridedUrl(string url)
	{
		if(webView == null) {
			return;
		}
		webView.Call("putOverridedUrl", url);
	}

	public void StartMailTo(string mailToUrl)
	{
		if(webView == null) {
			return;
		}
		webView.Call("startMailTo", mailToUrl);
	}

	private void DebugPrint(string message)
	{
		// Messages are written with print only when isDebug is set.
		if(!isDebug) {
			return;
		}

		print(message);
	}
}
