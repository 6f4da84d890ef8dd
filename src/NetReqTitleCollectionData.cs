/*
 * Fetches the title collection list with an empty request body, then decrypts the reply and keeps
 * its result list for GetResult.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetReqTitleCollectionData : INetBase
{
	List<NetResultTitleCollectionData> m_result;

	public NetReqTitleCollectionData()
		: base(false)
	{
	}

	public List<NetResultTitleCollectionData> GetResult()
	{
		return m_result;
	}

	override protected ReqData req()
	{
		NetworkWork networkWork = NetworkWork.Instance;
		
		ReqData result = new ReqData();
		result.m_url = networkWork.GetUrl(NETWORK_URL.GET_TITLE_COLLECTION_DATA);
		// No parameters are sent, so nothing is encrypted on the way out, though the reply is
		// still decrypted.
		result.m_data = string.Empty;
		return result;
	}
	override protected RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		// errorがあった場合の処理
		if (header.id == 0 && dataText != null)
		{
			NetworkWork networkWork = NetworkWork.Instance;
			string decrypted = networkWork.DecryptRc4Text(dataText);
			
			JsonTable data = new JsonTable(decrypted);
			Debug.Log("TITLE_COLLECTION_DATA:" + decrypted);
			
			// A reply missing result ends with BREAK_END, and GetResult stays unset.
			if (!data.IsKey("result") )
			{
				Debug.LogError("称号コレクション情報取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}

			m_result = data.GetObject<List<NetResultTitleCollectionData>>("result");
		}
		
		return RESULT_STATUS.NEXT;
	}
}
