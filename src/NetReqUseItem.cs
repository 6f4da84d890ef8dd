/*
 * Uses one held item by id and keeps the replaceItemName string from the reply for
 * GetReplaceItemName. req sends the id as item_id, and the name is set only once callback has
 * handled a successful reply.
 */
using UnityEngine;

public class NetReqUseItem : INetBase
{
    private string m_useItemId;
    private string m_replaceItemName;

    public NetReqUseItem(string useItemId) : base(false)
    {
        m_useItemId = useItemId;
    }

    public string GetReplaceItemName()
    {
        // Null if the reply failed, had no body, lacked replaceItemName or has not been handled
        // yet.
        return m_replaceItemName;
    }

    protected override ReqData req()
    {
        NetworkWork work = NetworkWork.Instance;
        JsonTable json = new JsonTable();
        json.SetValue("item_id", m_useItemId);

        string text = json.CreateJsonText(true);
        Debug.Log(text);
        string send = work.EncryptRc4Text(text);
        ReqData reqData = new ReqData();
        reqData.m_url = work.GetUrl(NETWORK_URL.USE_ITEM);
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
            Debug.Log("USE_ITEM:" + recv);

            // A reply without replaceItemName ends the request with BREAK_END, and the cache clear
            // below is skipped.
            if (json.IsKey("replaceItemName") == false)
            {
                Debug.LogError("アイテム使用・返値エラー");
                return RESULT_STATUS.BREAK_END;
            }

            m_replaceItemName = json.GetObject<string>("replaceItemName");
        }
        NetReqParam.ClearCache();
        return RESULT_STATUS.NEXT;
    }
}
