// Stand-in for the store plug-in (a Unibill-style billing SDK: Unibiller, PurchasableItem,
// PurchaseEvent). Each call is written to the log, tagged [Store]. The stand-in store answers
// every purchase unpaid (onPurchaseFailed); only a test's own call to PayNextPurchaseForTest makes
// the next single purchase complete paid.
using System;
using System.Collections.Generic;
using System.Globalization;

// The pay switch is for the tests alone: internal, seen only by them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

public class PurchasableItem
{
	public string Id;
	public string localizedPriceString;
	public decimal priceInLocalCurrency;
	public string isoCurrencySymbol;
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem;
	public string Receipt;
	public string TransactionId;
}

public static class Unibiller
{
	static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
	static bool payNext;
	static int transactions;

	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;

	/// <summary>Makes a product known to the store (the game's store code does so at start).</summary>
	public static void AddProduct(string id, string localizedPriceString, decimal price)
	{
		UnityEngine.Debug.Log("[Store] AddProduct " + id + " " + localizedPriceString + " " + price.ToString(CultureInfo.InvariantCulture));
		items[id] = new PurchasableItem
		{
			Id = id,
			localizedPriceString = localizedPriceString,
			priceInLocalCurrency = price,
			isoCurrencySymbol = "USD",
		};
	}

	/// <summary>The known product, or null.</summary>
	public static PurchasableItem GetPurchasableItemById(string id)
	{
		PurchasableItem item;
		return id != null && items.TryGetValue(id, out item) ? item : null;
	}

	public static void initiatePurchase(PurchasableItem item)
	{
		string id = item == null ? "null" : item.Id;
		bool known = item != null && GetPurchasableItemById(item.Id) != null;
		if (!known || !payNext)
		{
			UnityEngine.Debug.Log("[Store] initiatePurchase " + id + " unpaid" + (known ? string.Empty : " (unknown product)"));
			if (onPurchaseFailed != null)
				onPurchaseFailed(item);
			return;
		}
		payNext = false;
		transactions++;
		string transactionId = "TEST." + transactions.ToString("D4", CultureInfo.InvariantCulture);
		var purchase = new PurchaseEvent
		{
			PurchasedItem = item,
			TransactionId = transactionId,
			Receipt = "{\"orderId\":\"" + transactionId + "\",\"productId\":\"" + item.Id + "\",\"purchaseState\":0}",
		};
		UnityEngine.Debug.Log("[Store] initiatePurchase " + id + " paid " + transactionId);
		if (onPurchaseCompleteEvent != null)
			onPurchaseCompleteEvent(purchase);
	}

	/// <summary>Tests only: the next single purchase completes paid; after it, purchases are unpaid again.</summary>
	internal static void PayNextPurchaseForTest()
	{
		UnityEngine.Debug.Log("[Store] PayNextPurchaseForTest");
		payNext = true;
	}
}
