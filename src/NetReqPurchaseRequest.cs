/*
 * Starts a purchase: req sends locale and product id as encrypted JSON to PURCHASE_REQUEST, and
 * callback takes the sequence_id from a successful reply for GetResult. A missing sequence_id
 * returns BREAK_END without clearing the NetReqParam cache. Any other path clears it and returns
 * NEXT.
 */
using UnityEngine;

/// <summary>
/// PlayerInfoのダイヤ情報を更新し
/// 通信成功したらサーバー側でダイヤ数が
/// 課金でプラスされているのでそれを取りに行く
/// </summary>
public class NetReqPurchaseRequest : INetBase {
	
	private string m_productId;
	private string m_locale;
	private string m_sequenceId;

	/// <summary>
	/// locale defaults to an empty string, which is still sent as a "locale" entry.
	/// </summary>
	public NetReqPurchaseRequest (string productId, string locale = "") : base(false){
		m_productId = productId;
		m_locale = locale;
	}

	public string GetResult()
	{
		// Null until a reply with header id 0 carries sequence_id.
		return m_sequenceId;
	}

	protected override ReqData req() {
		NetworkWork nw = NetworkWork.Instance;

		JsonTable requestTable = new JsonTable ();
		requestTable.SetValue("locale", m_locale);
		requestTable.SetValue ("product_id", m_productId);

		string requestText = requestTable.CreateJsonText(true);
		Debug.Log (requestText);
		string encrypted = nw.EncryptRc4Text(requestText);

		ReqData data = new ReqData();
		data.m_url  = nw.GetUrl (NETWORK_URL.PURCHASE_REQUEST);
		data.m_data = encrypted;
		return data;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText){
		if(header.id == 0){
			if (dataText != null) {
				NetworkWork nw = NetworkWork.Instance;
				string decripted = nw.DecryptRc4Text (dataText);
				
				JsonTable table = new JsonTable(decripted);
				Debug.Log ("PURCHASE_REQUEST: " + decripted);

				// Without sequence_id the flow ends here, so m_sequenceId keeps its previous value
				// and the cache stays as it was.
				if (table.IsKey ("sequence_id") == false) {
					Debug.LogError ("課金要求???????????????????????????????????");
					return RESULT_STATUS.BREAK_END;
				}
				m_sequenceId = table.GetObject <string> ("sequence_id");
			}
		}
		
		NetReqParam.ClearCache();
		
		return RESULT_STATUS.NEXT;
	}
}
