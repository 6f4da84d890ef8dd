/*
 * Fetches the search status from the GET_SEARCH_STATUS address with no request body, decrypts the
 * reply and keeps its typed result object for GetResult.
 */
using UnityEngine;

public class NetworkRequestGetSearchStatus : INetBase
{
	private NetworkResultGetSearchStatus m_result;

	public NetworkRequestGetSearchStatus() : base(false)
	{
	}

	public NetworkResultGetSearchStatus GetResult()
	{
		return this.m_result;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		return new ReqData
		{
			m_url = instance.GetUrl("GET_SEARCH_STATUS")
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		// A nonzero header id or an empty body skips parsing but still returns NEXT, so the result
		// stays null.
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			JsonTable jsonTable = new JsonTable(text);
			UnityEngine.Debug.Log("GET_SEARCH_STATUS:" + text);
			// A reply without a result key ends the request with BREAK_END.
			if (!jsonTable.IsKey("result"))
			{
				UnityEngine.Debug.LogError("調査状況取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}
			this.m_result = jsonTable.GetObject<NetworkResultGetSearchStatus>("result");
		}
		return RESULT_STATUS.NEXT;
	}
}
