/*
 * Runs a purchase as a coroutine: a server request issues a sequence ID, a process registration
 * follows, the store buys with that ID, the receipt and signature go back to the server, then the
 * item is consumed. Each step waits frame by frame for its request or plugin callback, and the
 * caller's callback gets one PURCHASE_ERROR from the step that ends the run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Android の課金処理: サーバーで購入を開始し、ストアで購入して、レシートをサーバーに送って確定する
/// </summary>
public class PurchaseManagerForAndroid : PurchaseManager
{
	public override bool IsPurchaseEnable()
	{
		// Both the global purchase switch and the plugin's support check must hold.
		return Common.GlobalWork.enablePurchase && BillingPlugin.IsSupported();
	}

	public override void RequestProductData(List<string> productIdentifiers, Action<List<Dictionary<string, object>>> callback)
	{
		BillingPlugin.QueryProducts(productIdentifiers, callback);
	}

	public override void PurchaseProduct(string productId, Action<PURCHASE_ERROR> callback)
	{
		if (!IsPurchaseEnable()) {
			callback(PURCHASE_ERROR.DISABLE);
			return;
		}
		StartCoroutine(Purchase(productId, callback));
	}

	private IEnumerator Purchase(string productId, Action<PURCHASE_ERROR> callback)
	{
		// 購入要求(シーケンスIDの発行)
		NetReqPurchaseRequest request = new NetReqPurchaseRequest(productId);
		while (!request.isEnd()) {
			yield return null;
		}
		// 購入処理中の登録
		NetReqPurchaseProcess process = new NetReqPurchaseProcess();
		while (!process.isEnd()) {
			yield return null;
		}
		string sequenceId = request.GetResult();
		// A failure in either server step, or no sequence ID, ends with UNKNOWN before the store
		// is touched.
		if (request.isError() || process.isError() || sequenceId == null) {
			callback(PURCHASE_ERROR.UNKNOWN);
			yield break;
		}

		// ストアで購入
		bool storeEnd = false;
		BillingPlugin.Result result = BillingPlugin.Result.FAILED;
		string purchaseData = null;
		string signature = null;
		// The plugin callback only stores its values and sets storeEnd, which the loop below polls
		// once a frame.
		BillingPlugin.Purchase(productId, sequenceId, (r, data, sign) => {
			result = r;
			purchaseData = data;
			signature = sign;
			storeEnd = true;
		});
		while (!storeEnd) {
			yield return null;
		}
		if (result != BillingPlugin.Result.PURCHASED) {
			// A cancellation is reported apart from other store failures.
			callback(result == BillingPlugin.Result.CANCELLED ? PURCHASE_ERROR.CANCELLED : PURCHASE_ERROR.PURCHASE_FAILED);
			yield break;
		}

		// レシートを送って購入確定
		NetReqPurchaseComplete complete = new NetReqPurchaseComplete(purchaseData, signature);
		while (!complete.isEnd()) {
			yield return null;
		}
		if (complete.isError() || complete.GetResult() == null) {
			callback(PURCHASE_ERROR.PURCHASE_FAILED);
			yield break;
		}

		// 消費して再購入できるようにする
		bool consumeEnd = false;
		bool consumed = false;
		// Consuming runs only after the server has confirmed the receipt.
		BillingPlugin.Consume(purchaseData, (ok) => {
			consumed = ok;
			consumeEnd = true;
		});
		while (!consumeEnd) {
			yield return null;
		}
		callback(consumed ? PURCHASE_ERROR.NONE : PURCHASE_ERROR.CONSUME_FAILED);
	}
}
