/*
 * Fetches a page of friend data from one of three friend lists, chosen by DataType, together with
 * counts that the server reports. The constructor fixes the list and the start and end indexes.
 * req sends the indexes and picks the URL from the type. callback decrypts the reply and fills the
 * list and the count fields that the GetResult getters return. If the reply is not a success with
 * a body, every result keeps its default.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetReqFriendData : INetBase
{
    public enum DataType
    {
        HOME,
        UNANSWERED,
        REQUESTING
    }

    /// <summary>
    /// Selects which of three URLs req posts to; the index pair is sent the same way for all three.
    /// </summary>
    private DataType m_type;
    private int m_startIndex;
    private int m_endIndex;
    private List<FriendData> m_friendDataList;
    private int m_friendCount;
    private int m_unansweredCount;
    private int m_requestingCount;
    private int m_ignoreFriendCount;

    private int m_maxFriendCount;
    private int m_removeFriendCount;

    public NetReqFriendData(DataType type, int startIndex, int endIndex) : base(false)
    {
        m_type = type;
        m_startIndex = startIndex;
        m_endIndex = endIndex;
    }

    public List<FriendData> GetResultFriendDataList()
    {
        return m_friendDataList;
    }

    public int GetResultFriendCount()
    {
        return m_friendCount;
    }

    public int GetResultUnansweredCount()
    {
        return m_unansweredCount;
    }

    public int GetResultRequestingCount()
    {
        return m_requestingCount;
    }

    public int GetResultIgnoreFriendCount()
    {
        return m_ignoreFriendCount;
    }

	public int GetResultMaxFriendCount()
	{
		return m_maxFriendCount;
	}

	public int GetResultRemoveFriendCount()
	{
		return m_removeFriendCount;
	}

    protected override ReqData req()
    {
        NetworkWork work = NetworkWork.Instance;
        JsonTable json = new JsonTable();
        json.SetValue("start_index", m_startIndex);
        json.SetValue("end_index", m_endIndex);

        string text = json.CreateJsonText(true);
        Debug.Log(text);
        string send = work.EncryptRc4Text(text);
        ReqData reqData = new ReqData();
        // Each type maps to its own URL; a value outside the three cases leaves m_url unset.
        switch (m_type)
        {
            case DataType.HOME:
                reqData.m_url = work.GetUrl(NETWORK_URL.GET_HOME_FRIEND_DATA);
                break;
            case DataType.UNANSWERED:
                reqData.m_url = work.GetUrl(NETWORK_URL.GET_UNANSWERED_FRIEND_DATA);
                break;
            case DataType.REQUESTING:
                reqData.m_url = work.GetUrl(NETWORK_URL.GET_REQUESTING_FRIEND_DATA);
                break;
        }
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
            Debug.Log("FRIEND_DATA:" + recv);

            // All five keys must be present, or the request ends with BREAK_END and nothing is
            // stored.
            if (json.IsKey("friendDataArray") == false ||
                json.IsKey("friendCount") == false ||
                json.IsKey("unansweredCount") == false ||
                json.IsKey("requestingCount") == false ||
                json.IsKey("ignoreFriendCount") == false)
            {
                Debug.LogError("フレンド情報取得・返値エラー");
                return RESULT_STATUS.BREAK_END;
            }

            m_friendDataList = json.GetObject<List<FriendData>>("friendDataArray");
            m_friendCount = json.GetObject<int>("friendCount");
            m_unansweredCount = json.GetObject<int>("unansweredCount");
            m_requestingCount = json.GetObject<int>("requestingCount");
            m_ignoreFriendCount = json.GetObject<int>("ignoreFriendCount");
            // These two keys are read without a presence check above, so the reply is not required
            // to contain them.
            m_maxFriendCount = json.GetObject<int>("maxFriendCount");
            m_removeFriendCount = json.GetObject<int>("removeFriendCount");
        }
        // Reached both after a parsed reply and when header.id is nonzero or no body came back. In
        // the latter case the fields keep their defaults (a null list and zero counts), yet NEXT
        // is still returned.
        NetReqParam.ClearCache();
        return RESULT_STATUS.NEXT;
    }
}
