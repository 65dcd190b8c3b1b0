// Stand-in for the Google Play billing service behind the game's in-app store bridge: product
// prices, purchases answered as the store answers them (a JSON result on a later frame), the
// purchases owned until consumed. A purchase is answered as cancelled by the user (unpaid)
// unless a test has called PayNextPurchase.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class StoreStandIn
{
	// Billing response codes.
	public const int RESULT_OK = 0;
	public const int RESULT_USER_CANCELED = 1;
	public const int RESULT_BILLING_UNAVAILABLE = 3;

	private const string DEFAULT_PRICE = "$0.99";

	private static readonly Dictionary<string, string> s_Prices = new Dictionary<string, string>
	{
		{ "soli_energy_01", "$0.99" },
		{ "soli_energy_02", "$4.99" },
		{ "soli_energy_03", "$9.99" },
		{ "soli_energy_04", "$29.99" },
		{ "soli_energy_05", "$49.99" },
	};

	// Paid purchases not yet consumed, by purchase token.
	private static readonly Dictionary<string, Dictionary<string, object>> s_Owned = new Dictionary<string, Dictionary<string, object>>();
	private static bool s_PayNext;
	private static int s_OrderCount;

	public static bool Connected { get; private set; }

	// For tests only: the next purchase is paid.
	public static void PayNextPurchase()
	{
		s_PayNext = true;
	}

	public static void Connect()
	{
		Connected = true;
	}

	public static string GetPrice(string productId)
	{
		string price;
		return s_Prices.TryGetValue(productId, out price) ? price : DEFAULT_PRICE;
	}

	// {"Product":[{"productId":..,"price":..}, ...]} in the order of the ids asked for.
	public static string GetProductDetails(IEnumerable<string> productIds)
	{
		List<Dictionary<string, object>> products = new List<Dictionary<string, object>>();
		foreach (string id in productIds)
		{
			products.Add(new Dictionary<string, object> { { "productId", id }, { "price", GetPrice(id) } });
		}
		return JsonConvert.SerializeObject(new Dictionary<string, object> { { "Product", products } });
	}

	public static bool CheckPermissions()
	{
		return true;
	}

	public static void Buy(string productId, Action<string> onPurchaseFinished)
	{
		Dictionary<string, object> result = new Dictionary<string, object>();
		result["store"] = "google";
		result["productId"] = productId;

		if (!Connected)
		{
			result["resultCode"] = RESULT_BILLING_UNAVAILABLE;
			result["resultMsg"] = "Billing service unavailable";
		}
		else if (s_PayNext)
		{
			s_PayNext = false;
			s_OrderCount++;
			string token = Guid.NewGuid().ToString("N");
			result["resultCode"] = RESULT_OK;
			result["resultMsg"] = "OK";
			result["orderId"] = "GPA.0000-0000-0000-" + s_OrderCount.ToString("00000");
			result["purchaseToken"] = token;
			result["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			s_Owned[token] = result;
		}
		else
		{
			result["resultCode"] = RESULT_USER_CANCELED;
			result["resultMsg"] = "User canceled";
		}

		string json = JsonConvert.SerializeObject(result);
		Debug.Log("Store: " + json);
		EngineHost.Post(() => onPurchaseFinished(json));
	}

	// Each owned purchase is answered again, as the store does for purchases not yet consumed.
	public static void QueryInventory(Action<string> onPurchaseFinished)
	{
		foreach (Dictionary<string, object> purchase in s_Owned.Values)
		{
			string json = JsonConvert.SerializeObject(purchase);
			EngineHost.Post(() => onPurchaseFinished(json));
		}
	}

	public static void Consume(string purchaseToken)
	{
		s_Owned.Remove(purchaseToken);
	}
}
