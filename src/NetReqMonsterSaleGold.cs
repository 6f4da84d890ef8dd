/*
 * Fetches, with no request body, the gold each monster would sell for: callback decrypts the RC4
 * reply, parses it as JSON and stores the "result" list that GetResult returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetReqMonsterSaleGold : INetBase
{
	/// <summary>
	/// Stays null until a reply with header id 0 and a body carrying "result" has been parsed.
	/// </summary>
	private List<NetworkResultMonsterSaleGold> m_result;

	public NetReqMonsterSaleGold() : base(false)
	{
	}

	public List<NetworkResultMonsterSaleGold> GetResult()
	{
		return this.m_result;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		ReqData reqData = new ReqData();
		reqData.m_url = instance.GetUrl(NETWORK_URL.GET_MONSTER_SALE_GOLD);
		reqData.m_data = null;
		return reqData;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			JsonTable jsonTable = new JsonTable(text);
			UnityEngine.Debug.Log("MONATER_SALE_GOLD:" + text);
			// A missing key ends the request with BREAK_END and skips the cache clear below.
			if (!jsonTable.IsKey("result"))
			{
				UnityEngine.Debug.LogError("モンスター売却で取得できるゴールドを取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}
			this.m_result = jsonTable.GetObject<List<NetworkResultMonsterSaleGold>>("result");
		}
		NetReqParam.ClearCache();
		return RESULT_STATUS.NEXT;
	}
}
