/*
 * Requests one page of combo collection data, given a start index and a count, as RC4-encrypted
 * JSON. It keeps the result object parsed from the reply for GetResult.
 */
using UnityEngine;

public class NetReqComboCollectionData : INetBase
{
	int m_startIndex;
	int m_getCount;
	NetResultComboCollectionData m_result;

	public NetReqComboCollectionData(int startIndex, int getCount) : base(false)
	{
		m_startIndex = startIndex;
		m_getCount = getCount;
	}

	/// <summary>
	/// Null until a reply with a result key has been handled.
	/// </summary>
	public NetResultComboCollectionData GetResult()
	{
		return m_result;
	}

	override protected ReqData req()
	{
		NetworkWork networkWork = NetworkWork.Instance;

		JsonTable sb = new JsonTable();
		sb.SetValue("start_index", m_startIndex);
		sb.SetValue("get_count", m_getCount);

		string data = sb.CreateJsonText(true);
		Debug.Log(data);
		string encrypted = networkWork.EncryptRc4Text(data);

		ReqData result = new ReqData();
		result.m_url = networkWork.GetUrl(NETWORK_URL.GET_COMBO_COLLECTION_DATA);
		result.m_data = encrypted;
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
			Debug.Log("COMBO_COLLECTION_DATA:" + decrypted);

			// A reply missing result ends with BREAK_END, and GetResult stays unset.
			if (!data.IsKey("result") )
			{
				Debug.LogError("コンボコレクション情報取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}

			m_result = data.GetObject<NetResultComboCollectionData>("result");
		}

		return RESULT_STATUS.NEXT;
	}
}
