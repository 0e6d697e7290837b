// Stand-in for the Google Play in-app billing plugin (GoogleIAB, GooglePurchase, GoogleSkuInfo and the
// event data classes). There is no store here: billing starts, the inventory lists the products asked for, and a
// purchase ends as cancelled. Only a test's own call to ApprovePurchaseForTest can make one purchase go through.
using System.Collections.Generic;
using UnityEngine;

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string description;
	public string price;
	public string priceCurrencyCode;
}

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded,
	}

	public string productId;
	public GooglePurchaseState purchaseState;
}

// Handed over with purchaseCompleteAwaitingVerificationEvent: the signed purchase for the game to verify.
public class purchaseCompleteClass
{
	public string purchaseData;
	public string signature;
}

// Handed over with queryInventorySucceededEvent.
public class queryInventoryClass
{
	public List<GoogleSkuInfo> skus = new List<GoogleSkuInfo>();
}

public static class GoogleIAB
{
	static readonly List<GoogleIABEventListener> sListeners = new List<GoogleIABEventListener>();
	static readonly Dictionary<string, purchaseCompleteClass> sApproved = new Dictionary<string, purchaseCompleteClass>();
	static readonly HashSet<string> sOwned = new HashSet<string>();

	internal static void AddListener(GoogleIABEventListener listener)
	{
		if (!sListeners.Contains(listener)) sListeners.Add(listener);
	}

	internal static void RemoveListener(GoogleIABEventListener listener)
	{
		sListeners.Remove(listener);
	}

	static void Raise(string eventName, object data)
	{
		foreach (GoogleIABEventListener listener in sListeners.ToArray())
			listener.Forward(eventName, data);
	}

	// For tests only: the next purchaseProduct of this product succeeds with this signed purchase.
	public static void ApprovePurchaseForTest(string productId, string purchaseData, string signature)
	{
		purchaseCompleteClass data = new purchaseCompleteClass();
		data.purchaseData = purchaseData;
		data.signature = signature;
		sApproved[productId] = data;
	}

	public static void init(string publicKey)
	{
		Raise("billingSupportedEvent", null);
	}

	public static void unbindService()
	{
	}

	// The products asked for are listed by their ids; there is no store listing here to give their titles and prices.
	public static void queryInventory(string[] skus)
	{
		queryInventoryClass data = new queryInventoryClass();
		foreach (string sku in skus)
		{
			GoogleSkuInfo info = new GoogleSkuInfo();
			info.productId = sku;
			data.skus.Add(info);
		}
		Raise("queryInventorySucceededEvent", data);
	}

	public static void purchaseProduct(string sku)
	{
		purchaseCompleteClass data;
		if (!sApproved.TryGetValue(sku, out data))
		{
			Raise("purchaseFailedEvent", "User canceled");
			return;
		}
		sApproved.Remove(sku);
		sOwned.Add(sku);
		Raise("purchaseCompleteAwaitingVerificationEvent", data);
		Raise("purchaseSucceededEvent", Purchase(sku));
	}

	public static void consumeProduct(string sku)
	{
		if (!sOwned.Remove(sku))
		{
			Raise("consumePurchaseFailedEvent", "Item not owned");
			return;
		}
		Raise("consumePurchaseSucceededEvent", Purchase(sku));
	}

	static GooglePurchase Purchase(string sku)
	{
		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		purchase.purchaseState = GooglePurchase.GooglePurchaseState.Purchased;
		return purchase;
	}
}
