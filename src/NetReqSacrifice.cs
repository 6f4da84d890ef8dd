/*
 * Performs a monster sacrifice. req sends the id of the monster to power up and the list of
 * sacrificed ids as encrypted JSON to EXECUTE_SACRIFICE. callback requires a "result" key in the
 * decrypted reply, reads it into a NetworkResultSacrifice for GetResult, and clears the
 * NetReqParam cache. NetworkResultSacrifice is the typed shape of that result object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 生贄リクエスト
/// </summary>
public class NetReqSacrifice : INetBase
{
	private string	m_powerupMonsterSeqId;
    private List<string> m_sacrificedMonsterSeqIdList;
    private NetworkResultSacrifice m_result;

	public NetReqSacrifice (string powerupMonsterSeqId, List<string> sacrificedMonsterSeqIdList) : base(false){
		m_powerupMonsterSeqId = powerupMonsterSeqId;
		// The list is held by reference, so changes the caller makes before req runs are what get
		// sent.
		m_sacrificedMonsterSeqIdList = sacrificedMonsterSeqIdList;
	}

    public NetworkResultSacrifice GetResult()
	{
		return m_result;
	}

	protected override ReqData req() {
		NetworkWork nw = NetworkWork.Instance;

		JsonTable requestTable = new JsonTable ();
		requestTable.SetValue ("powerup_monster_sequential_id", m_powerupMonsterSeqId);
        requestTable.SetValue("sacrificed_monster_sequential_id_array", m_sacrificedMonsterSeqIdList);

		string requestText = requestTable.CreateJsonText(true);
		Debug.Log (requestText);
		string encrypted = nw.EncryptRc4Text(requestText);

		ReqData data = new ReqData();
        data.m_url = nw.GetUrl(NETWORK_URL.EXECUTE_SACRIFICE);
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
                Debug.Log("SACRIFICE_DATA:" + decripted);

				// Without "result", the request ends with BREAK_END, m_result stays null and the
				// cache is not cleared.
				if (table.IsKey("result") == false)
				{
					Debug.LogError("生贄・返値エラー");
					return RESULT_STATUS.BREAK_END;
				}
                m_result = table.GetObject<NetworkResultSacrifice>("result");
            }
		}

		// Also runs when header id is non-zero or the body is null, in which case m_result stays
		// null.
		NetReqParam.ClearCache();

		return RESULT_STATUS.NEXT;
	}
}

/// <summary>
/// Holds the result object read from a sacrifice reply. It derives from JsonTable and adds typed
/// fields for the monster's name, stats, level, experience and skill lists.
/// </summary>
public class NetworkResultSacrifice : JsonTable{
    public int sacrificeType;
    public int successType;
    public string name;
    public string resource_name;
    public int species;
    public int lv;
    public int lv_max;
    public int hp;
    public int atk;
    public int def;
    public int bp;
    public int exp;
    public List<int> skillIdArray;
    public List<int> skillLevelArray;
    public List<int> levelNeedExpArray;
}
