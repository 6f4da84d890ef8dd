/*
 * Loads purchasable soul point products and runs purchases through the purchase manager from
 * SystemManager, setting completion flags for callers to poll. The server list is matched against
 * store data for its product IDs, and only entries the store knows are kept. Purchases record the
 * error code from their callback, so IsPurchaseEnd should be true before GetPurchaseError is read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MyPageShopSoulPointMenu : MonoBehaviour
{
		private bool m_isDataRequestEnd = false;
		private bool m_isPurchaseEnd = false;

		private List<Dictionary<string, object>> m_soulPointArray = new List<Dictionary<string, object>>();
		/// <summary>
		/// Stays UNKNOWN until a purchase callback reports a value.
		/// </summary>
		private PURCHASE_ERROR m_purchaseError = PURCHASE_ERROR.UNKNOWN;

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
	
		public bool IsPurchaseEnable()
		{
				return SystemManager.Instance.GetPurchaseManager().IsPurchaseEnable();
		}

		public List<Dictionary<string, object>> GetSoulPointArray()
		{
				return m_soulPointArray;
		}
	
		public int GetSoulPointCount()
		{
				return m_soulPointArray.Count;
		}

		public Dictionary<string, object> GetSoulPointData(int index)
		{
				return m_soulPointArray[index];
		}

		public void NetResultSoulPointData(NetworkRequestGeneral request)
		{
				// The flag and list are reset first, so polling reports not done and the list
				// stays empty until the store callback runs.
				m_isDataRequestEnd = false;
				m_soulPointArray.Clear();
		
				List<Dictionary<string, object>> listSoulPoint = request.GetResult().GetObject<List<Dictionary<string, object>>>("list");
				NetReqParam.ClearCache();
				
				List<string> productId = new List<string>();
				foreach (Dictionary<string, object> param in listSoulPoint) {
						// Each server entry needs a product_id key. A missing key or a non-string
						// value throws.
						productId.Add((string)param["product_id"]);
				}
		
				SystemManager.Instance.GetPurchaseManager().RequestProductData(productId, (productList) =>
				{
						List<Dictionary<string, object>> array = new List<Dictionary<string, object>>();
						foreach (Dictionary<string, object> soulPoint in listSoulPoint) {
								// Entries with no store match are dropped. For example, server IDs
								// A, B and C with store data for A and C leave two entries. Name
								// and price are written into the server dictionaries themselves.
								var	match = productList.Find(p => {
										string matchProductId = (string)p["product_id"];
										return matchProductId.CompareTo(soulPoint["product_id"]) == 0;
								});
								if (match != null) {
										soulPoint["name"] = match["name"];
										soulPoint["price"] = match["price"];
										array.Add(soulPoint);
								}
						}
						m_soulPointArray = array;
						m_isDataRequestEnd = true;
				});
		}

		public bool IsDataRequestEnd()
		{
				return m_isDataRequestEnd;
		}
	
		public void PurchaseProduct(string productId)
		{
				m_isPurchaseEnd = false;
				SystemManager.Instance.GetPurchaseManager().PurchaseProduct(productId, (error) => {
						m_purchaseError = error;
						m_isPurchaseEnd = true;
				});
		}
	
		public bool IsPurchaseEnd()
		{
				return m_isPurchaseEnd;
		}

		public int GetPurchaseError()
		{
				return (int)m_purchaseError;
		}
}
