/*
 * Purchase reply: shop_list parsed from "result"; sp filled in separately.
 */
using System.Collections.Generic;

public class NetworkGetPurchaseShopItem : JsonTable
{
	public List<ShopData> shop_list;

	public int sp;
}
