/*
 * Requests every item of one shop type: req sends the type as RC4-encrypted JSON, and callback
 * decrypts the reply and keeps its "result" object, whose shop_list GetResult exposes.
 */
using UnityEngine;

public class NetReqShopItemAll : INetBase
{
	/// <summary>
	/// Null until a reply with header id 0 and a "result" key has been parsed.
	/// </summary>
	private NetworkGetShopItemAll m_result;

	private string m_shopType;

	public NetReqShopItemAll(string shop_type) : base(false)
	{
		this.m_shopType = shop_type;
	}

	public NetworkGetShopItemAll GetResult()
	{
		return this.m_result;
	}

	protected override ReqData req()
	{
		NetworkWork instance = NetworkWork.Instance;
		JsonTable jsonTable = new JsonTable();
		jsonTable.SetValue("shop_type", this.m_shopType);
		string text = jsonTable.CreateJsonText(true);
		UnityEngine.Debug.Log(text);
		string data = instance.EncryptRc4Text(text);
		return new ReqData
		{
			m_url = instance.GetUrl("SHOP_ITEM_ALL"),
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
			UnityEngine.Debug.Log("SHOP_ITEM_ALL:" + text);
			if (!jsonTable.IsKey("result"))
			{
				UnityEngine.Debug.LogError("ショップアイテム一覧取得・返値エラー");
				return RESULT_STATUS.BREAK_END;
			}
			this.m_result = jsonTable.GetObject<NetworkGetShopItemAll>("result");
		}
		// Unlike the purchase and monster requests, no NetReqParam.ClearCache call comes before
		// returning NEXT.
		return RESULT_STATUS.NEXT;
	}
}
