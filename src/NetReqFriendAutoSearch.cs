/*
 * Asks the server for a suggested set of friends. The count given to the constructor is sent as
 * get_count, and the reply's friendDataArray is kept for GetResultFriendDataList. req builds the
 * encrypted request and callback decrypts and parses the answer, so the result is only set after
 * callback has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetReqFriendAutoSearch : INetBase
{
    private int m_getCount;
    private List<FriendData> m_friendDataList;

    public NetReqFriendAutoSearch(int getCount) : base(false)
    {
        m_getCount = getCount;
    }

    public List<FriendData> GetResultFriendDataList()
    {
        // Null until callback has parsed a successful reply that contains friendDataArray.
        return m_friendDataList;
    }

    protected override ReqData req()
    {
        NetworkWork work = NetworkWork.Instance;
        JsonTable json = new JsonTable();
        json.SetValue("get_count", m_getCount);

        string text = json.CreateJsonText(true);
        Debug.Log(text);
        string send = work.EncryptRc4Text(text);
        ReqData reqData = new ReqData();
        reqData.m_url = work.GetUrl(NETWORK_URL.AUTO_SEARCH_FRIEND);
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
            Debug.Log("FRIEND_AUTO_SEARCH:" + recv);

            // A missing array ends the request with BREAK_END, and the cache clear below is
            // skipped.
            if (json.IsKey("friendDataArray") == false)
            {
                Debug.LogError("フレンド自動検索結果情報取得・返値エラー");
                return RESULT_STATUS.BREAK_END;
            }

            m_friendDataList = json.GetObject<List<FriendData>>("friendDataArray");
        }
        NetReqParam.ClearCache();
        return RESULT_STATUS.NEXT;
    }
}
