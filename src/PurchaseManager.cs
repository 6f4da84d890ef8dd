/*
 * Base purchase entry point that reports purchasing as unavailable; platform subclasses override
 * its three virtual methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課金処理の共通窓口(プラットフォームごとの派生クラスが実装する)
/// </summary>
public class PurchaseManager : MonoBehaviour
{
	// 課金できるかどうか
	public virtual bool IsPurchaseEnable()
	{
		return false;
	}

	// ストアの商品情報("product_id", "name", "price")を取得
	public virtual void RequestProductData(List<string> productIdentifiers, Action<List<Dictionary<string, object>>> callback)
	{
		// The callback runs at once with an empty list.
		callback(new List<Dictionary<string, object>>());
	}

	// 商品を購入
	public virtual void PurchaseProduct(string productId, Action<PURCHASE_ERROR> callback)
	{
		// Purchases report DISABLE immediately.
		callback(PURCHASE_ERROR.DISABLE);
	}
}
