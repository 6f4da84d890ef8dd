/*
 * Sends how many points go to power and to battle points as RC4-encrypted JSON. An OK reply with
 * data is decrypted into `table`, which `GetResult` hands back.
 */
using UnityEngine;

/// <summary>
/// Net request DistributeStatusPoint
/// ステ振り
/// </summary>
public class NetReqDistributeStatusPoint : INetBase {
	private int m_toPower;
	private int m_toBattlePoint;
	private JsonTable table;

	public NetReqDistributeStatusPoint(int toPower, int toBattlePoint) : base(false) {
		m_toPower = toPower;
		m_toBattlePoint = toBattlePoint;
	}

	/// <summary>
	///get result
	/// </summary>
	/// @param none
	/// @return result table
	public object GetResult() {
		return table;
	}

	protected override ReqData req() {
		NetworkWork work = NetworkWork.Instance;

		JsonTable subtable = new JsonTable();
		subtable.SetValue("to_power", m_toPower);
		subtable.SetValue("to_battle_point", m_toBattlePoint);
		string sTablestring = subtable.CreateJsonText() ;
		Debug.Log(sTablestring);
		string encrypted = work.EncryptRc4Text(sTablestring);

		return new ReqData (){m_url = work.GetUrl(NETWORK_URL.DISTRIBUTE_STATUS_POINT), m_data = encrypted};
	}

	protected override RESULT_STATUS callback( ResponseHeader header, string dataText )
	{
		if (header.id == (int)NETWORK_RESPONSE_ID.RESPONSE_OK) {
			if (dataText != null) {
				NetworkWork work=NetworkWork.Instance;
				string dataTextDec=work.DecryptRc4Text(dataText);
				// Replaces `table` only on OK with non-null data; other responses leave the
				// earlier value.
				table = new JsonTable(dataTextDec);
				Debug.Log("DISTRIBUTE_STATUS_POINT:" + dataTextDec);

			}
		}

		return RESULT_STATUS.NEXT;
	}
}
