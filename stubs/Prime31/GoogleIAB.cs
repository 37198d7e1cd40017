// Stand-in for Prime31's Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): not Prime31's code, a store that answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	// Only tests set this; while false every purchase fails, as nothing was paid.
	public static bool sIsPaid = false;
	public static bool sIsBound;
	public static string sPublicKey;
	// Purchases made while paid and not yet consumed.
	public static readonly List<GooglePurchase> sOwned = new List<GooglePurchase>();
	static int sOrderCount;

	/// <summary>
	/// Binding always succeeds: billingSupportedEvent is posted without any contact with Google
	/// Play, and the public key is only stored.
	/// </summary>
	public static void init(string publicKey)
	{
		sPublicKey = publicKey;
		sIsBound = true;
		Debug.Log("GoogleIAB: init");
		PluginEvents.Post(() => GoogleIABManager.RaiseBillingSupported());
	}

	public static void unbindService()
	{
		sIsBound = false;
		Debug.Log("GoogleIAB: unbindService");
	}

	/// <summary>
	/// Each non-empty SKU is answered with itself as title and with an empty price and description,
	/// rather than the store's listing; purchases come only from sOwned.
	/// </summary>
	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		if (skus != null)
			foreach (string sku in skus)
			{
				if (string.IsNullOrEmpty(sku)) continue;
				skuInfos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = string.Empty, price = string.Empty, type = "inapp" });
				foreach (GooglePurchase owned in sOwned) if (owned.productId == sku) purchases.Add(owned);
			}
		Debug.Log("GoogleIAB: queryInventory: " + skuInfos.Count + " products, " + purchases.Count + " purchases");
		PluginEvents.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skuInfos));
	}

	/// <summary>
	/// No purchase screen opens: the result is posted at once and fails unless sIsPaid is set,
	/// whereas the real plug-in waits on the Google Play purchase flow.
	/// </summary>
	public static void purchaseProduct(string sku)
	{
		if (!sIsPaid)
		{
			Debug.Log("GoogleIAB: purchaseProduct: " + sku + ": not paid");
			PluginEvents.Post(() => GoogleIABManager.RaisePurchaseFailed("Purchase not paid: " + sku));
			return;
		}
		sOrderCount++;
		GooglePurchase purchase = new GooglePurchase
		{
			productId = sku, orderId = "standin.order." + sOrderCount, purchaseToken = "standin.token." + sOrderCount, type = "inapp",
			purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = GooglePurchase.GooglePurchaseState.Purchased
		};
		sOwned.Add(purchase);
		Debug.Log("GoogleIAB: purchaseProduct: " + sku + ": purchased " + purchase.orderId);
		PluginEvents.Post(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
	}

	public static void consumeProduct(string sku)
	{
		int index = sOwned.FindIndex(p => p.productId == sku);
		if (index < 0)
		{
			Debug.Log("GoogleIAB: consumeProduct: " + sku + ": not owned");
			PluginEvents.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku));
			return;
		}
		GooglePurchase purchase = sOwned[index];
		sOwned.RemoveAt(index);
		Debug.Log("GoogleIAB: consumeProduct: " + sku + ": consumed " + purchase.orderId);
		PluginEvents.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
	}
}

// billingNotSupportedEvent and queryInventoryFailedEvent exist for subscribers; the stand-in always supports billing and answers queries.
#pragma warning disable 0067
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore 0067

	internal static void RaiseBillingSupported() { Action h = billingSupportedEvent; if (h != null) h(); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { var h = queryInventorySucceededEvent; if (h != null) h(purchases, skus); }
	internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { var h = purchaseSucceededEvent; if (h != null) h(purchase); }
	internal static void RaisePurchaseFailed(string error) { var h = purchaseFailedEvent; if (h != null) h(error); }
	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase) { var h = consumePurchaseSucceededEvent; if (h != null) h(purchase); }
	internal static void RaiseConsumePurchaseFailed(string error) { var h = consumePurchaseFailedEvent; if (h != null) h(error); }
}

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string productId;
	public string orderId;
	public string purchaseToken;
	public string type;
	public long purchaseTime;
	public GooglePurchaseState purchaseState;

	public override string ToString() { return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", purchaseState: " + purchaseState; }
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string description;
	public string price;
	public string type;

	public override string ToString() { return "<GoogleSkuInfo> productId: " + productId + ", title: " + title + ", price: " + price; }
}
