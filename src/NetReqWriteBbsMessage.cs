/*
 * Sends a BBS message for a friend id. req packs the friend id and message text as encrypted JSON
 * for WRITE_BBS_MESSAGE, and callback only decrypts and logs a successful reply. Every outcome
 * returns NEXT, and unlike the purchase, sacrifice and summon requests, it does not clear the
 * NetReqParam cache.
 */
using UnityEngine;

public class NetReqWriteBbsMessage : INetBase {

	private string m_friendId;
	private string m_message;
	
	public NetReqWriteBbsMessage (string friendId, string message) : base(false){
		m_friendId = friendId;
		m_message  = message;
	}

    protected override ReqData req() {
        NetworkWork nw = NetworkWork.Instance;

		JsonTable requestTable = new JsonTable ();
		requestTable.SetValue ("friend_id", m_friendId);
		requestTable.SetValue ("message", m_message);
		
        string requestText = requestTable.CreateJsonText(true);
		Debug.Log (requestText);
        string encrypted = nw.EncryptRc4Text(requestText);

        ReqData data = new ReqData();
        data.m_url = nw.GetUrl(NETWORK_URL.WRITE_BBS_MESSAGE);
        data.m_data = encrypted;
        return data;
    }
	
    protected override RESULT_STATUS callback(ResponseHeader header, string dataText) {
		// Nothing from the reply is kept; it is decrypted only for the log line.
		if (header.id == 0) {
			if (dataText != null) {
				NetworkWork nw = NetworkWork.Instance;
				string decripted = nw.DecryptRc4Text (dataText);

				Debug.Log ("WRITE_BBS_MESSAGE:" + decripted);
			}
		}
        return RESULT_STATUS.NEXT;
    }
}
