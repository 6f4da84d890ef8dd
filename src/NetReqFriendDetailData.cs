/*
 * Requests the detail record of one friend by id and keeps the parsed friendDetailData for
 * GetResultFriendDetailData. The id string passed to the constructor is sent as friend_id and is
 * later parsed into the record's friendId.
 */
using UnityEngine;

public class NetReqFriendDetailData : INetBase
{
    private string m_friendId;
    private FriendDetailData m_friendDetailData;

    public NetReqFriendDetailData(string friendId) : base(false)
    {
        m_friendId = friendId;
    }

    public FriendDetailData GetResultFriendDetailData()
    {
        return m_friendDetailData;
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
        reqData.m_url = work.GetUrl(NETWORK_URL.GET_FRIEND_DETAIL_DATA);
        reqData.m_data = send;
        return reqData;
    }

    protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
    {
        if (header.id == 0 && dataText != null)
        {
            NetworkWork work = NetworkWork.Instance;
            string recv = work.DecryptRc4Text(dataText);
            JsonTable json = new JsonTable(recv);
            Debug.Log("FRIEND_DETAIL_DATA:" + recv);

            if (json.IsKey("friendDetailData") == false)
            {
                Debug.LogError("フレンド自動検索結果情報取得・返値エラー");
                return RESULT_STATUS.BREAK_END;
            }

            // The record is read first, then its friendId is overwritten with the id this request
            // sent.
            m_friendDetailData = json.GetObject<FriendDetailData>("friendDetailData");
            // uint.Parse throws on an id that is not a plain unsigned decimal number; for example,
            // "123" gives 123, but "-1" fails.
            m_friendDetailData.friendId = uint.Parse(m_friendId);
        }
        NetReqParam.ClearCache();
        return RESULT_STATUS.NEXT;
    }
}
