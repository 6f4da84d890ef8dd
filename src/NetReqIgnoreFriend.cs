/*
 * Tells the server to set or clear the ignore flag for one friend, sending friend_id and
 * is_ignore.
 */
using UnityEngine;

public class NetReqIgnoreFriend : INetBase
{
    private string m_friendId;
    private bool m_isIgnore;

    public NetReqIgnoreFriend(string friendId, bool isIgnore) : base(false)
    {
        m_friendId = friendId;
        m_isIgnore = isIgnore;
    }

    protected override ReqData req()
    {
        NetworkWork work = NetworkWork.Instance;
        JsonTable json = new JsonTable();
        json.SetValue("friend_id", m_friendId);
        json.SetValue("is_ignore", m_isIgnore);

        string text = json.CreateJsonText(true);
        Debug.Log(text);
        string send = work.EncryptRc4Text(text);
        ReqData reqData = new ReqData();
        reqData.m_url = work.GetUrl(NETWORK_URL.SET_IGNORE_FRIEND);
        reqData.m_data = send;
        return reqData;
    }

    /// <summary>
    /// Returns the constructor's flag, which is the same value sent as is_ignore.
    /// </summary>
    public bool CheckSetIgnoreFlag()
    {
        return m_isIgnore;
    }

    protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
    {
        // The reply is only decrypted and logged. Nothing is parsed or stored, the NetReqParam
        // cache is not cleared, and NEXT is returned whatever the header says.
        if (header.id == 0 && dataText != null)
        {
            NetworkWork work = NetworkWork.Instance;
            string recv = work.DecryptRc4Text(dataText);
            Debug.Log("IGNORE_FRIEND:" + recv);
        }
        return RESULT_STATUS.NEXT;
    }
}
