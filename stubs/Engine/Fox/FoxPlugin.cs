// Stands in for FoxPlugin, the F.O.X ad-tracking plug-in (the base class of FoxPluginApplication).
// Every call is accepted and logged; nothing is sent.
using UnityEngine;

public class FoxPlugin : MonoBehaviour
{
	static void log(string call)
	{
		Debug.Log("[Fox] " + call);
	}

	public static void sendConversion() { log("sendConversion"); }
	public static void sendConversion(string url) { log("sendConversion " + url); }
	public static void sendConversionOnconsent(string url) { log("sendConversionOnconsent " + url); }
	public static void setMode(string mode) { log("setMode " + mode); }
	public static void setMessage(string title, string message) { log("setMessage " + title + ": " + message); }
	public static void sendLtv(int cvId) { log("sendLtv " + cvId); }
	public static void sendLtv(int cvId, string adId) { log("sendLtv " + cvId + " " + adId); }
	public static void addParameter(string name, string value) { log("addParameter " + name + "=" + value); }
	public static void sendStartSession() { log("sendStartSession"); }
	public static void sendEndSession() { log("sendEndSession"); }
	public static void sendEvent(string eventName, string action, string label, int value)
	{
		log("sendEvent " + eventName + " " + action + " " + label + " " + value);
	}
	public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency)
	{
		log("sendEventPurchase " + eventName + " " + orderId + " " + sku + " " + price + " " + currency + " x" + quantity);
	}
	public static void sendUserInfo(string userId, string userAttr1, string userAttr2, string userAttr3, string userAttr4, string userAttr5)
	{
		log("sendUserInfo " + userId);
	}
}
