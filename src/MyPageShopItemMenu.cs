/*
 * Keeps the shop's item list in display order, whether it was fetched or refreshed after a
 * purchase. Both result methods replace the list with the server's shop_list and reorder it with
 * SortShopItemArray. The purchase request is stored so that the purchased-list and
 * remaining-points getters read the same result afterwards.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MyPageShopItemMenu : MonoBehaviour
{
		private const int ITEM_IS_PACKAGE_SELL = 2;
		private const int ITEM_FLAGS_RECOMMEND = 2;
	
		private List<ShopData> m_shopItemArray = new List<ShopData>();
		private NetReqPurchaseShopItem m_purchaseShopItemReq = null;
	
		void Awake()
		{
		}
	
		void Start ()
		{
		}
	
		void Update ()
		{
		}
	
		void OnDestroy ()
		{
		}
	
		public int GetShopItemCount()
		{
				return m_shopItemArray.Count;
		}
	
		/// <summary>
		/// Only constructs the request. The caller hands it back to NetGetResultShopItemAll once it
		/// has a result.
		/// </summary>
		public NetReqShopItemAll NetRequestShopItemAll(string type)
		{
				return new NetReqShopItemAll(type);
		}
	
		public List<ShopData> NetGetResultShopItemAll(NetReqShopItemAll req)
		{
				NetworkGetShopItemAll shopResultData = req.GetResult();
				m_shopItemArray = shopResultData.shop_list;
				SortShopItemArray();
				return m_shopItemArray;
		}

		/// <summary>
		/// Flags of 2 or more put an item in the recommended group whatever its package size.
		/// Otherwise, more than one package entry marks it as a package. For example, items (flags
		/// 3), (flags 2), (flags 0, 2 packages) and (flags 0, 1 package) come out in that order.
		/// Recommended items are sorted by descending flags, and the other two groups by ascending
		/// priority.
		/// </summary>
		public void SortShopItemArray()
		{
				List<ShopData> isRecommendArray = new List<ShopData>();
				List<ShopData> isPackageArray = new List<ShopData>();
				List<ShopData> listArray = new List<ShopData>();
				for (int i = 0; i < m_shopItemArray.Count; ++i) {
						if (m_shopItemArray[i].flags >= ITEM_FLAGS_RECOMMEND) {
								isRecommendArray.Add(m_shopItemArray[i]);
						} else if (m_shopItemArray[i].package_list.Count > 1) {
								isPackageArray.Add(m_shopItemArray[i]);
						} else {
								listArray.Add(m_shopItemArray[i]);
						}
				}
		
				m_shopItemArray.Clear();
		
				// List.Sort is not stable, so items with equal keys may come out in any order.
				isRecommendArray.Sort(
						(item1, item2) =>
						{
								return item2.flags - item1.flags;
						});
		
				for (int i = 0; i < isRecommendArray.Count; ++i) {
						m_shopItemArray.Add(isRecommendArray[i]);
				}
		
				isPackageArray.Sort(
						(item1, item2) =>
						{
								return item1.priority - item2.priority;
						});
		
				for (int i = 0; i < isPackageArray.Count; ++i) {
						m_shopItemArray.Add(isPackageArray[i]);
				}
		
				listArray.Sort(
						(item1, item2) =>
						{
								return item1.priority - item2.priority;
						});
						
				for (int i = 0; i < listArray.Count; ++i) {
						m_shopItemArray.Add(listArray[i]);
				}
		}
	
		public ShopData GetShopItemData(int index)
		{
				return m_shopItemArray[index];
		}

		public int GetShopItemPrice(int index)
		{
				return m_shopItemArray[index].sp;
		}
	
		public bool IsShopItemPackageSell(int index)
		{
				// The threshold of 2 matches the "more than one entry" package test in
				// SortShopItemArray.
				if (m_shopItemArray[index].package_list.Count >= ITEM_IS_PACKAGE_SELL) {
						return true;
				}
				return false;
		}
	
		public void NetRequestPurchaseShopItem(string packageId, string shopType)
		{
				m_purchaseShopItemReq = new NetReqPurchaseShopItem(packageId, shopType);
		}
	
		public List<ShopData> NetGetResultPurchasedShopList()
		{
				// Needs NetRequestPurchaseShopItem first. Both purchase getters read the result of
				// that stored request.
				NetworkGetPurchaseShopItem shopResultData = m_purchaseShopItemReq.GetResult();
				// Clearing empties any list returned earlier before the field takes the new one.
				m_shopItemArray.Clear();
				m_shopItemArray = shopResultData.shop_list;
				SortShopItemArray();
				return m_shopItemArray;
		}
	
		public int NetGetResultPurchasedSp()
		{
				NetworkGetPurchaseShopItem shopResultData = m_purchaseShopItemReq.GetResult();
				return shopResultData.sp;
		}
}
