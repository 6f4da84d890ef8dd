/*
 * Two field-only row types deriving from JsonTable. ShopData describes one shop entry and carries
 * ItemPackageData rows in package_list; each of those rows ties an item to a package and a shop
 * item.
 */
using System.Collections.Generic;

public class ItemPackageData : JsonTable
{	
	public string	item_id;
	public string	package_id;
	public string	shop_item_id;
	public string	name;
	public string	resource_name;
	public int	sort;
	public string	description;
	public int	sp;
	public int	amount;
	public int	discount_rate;
	public int	having_item_amount;	
}

////////////////////

public class ShopData : JsonTable
{
	public string	item_id;
	public string	shop_item_id;
	public string	name;
	public string	resource_name;
	public int	priority;
	public int	flags;
	public string	description;
	public string	sell_explain;
	public int	sp;
	public int	discount_rate;
	public int	having_item_amount;
	public List<ItemPackageData>	package_list;
}
