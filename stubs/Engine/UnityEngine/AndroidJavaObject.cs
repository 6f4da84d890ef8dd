// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: there is no Java VM, so calls are
// accepted and do nothing, but an object of the web view's class passes its calls to WebViewPlugin.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly WebViewPlugin m_webView;

		public AndroidJavaObject(string className, params object[] args)
		{
			if (className == WebViewPlugin.CLASS) m_webView = new WebViewPlugin();
		}

		public void Call(string methodName, params object[] args)
		{
			if (m_webView != null) m_webView.Call(methodName, args);
		}

		public void CallStatic(string methodName, params object[] args) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
