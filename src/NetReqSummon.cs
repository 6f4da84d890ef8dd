/*
 * Runs a summon by sending summon type and count as encrypted JSON to SUMMON. callback needs both
 * summon_monster_list and monsters_list in the reply. It keeps the first as a JsonTable for
 * GetResult and passes the second to Common.GlobalWork.SetPlayerCharaList. If either key is
 * missing, it returns BREAK_END and touches neither.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ガチャリクエスト
/// </summary>
public class NetReqSummon : INetBase
{
	private string	m_summonType;
	private int		m_summonNum;
	private JsonTable m_resultList = null;

	public NetReqSummon (string summonType, int summonNum) : base(false){
		m_summonType= summonType;
		m_summonNum	= summonNum;
	}

	public JsonTable GetResult()
	{
		return m_resultList;
	}

	protected override ReqData req() {
		NetworkWork nw = NetworkWork.Instance;

		JsonTable requestTable = new JsonTable ();
		requestTable.SetValue ("summon_type", m_summonType);
		requestTable.SetValue ("summon_num", m_summonNum);

		string requestText = requestTable.CreateJsonText(true);
		Debug.Log (requestText);
		string encrypted = nw.EncryptRc4Text(requestText);

		ReqData data = new ReqData();
		data.m_url  = nw.GetUrl (NETWORK_URL.SUMMON);
		data.m_data = encrypted;
		return data;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText){
		if(header.id == 0){
			if (dataText != null)
			{
				NetworkWork nw = NetworkWork.Instance;
				string decripted = nw.DecryptRc4Text(dataText);

				JsonTable table = new JsonTable(decripted);
				Debug.Log ("SUMMON:" + decripted);

				// Both keys are checked before either is used, so the global monster list is never
				// updated from a reply that lacks the summon results.
				if (table.IsKey("summon_monster_list") == false
					|| table.IsKey("monsters_list") == false) {
					Debug.LogError ("召喚・返値エラー");
					return RESULT_STATUS.BREAK_END;
				}
				m_resultList = table.GetObject<JsonTable>("summon_monster_list");
				Common.GlobalWork.SetPlayerCharaList (table.GetObject<List<CharaData>>("monsters_list"));
			}
		}

		// Reached after a successful update, or when header id is non-zero or the body is null.
		NetReqParam.ClearCache();

		return RESULT_STATUS.NEXT;
	}
}
