// Stands in for the Android in-app billing plug-in (the store under PurchaseManagerForAndroid). There is no store
// and nobody pays: every purchase comes back CANCELLED, as for a user who backs out of the store's dialog. Only a
// test's own call may change that, through the TestResult hook. A paid purchase answers with the store's purchase
// data (JSON) and a signature (base64 of the SHA-256 of that data; the server stand-in checks it the same way).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class BillingPlugin
{
	public enum Result
	{
		PURCHASED,
		CANCELLED,
		FAILED
	}

	// Test hook: the answer to every following purchase. Internal: only the tests (a friend assembly) set it.
	internal static Result TestResult = Result.CANCELLED;

	public static bool IsSupported()
	{
		return true;
	}

	// The store's entries for the ids it knows (all of them here): "product_id", "name", "price".
	public static void QueryProducts(List<string> productIds, Action<List<Dictionary<string, object>>> callback)
	{
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		foreach (string id in productIds) {
			list.Add(new Dictionary<string, object> { { "product_id", id }, { "name", id }, { "price", "-" } });
		}
		callback(list);
	}

	// callback(result, purchaseData, signature); the data and signature are null unless PURCHASED.
	public static void Purchase(string productId, string developerPayload, Action<Result, string, string> callback)
	{
		Debug.Log("[Billing] purchase " + productId + ": " + TestResult);
		if (TestResult != Result.PURCHASED) {
			callback(TestResult, null, null);
			return;
		}
		string data = "{\"orderId\":\"" + Guid.NewGuid().ToString("N") + "\",\"productId\":\"" + productId
			+ "\",\"purchaseTime\":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
			+ ",\"purchaseState\":0,\"developerPayload\":\"" + developerPayload + "\"}";
		callback(Result.PURCHASED, data, Sign(data));
	}

	// Uses up a bought product so that it can be bought again.
	public static void Consume(string purchaseData, Action<bool> callback)
	{
		callback(purchaseData != null);
	}

	static string Sign(string purchaseData)
	{
		using (SHA256 sha = SHA256.Create()) {
			return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(purchaseData)));
		}
	}
}
