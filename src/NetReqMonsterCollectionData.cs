/*
 * Requests a page of monster collection entries by start index and count, with a tribe value sent
 * alongside, as RC4-encrypted JSON. callback stores the returned entry list and the collected
 * count for the two getters.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetReqMonsterCollectionData : INetBase
{
	private int m_startIndex;
	private int m_getCount;
	private int m_getTribe;

	private List<NetResultMonsterCollectionData> m_monsterArray;
	private int m_collectedCount;

	/// <summary>
	/// getTribe defaults to -1, and that value is sent as get_tribe unchanged.
	/// </summary>
	public NetReqMonsterCollectionData(int startIndex, int getCount, int getTribe = -1)
		: base(false)
	{
		m_startIndex = startIndex;
		m_getCount = getCount;
		m_getTribe = getTribe;
	}

	public List<NetResultMonsterCollectionData> GetResult()
	{
		return m_monsterArray;
	}

	/// <summary>
	/// Stays 0 until a reply carrying both keys has been parsed.
	/// </summary>
	public int GetResultCollectedCount()
	{
		return m_collectedCount;
	}

	override protected ReqData req()
	{
		NetworkWork networkWork = NetworkWork.Instance;

		JsonTable sb = new JsonTable();
		sb.SetValue("start_index", m_startIndex);
		sb.SetValue("get_count", m_getCount);
		sb.SetValue("get_tribe", m_getTribe);

		string data = sb.CreateJsonText(true);
		Debug.Log(data);
		string encrypted = networkWork.EncryptRc4Text(data);

		ReqData result = new ReqData();
		result.m_url = networkWork.GetUrl(NETWORK_URL.GET_MONSTER_COLLECTION_DATA);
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
			Debug.Log("MONSTER_COLLECTION_DATA:" + decrypted);

			// Both keys must be present; missing either ends with BREAK_END before any result is
			// stored.
			if (!data.IsKey("monsterArray") || !data.IsKey("collectedCount"))
			{
				Debug.LogError("モンスターコレクション情報取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}

			m_monsterArray = data.GetObject<List<NetResultMonsterCollectionData>>("monsterArray");
			m_collectedCount = data.GetObject<int>("collectedCount");
		}

		return RESULT_STATUS.NEXT;
	}
}
