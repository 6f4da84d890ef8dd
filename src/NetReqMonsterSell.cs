/*
 * Sends the given monster sequential ids to be sold, as an RC4-encrypted JSON body under
 * "sell_monster_sequential_id_array"; the reply is decrypted only to be logged and nothing from it
 * is kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetReqMonsterSell : INetBase
{
	private List<string> m_sellMonsterSeqIdList;

	public NetReqMonsterSell(List<string> sellMonsterSeqIdList) : base(false)
	{
		this.m_sellMonsterSeqIdList = sellMonsterSeqIdList;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		JsonTable jsonTable = new JsonTable();
		jsonTable.SetValue("sell_monster_sequential_id_array", this.m_sellMonsterSeqIdList);
		string text = jsonTable.CreateJsonText(true);
		UnityEngine.Debug.Log(text);
		string data = instance.EncryptRc4Text(text);
		return new ReqData
		{
			m_url = instance.GetUrl(NETWORK_URL.MONSTER_SELL),
			m_data = data
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			UnityEngine.Debug.Log("MONSTER_SELL:" + text);
		}
		// Runs whatever the header id was, so the parameter cache is cleared even when the reply
		// was skipped.
		NetReqParam.ClearCache();
		return RESULT_STATUS.NEXT;
	}
}
