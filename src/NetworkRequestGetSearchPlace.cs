/*
 * Asks for the search places of one world: the world number goes out as RC4-encrypted JSON, and
 * the decrypted reply's "result" becomes a paged place list held for GetResult.
 */
using UnityEngine;

public class NetworkRequestGetSearchPlace : INetBase
{
	private int m_world;

	/// <summary>
	/// Remains null if the header id is non-zero or the body is null, since callback then returns
	/// NEXT without parsing.
	/// </summary>
	private NetworkResultGetSearchPlace m_result;

	public NetworkRequestGetSearchPlace(int world) : base(false)
	{
		this.m_world = world;
	}

	public NetworkResultGetSearchPlace GetResult()
	{
		return this.m_result;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		JsonTable jsonTable = new JsonTable();
		jsonTable.SetValue("world", this.m_world);
		string text = jsonTable.CreateJsonText(true);
		UnityEngine.Debug.Log(text);
		string data = instance.EncryptRc4Text(text);
		return new ReqData
		{
			m_url = instance.GetUrl(NETWORK_URL.GET_SEARCH_PLACE),
			m_data = data
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			JsonTable jsonTable = new JsonTable(text);
			UnityEngine.Debug.Log("GET_SEARCH_PLACE:" + text);
			// A missing "result" stops the request with BREAK_END.
			if (!jsonTable.IsKey("result"))
			{
				UnityEngine.Debug.LogError("調査場所一覧取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}
			this.m_result = jsonTable.GetObject<NetworkResultGetSearchPlace>("result");
		}
		return RESULT_STATUS.NEXT;
	}
}
