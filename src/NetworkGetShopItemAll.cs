/*
 * Shop listing reply: the shop_list parsed from the "result" object.
 */
using System.Collections.Generic;

public class NetworkGetShopItemAll : JsonTable
{
	public List<ShopData> shop_list;
}
