/*
 * Reports a finished in-app purchase by sending the purchase data and its signature as encrypted
 * JSON to PURCHASE_COMPLETE. callback accepts a successful reply only if it has sequence_id,
 * product_id, transaction_id and purchase_at, then stores that table for GetResult. It then clears
 * the NetReqParam cache. A reply missing any of those keys returns BREAK_END before the cache is
 * cleared.
 */
using UnityEngine;

/// <summary>
/// PlayerInfoのダイヤ情報を更新する
/// 通信成功したらサーバー側でダイヤ数が
/// 課金でプラスされているので
/// その情報をもらうことでローカルのダイヤ情報を更新する
/// </summary>
public class NetReqPurchaseComplete : INetBase {
	
	private JsonTable m_result = null;
	private string m_inappPurchaseData;
	private string m_inappDataSignature;
	
	public NetReqPurchaseComplete (string inappPurchaseData, string inappDataSignature) : base(false){
		m_inappPurchaseData = inappPurchaseData;
		m_inappDataSignature = inappDataSignature;
	}
	
	/// <summary>
	/// Returns the plaintext JSON and logs it; req encrypts the result.
	/// </summary>
	private string makeRequestData()
	{
		JsonTable requestTable = new JsonTable ();
		
		requestTable.SetValue ("inapp_purchase_data", m_inappPurchaseData);
		requestTable.SetValue ("inapp_data_signature", m_inappDataSignature);
		
		string requestText = requestTable.CreateJsonText(true);
		
		Debug.Log ( requestText );
		return requestText;
	}

	public JsonTable GetResult()
	{
		return m_result;
	}

	protected override ReqData req() {
		NetworkWork nw = NetworkWork.Instance;

		string encrypted = nw.EncryptRc4Text(makeRequestData());
		
		ReqData data = new ReqData();
		data.m_url  = nw.GetUrl (NETWORK_URL.PURCHASE_COMPLETE);
		data.m_data = encrypted;
		return data;
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText){
		if(header.id == 0){
			if (dataText != null) {
				NetworkWork nw = NetworkWork.Instance;
				string decripted = nw.DecryptRc4Text (dataText);

				JsonTable table = new JsonTable(decripted);
				Debug.Log ("PURCHASE_COMPLETE: " + decripted);

				// If any one key is missing, the request stops with BREAK_END and m_result stays
				// null.
				if (table.IsKey ("sequence_id") == false
					|| table.IsKey ("product_id") == false
					|| table.IsKey ("transaction_id") == false
			        || table.IsKey ("purchase_at") == false) {
					Debug.LogError ("課金??????????????????????????????????????????????");
					return RESULT_STATUS.BREAK_END;
				}
				m_result = table;
			}
		}
		
		// Reached on success, and also when header id is non-zero or the body is null; only the
		// missing-key branch skips it.
		NetReqParam.ClearCache();
		
		return RESULT_STATUS.NEXT;
	}
}
