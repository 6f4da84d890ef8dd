/*
 * Unity component that forwards each public capitalized method to the same-named lowercase method
 * inherited from FoxPlugin, passing the same arguments unchanged. Awake keeps the object alive
 * across scene loads, and Start sends one conversion with the app's URL scheme as soon as the
 * component starts, so the remaining calls stay reachable from any scene.
 */
using UnityEngine;

/// <summary>
/// FoxTrackMe Test Application
/// </summary>
public class FoxPluginApplication : FoxPlugin
{

    void Awake()
    {
        // DontDestroyOnLoad keeps this object, and so these forwarding methods, available after
        // scene changes.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        // Runs once when the component starts; the argument is the app's URL scheme string.
        sendConversion("darklabyrinthappscheme://");
    }

    public void SendConversion()
    {
        sendConversion();
    }

    public void SendConversion(string url)
    {
        sendConversion(url);
    }

    public void SendConversionOnconsent(string url)
    {
        sendConversionOnconsent(url);
    }

    public void SetMode(string mode)
    {
        setMode(mode);
    }

    public void SetMessage(string title, string msg)
    {
        setMessage(title, msg);
    }

    public void SendLtv(int cvId)
    {
        sendLtv(cvId);
    }

    public void SendLtv(int cvId, string adId)
    {
        sendLtv(cvId, adId);
    }

    public void AddParameter(string name, string val)
    {
        addParameter(name, val);
    }

    public void SendStartSession()
    {
        sendStartSession();
    }

    public void SendEndSession()
    {
        sendEndSession();
    }

    public void SendEvent(string eventName, string action, string label, int value)
    {
        sendEvent(eventName, action, label, value);
    }

    public void SendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency)
    {
        sendEventPurchase(eventName, action, label, orderId, sku, itemName, price, quantity, currency);
    }

    public void SendUserInfo(string userId, string userAttr1, string userAttr2, string userAttr3, string userAttr4, string userAttr5)
    {
        sendUserInfo(userId, userAttr1, userAttr2, userAttr3, userAttr4, userAttr5);
    }
}
