/*
 * Sends a signed JSON payload to PLAYER_MIGRATION, wrapped as {"signed_json": ...} and encrypted
 * with the shared RC4 key. The callback only decrypts and logs the reply.
 */
using UnityEngine;

public class NetReqPlayerMigration : INetBase {

	private string m_signedJson;

	public NetReqPlayerMigration (
		string signedJson) : base(false){
		
		m_signedJson  = signedJson;
	}

	protected override ReqData req() {
		NetworkWork nw = NetworkWork.Instance;

		// The payload is spliced in raw, not quoted, so it must already be JSON text, e.g. {"a":1}
		// yields {"signed_json":{"a":1}}.
		string requestText = "{\"signed_json\":" + m_signedJson + "}";
		Debug.Log (requestText);

		string encrypted = nw.EncryptRc4Text(requestText);

		ReqData data = new ReqData();
		data.m_url = nw.GetUrl (NETWORK_URL.PLAYER_MIGRATION);
		data.m_data = encrypted;
		return data;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText){
		if(header.id == 0){
			if (dataText != null) {
				NetworkWork nw = NetworkWork.Instance;
				string decripted = nw.DecryptRc4Text (dataText);
				Debug.Log ("MIGRATION:" + decripted);
			}
		}
		
		return RESULT_STATUS.NEXT;
	}
}
