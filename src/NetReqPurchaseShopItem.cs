/*
 * Buys a shop package: the constructor turns the package id into a CommonID, req sends it with the
 * shop type as RC4-encrypted JSON, and callback stores the decrypted "result" object plus the
 * top-level "sp" value for GetResult.
 */
using UnityEngine;

public class NetReqPurchaseShopItem : INetBase
{
	private NetworkGetPurchaseShopItem m_result;

	private CommonID m_packageId;

	private string m_shopType;

	public NetReqPurchaseShopItem(string packageId, string shopType) : base(false)
	{
		// long.Parse throws on a null, non-numeric or out-of-range id, so a bad id fails at
		// construction rather than at send time.
		this.m_packageId = new CommonID(long.Parse(packageId));
		this.m_shopType = shopType;
	}

	public NetworkGetPurchaseShopItem GetResult()
	{
		return this.m_result;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		JsonTable jsonTable = new JsonTable();
		jsonTable.SetValue("package_id", this.m_packageId);
		jsonTable.SetValue("shop_type", this.m_shopType);
		string text = jsonTable.CreateJsonText(true);
		UnityEngine.Debug.Log(text);
		string data = instance.EncryptRc4Text(text);
		return new ReqData
		{
			m_url = instance.GetUrl(NETWORK_URL.PURCHASE_ITEM),
			m_data = data
		};
	}

	protected override RESULT_STATUS callback(ResponseHeader header, string dataText)
	{
		if (header.id == 0 && dataText != null)
		{
			NetworkWork instance = NetworkWork.Instance;
			string text = instance.DecryptRc4Text(dataText);
			JsonTable jsonTable = new JsonTable(text);
			UnityEngine.Debug.Log("PURCHASE_ITEM:" + text);
			if (!jsonTable.IsKey("result"))
			{
				UnityEngine.Debug.LogError("ショップ：アイテム購入・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}
			this.m_result = jsonTable.GetObject<NetworkGetPurchaseShopItem>("result");
			// sp sits beside "result" in the reply, not inside it; for example
			// {"result":{...},"sp":5} leaves m_result.sp at 5.
			this.m_result.sp = jsonTable.GetObject<int>("sp");
		}
		NetReqParam.ClearCache();
		return RESULT_STATUS.NEXT;
	}
}
