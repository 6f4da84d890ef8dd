/*
 * Asks the server to delete a player by id. The id goes as encrypted JSON to the PLAYER_DELETE
 * URL, and the callback only decrypts and logs the reply before returning NEXT.
 */
using UnityEngine;

/// <summary>
/// プレイヤー情報削除リクエスト
/// </summary>
public class NetReqPlayerDelete : INetBase
{
	private string m_player_id;

	public NetReqPlayerDelete (string player_id) : base(false){
		m_player_id = player_id;
	}

	protected override ReqData req() {
		NetworkWork nw = NetworkWork.Instance;

		JsonTable requestTable = new JsonTable ();
		requestTable.SetValue ("player_id", m_player_id);
		
		string requestText = requestTable.CreateJsonText(true);
		string encrypted = nw.EncryptRc4Text(requestText);

		ReqData data = new ReqData();
		data.m_url = nw.GetUrl (NETWORK_URL.PLAYER_DELETE);
		data.m_data = encrypted;
		return data;
	}
	
	protected override RESULT_STATUS callback(ResponseHeader header, string dataText){
		// The reply is decrypted and logged only when header id is 0 and a body is present;
		// nothing is stored.
		if (header.id == 0) {
			if (dataText != null) {
				NetworkWork nw = NetworkWork.Instance;
				string decripted = nw.DecryptRc4Text (dataText);

				Debug.Log ("DELETE:" + decripted);
			}
		}
		return RESULT_STATUS.NEXT;
	}
}
