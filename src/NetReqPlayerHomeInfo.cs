/*
 * Fetches home data. req sends an encrypted empty JSON object to PLAYER_HOME_INFO, and callback
 * parses a successful decrypted reply into a JsonTable that GetResult hands back.
 */
using UnityEngine;

public class NetReqPlayerHomeInfo : INetBase 
{
	private JsonTable table = null;
		
	public NetReqPlayerHomeInfo () : base(false){
		
	}
	
	public object GetResult()
	{
		// Stays null until a callback with header id 0 and a non-null body has run.
		return table;
	}

	protected override ReqData req() {
		NetworkWork nw = NetworkWork.Instance;

		// The table is empty, but it is still serialised and encrypted like the other request
		// bodies.
		JsonTable requestTable = new JsonTable ();
		
		string requestText = requestTable.CreateJsonText(true);
		Debug.Log (requestText);
		string encrypted = nw.EncryptRc4Text(requestText);

		ReqData data = new ReqData();
		data.m_url = nw.GetUrl (NETWORK_URL.PLAYER_HOME_INFO);
		data.m_data = encrypted;
		return data;
	}
	
	protected override RESULT_STATUS callback(ResponseHeader header, string dataText){
		if(header.id == 0){
			if (dataText != null) {
				NetworkWork nw = NetworkWork.Instance;
				string decripted = nw.DecryptRc4Text (dataText);
				
				table = new JsonTable (decripted);
				Debug.Log ("HOMEINFO:" + decripted);
			}
		}

		return RESULT_STATUS.NEXT;
	}
}
