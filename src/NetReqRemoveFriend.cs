/*
 * Asks the server to remove one friend, identified by the string sent as friend_id.
 */
using UnityEngine;

public class NetReqRemoveFriend : INetBase
{
    private string m_friendId;

    public NetReqRemoveFriend(string friendId) : base(false)
    {
        m_friendId = friendId;
    }

    protected override ReqData req()
    {
        NetworkWork work = NetworkWork.Instance;
        JsonTable json = new JsonTable();
        json.SetValue("friend_id", m_friendId);

        string text = json.CreateJsonText(true);
        Debug.Log(text);
        string send = work.EncryptRc4Text(text);
        ReqData reqData = new ReqData();
        reqData.m_url = work.GetUrl(NETWORK_URL.REMOVE_FRIEND);
        reqData.m_data = send;
        return reqData;
    }

    protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
    {
        // The reply is only decrypted and logged. No result is kept, the NetReqParam cache is not
        // cleared, and NEXT is returned even when header.id is nonzero.
        if (header.id == 0 && dataText != null)
        {
            NetworkWork work = NetworkWork.Instance;
            string recv = work.DecryptRc4Text(dataText);
            Debug.Log("REMOVE_FRIEND:" + recv);
        }
        return RESULT_STATUS.NEXT;
    }
}
