/*
 * Loads the list of searchers: req sends only the URL, and callback decrypts the reply and stores
 * its "result" object, holding the searcher entries and an expiration time, for GetResult.
 */
using UnityEngine;

public class NetworkRequestGetSearcherList : INetBase
{
	private NetworkResultGetSearcherList m_result;

	public NetworkRequestGetSearcherList() : base(false)
	{
	}

	public NetworkResultGetSearcherList GetResult()
	{
		return this.m_result;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		return new ReqData
		{
			m_url = instance.GetUrl(NETWORK_URL.GET_SEARCHER_LIST),
			m_data = string.Empty
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			JsonTable jsonTable = new JsonTable(text);
			UnityEngine.Debug.Log("GET_SEARCHER_LIST:" + text);
			// A reply lacking "result" returns BREAK_END; a non-zero header id instead returns
			// NEXT with m_result left null.
			if (!jsonTable.IsKey("result"))
			{
				UnityEngine.Debug.LogError("調査士一覧取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}
			this.m_result = jsonTable.GetObject<NetworkResultGetSearcherList>("result");
		}
		return RESULT_STATUS.NEXT;
	}
}
