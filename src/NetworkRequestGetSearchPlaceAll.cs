/*
 * Fetches search places for every world at once, sending no body, and keeps the decrypted "result"
 * (worlds with their places plus an open place id) for GetResult.
 */
using UnityEngine;

public class NetworkRequestGetSearchPlaceAll : INetBase
{
	private NetworkResultGetSearchPlaceAll m_result;

	public NetworkRequestGetSearchPlaceAll() : base(false)
	{
	}

	public NetworkResultGetSearchPlaceAll GetResult()
	{
		return this.m_result;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		return new ReqData
		{
			m_url = instance.GetUrl("GET_SEARCH_PLACE_ALL")
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			JsonTable jsonTable = new JsonTable(text);
			UnityEngine.Debug.Log("GET_SEARCH_PLACE_ALL:" + text);
			// Without "result" the request ends with BREAK_END and m_result stays null.
			if (!jsonTable.IsKey("result"))
			{
				UnityEngine.Debug.LogError("調査場所一覧取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}
			this.m_result = jsonTable.GetObject<NetworkResultGetSearchPlaceAll>("result");
		}
		// A non-zero header id also lands here, leaving m_result null.
		return RESULT_STATUS.NEXT;
	}
}
