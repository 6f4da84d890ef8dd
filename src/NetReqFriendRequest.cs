/*
 * Sends friend requests to a list of user ids in one call and reads back how many succeeded, plus
 * a state for each id. The id list is serialized as friend_id_array. callback stores the
 * friendState list and successCount, which the two getters return once callback has run.
 * NetworkResultFriendRequestState is the element type parsed from friendState.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetReqFriendRequest : INetBase
{
    private List<uint> m_friendIdList;
    private List<NetworkResultFriendRequestState> m_friendRequestState;
    private int m_successCount;

    public NetReqFriendRequest(List<uint> friendIdList) : base(false)
    {
        // The caller's list is kept by reference and is serialized only when req runs, so changes
        // made before then are sent.
        m_friendIdList = friendIdList;
    }

    public List<NetworkResultFriendRequestState> GetResultRequestState()
    {
        return m_friendRequestState;
    }

    public int GetResultSuccessCount()
    {
        return m_successCount;
    }

    protected override ReqData req()
    {
        NetworkWork work = NetworkWork.Instance;
        JsonTable json = new JsonTable();
        json.SetValue("friend_id_array", m_friendIdList);

        string text = json.CreateJsonText(true);
        Debug.Log(text);
        string send = work.EncryptRc4Text(text);
        ReqData reqData = new ReqData();
        reqData.m_url = work.GetUrl(NETWORK_URL.FRIEND_REQUEST);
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
            Debug.Log("FRIEND_REQUEST:" + recv);

            // Both keys are required; if either is missing, the request ends with BREAK_END and
            // neither result is set.
            if (json.IsKey("successCount") == false || json.IsKey("friendState") == false)
            {
                Debug.LogError("フレンド申請・返値エラー");
                return RESULT_STATUS.BREAK_END;
            }

            m_friendRequestState = json.GetObject<List<NetworkResultFriendRequestState>>("friendState");
            m_successCount = json.GetObject<int>("successCount");
        }
        NetReqParam.ClearCache();
        return RESULT_STATUS.NEXT;
    }
}

/// <summary>
/// One entry of friendState: the target id as a string and its search outcome.
/// </summary>
public class NetworkResultFriendRequestState : JsonTable
{
    public string friendId;
    public SearchFriendResult searchResult;
}
