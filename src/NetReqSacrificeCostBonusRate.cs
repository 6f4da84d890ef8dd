/*
 * Fetches the gold discount rate for sacrifices from GET_SACRIFICE_COST_BONUS, sending no body.
 * The reply's bonusRate is stored as an int for GetResultCostBonusRate. A reply without bonusRate
 * returns BREAK_END. Otherwise the NetReqParam cache is cleared and NEXT is returned.
 */
using UnityEngine;

/// <summary>
/// 生贄に必要なゴールドの割引率取得リクエスト
/// </summary>
public class NetReqSacrificeCostBonusRate : INetBase
{
    private int m_costBonusRate;

    public NetReqSacrificeCostBonusRate() : base(false) { }

    public int GetResultCostBonusRate()
    {
        // Stays 0 until a successful reply, so a 0 here cannot be told apart from a rate that was
        // never fetched.
        return m_costBonusRate;
    }

    protected override ReqData req() {
        NetworkWork nw = NetworkWork.Instance;
        ReqData data = new ReqData();
        data.m_url = nw.GetUrl(NETWORK_URL.GET_SACRIFICE_COST_BONUS);
        // No request body, so nothing is encrypted for this request.
        data.m_data = null;
        return data;
    }

    protected override RESULT_STATUS callback(ResponseHeader header, string dataText) {
        if (header.id == 0) {
            if (dataText != null) {
                NetworkWork nw = NetworkWork.Instance;
                string decripted = nw.DecryptRc4Text(dataText);

                JsonTable table = new JsonTable(decripted);
                Debug.Log("SACRIFICE_COST_BONUS:" + decripted);

                if (table.IsKey("bonusRate") == false) {
                    Debug.LogError("生贄に必要なゴールドの割引率取得・返値エラー");
                    return RESULT_STATUS.BREAK_END;
                }
                // Read as int, so the rate is a whole number.
                m_costBonusRate = table.GetObject<int>("bonusRate");
            }
        }

		NetReqParam.ClearCache();

		return RESULT_STATUS.NEXT;
	}
}
