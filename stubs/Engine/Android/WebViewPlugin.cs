// Stands in for the Java class jp.co.a_tm.unitywebview.WebViewPlugin, the device web view behind
// ZaltevikUnityBrowserPlugin, reached through AndroidJavaObject. Nothing is fetched or drawn: init
// remembers the game object's name, loadURL sends it OnPageStarted then OnPageFinished with the address
// (as the device's web view does through Unity's message call), close ends the page; other calls do nothing.
namespace UnityEngine
{
	internal sealed class WebViewPlugin
	{
		internal const string CLASS = "jp.co.a_tm.unitywebview.WebViewPlugin";
		private string m_gameObject;

		internal void Call(string methodName, object[] args)
		{
			if (methodName == "init") m_gameObject = (string)args[0];
			else if (methodName == "close") m_gameObject = null;
			else if (methodName == "loadURL" && m_gameObject != null)
			{
				GameObject go = GameObject.Find(m_gameObject);
				go.SendMessage("OnPageStarted", args[0], SendMessageOptions.RequireReceiver);
				go.SendMessage("OnPageFinished", args[0], SendMessageOptions.RequireReceiver);
			}
		}
	}
}
