/*
 * Fetches the player's held items. req sends only the GET_HAVING_ITEM_DATA URL with no body, and
 * callback decrypts the reply and parses its result array into NetworkResultHavingItemData
 * entries, which GetResult returns.
 */
using System.Collections.Generic;
using UnityEngine;

// 所持アイテム情報
public class NetworkResultHavingItemData : JsonTable
{
    public enum EventItemState
    {
        NORMAL_ITEM,
        DURING_EVENT,
        END_EVENT
    }

    public string itemId;
    public string name;
    public string imageResourceName;
    public string description;
    public int havingCount;
    public bool isAlwayVisible;
	/// <summary>
	/// Distinguishes normal items from event items, both during and after their event.
	/// </summary>
	public NetworkResultHavingItemData.EventItemState eventItemState;
}

public class NetReqHavingItemDataList : INetBase
{
	// 返却値
	private List<NetworkResultHavingItemData> m_result = null;

	// コンストラクタ
	public NetReqHavingItemDataList() : base(false)
	{
	}

	// 返却値を返す
	public List<NetworkResultHavingItemData> GetResult()
	{
		return m_result;
	}

	// リクエスト要求発行
	protected override ReqData req()
	{
		NetworkWork work = NetworkWork.Instance;

		// req()が返す構造体
		ReqData reqData = new ReqData();
		// m_data is left unset, so no parameters go with this request.
		reqData.m_url = work.GetUrl(NETWORK_URL.GET_HAVING_ITEM_DATA);

		return reqData;
	}
	

	// 返答が来たときの処理
	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		// Starts as NEXT and becomes BREAK_END only when result is missing; the cache is cleared
		// in both cases.
		RESULT_STATUS ret = RESULT_STATUS.NEXT;
		if (header.id == 0 && dataText != null)
		{
			NetworkWork work = NetworkWork.Instance;
			string recv = work.DecryptRc4Text(dataText);// 復号化
			JsonTable json = new JsonTable(recv);
			Debug.Log("HAVING_ITEM_DATA" + recv);
			if (json.IsKey("result") == false)
			{
				Debug.LogError("所持アイテム情報を取得・返値エラー");
				ret = RESULT_STATUS.BREAK_END;
			}
			else
			{
				m_result = json.GetObject<List<NetworkResultHavingItemData>>("result");
			}
		}
		NetReqParam.ClearCache();
		
		return ret;
	}
}
