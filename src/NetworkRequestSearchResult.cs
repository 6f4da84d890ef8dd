/*
 * Requests SEARCH_RESULT with no body and keeps the reply's result as a raw JsonTable rather than
 * a typed object.
 */
using UnityEngine;

public class NetworkRequestSearchResult : INetBase
{
	private JsonTable m_result;

	public NetworkRequestSearchResult() : base(false)
	{
	}

	public JsonTable GetResult()
	{
		return this.m_result;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		return new ReqData
		{
			m_url = instance.GetUrl("SEARCH_RESULT")
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		// A header id other than zero or no text leaves the result null yet returns NEXT, so
		// GetResult can give null after success.
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			JsonTable jsonTable = new JsonTable(text);
			UnityEngine.Debug.Log("SEARCH_RESULT:" + text);
			// A missing result key stops with BREAK_END.
			if (!jsonTable.IsKey("result"))
			{
				UnityEngine.Debug.LogError("調査結果取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}
			this.m_result = jsonTable.GetObject<JsonTable>("result");
		}
		return RESULT_STATUS.NEXT;
	}
}
