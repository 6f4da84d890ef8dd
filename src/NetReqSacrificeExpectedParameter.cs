/*
 * Fetches the expected result of a sacrifice. req sends the same two fields as NetReqSacrifice,
 * the monster to power up and the sacrificed id list, to GET_SACRIFICE_EXPECTED_PARAM. callback
 * reads the reply's "result" into a NetworkResultSacrificeExpectedParameter for GetResult. A reply
 * without "result" returns BREAK_END and skips the NetReqParam cache clear; other paths clear it
 * and return NEXT.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 生贄の結果,予想パラメータの取得
/// </summary>
public class NetReqSacrificeExpectedParameter : INetBase
{
    private string m_powerupMonsterSeqId;
    private List<string> m_sacrificedMonsterSeqIdList;
    private NetworkResultSacrificeExpectedParameter m_result;

    public NetReqSacrificeExpectedParameter(string powerupMonsterSeqId, List<string> sacrificedMonsterSeqIdList) : base(false) {
        m_powerupMonsterSeqId = powerupMonsterSeqId;
        m_sacrificedMonsterSeqIdList = sacrificedMonsterSeqIdList;
    }

    public NetworkResultSacrificeExpectedParameter GetResult()
    {
        // Null until a reply with header id 0 and a "result" key; it also stays null when header
        // id is non-zero.
        return m_result;
    }

    protected override ReqData req() {
        NetworkWork nw = NetworkWork.Instance;

        JsonTable requestTable = new JsonTable();
        requestTable.SetValue("powerup_monster_sequential_id", m_powerupMonsterSeqId);
        // The whole list goes into a single JSON entry under
        // sacrificed_monster_sequential_id_array.
        requestTable.SetValue("sacrificed_monster_sequential_id_array", m_sacrificedMonsterSeqIdList);

        string requestText = requestTable.CreateJsonText(true);
        Debug.Log(requestText);
        string encrypted = nw.EncryptRc4Text(requestText);

        ReqData data = new ReqData();
        data.m_url = nw.GetUrl(NETWORK_URL.GET_SACRIFICE_EXPECTED_PARAM);
        data.m_data = encrypted;
        return data;
    }

    protected override RESULT_STATUS callback(ResponseHeader header, string dataText) {
		if (header.id == 0) {
			if (dataText != null){
				NetworkWork nw = NetworkWork.Instance;
                string decripted = nw.DecryptRc4Text(dataText);

                JsonTable table = new JsonTable(decripted);
                Debug.Log("SACRIFICE_EXPECTED_PARAM:" + decripted);

                // A missing "result" stops here, before m_result is set and before the cache
                // clear.
                if (table.IsKey("result") == false) {
                    Debug.LogError("モンスター生贄後の予想パラメータ取得・返値エラー");
                    return RESULT_STATUS.BREAK_END;
                }
                m_result = table.GetObject<NetworkResultSacrificeExpectedParameter>("result");
            }
		}

		NetReqParam.ClearCache();

		return RESULT_STATUS.NEXT;
	}
}

/// <summary>
/// Expected name, resource name and stats after the sacrifice. It has fewer fields than
/// NetworkResultSacrifice, with no skill, experience or type data.
/// </summary>
public class NetworkResultSacrificeExpectedParameter : JsonTable {
    public string name;
    public string resource_name;
    public int lv;
    public int hp;
    public int atk;
    public int def;
    public int bp;
}
