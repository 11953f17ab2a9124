/*
 * Sells in-app items through the store plug-in. Awake subscribes to the plug-in's purchase events
 * and registers the single product. PurchaseSku remembers where the purchase began. When the
 * plug-in reports success, the sku is looked up from the product id, its effect is applied, and
 * the analytics calls receive that remembered source.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's in-app purchases, through the store plug-in.
/// </summary>
public class MyIAP : MonoBehaviour
{
	public static MyIAP Instance;

	/// <summary>
	/// Only one source is kept, set by the latest PurchaseSku, so a later purchase overwrites an
	/// earlier one.
	/// </summary>
	IAPSource _source;

	void Awake()
	{
		Instance = this;
		Unibiller.onPurchaseCompleteEvent += OnPurchaseComplete;
		Unibiller.onPurchaseFailed += OnPurchaseFailed;
		Unibiller.AddProduct(ProductId(IAPsku.OfflinePermModern), "$2.99", 2.99m);
	}

	void OnDestroy()
	{
		Unibiller.onPurchaseCompleteEvent -= OnPurchaseComplete;
		Unibiller.onPurchaseFailed -= OnPurchaseFailed;
	}

	static string ProductId(IAPsku sku)
	{
		// The fixed prefix followed by the sku name in lowercase; OfflinePermModern becomes
		// "offlinepermmodern" after the prefix.
		return "com.example.idle." + sku.ToString().ToLowerInvariant();
	}

	public IAPsku SkuLookup(string productId)
	{
		foreach (IAPsku sku in Enum.GetValues(typeof(IAPsku)))
			if (ProductId(sku) == productId)
				return sku;
		// Throws for a product id that no sku produces.
		throw new ArgumentException("Unknown product " + productId);
	}

	/// <summary>
	/// The store's item, or null when it has none.
	/// </summary>
	public static PurchasableItem GetItemDetails(IAPsku sku)
	{
		return Unibiller.GetPurchasableItemById(ProductId(sku));
	}

	public static void PurchaseSku(IAPsku sku, IAPSource source)
	{
		PurchasableItem item = GetItemDetails(sku);
		if (item == null)
		{
			PopupWindow.Instance.ShowMsg(PopupWindowStyle.Main, "STORE ERROR", "This item is not available from the store.");
			return;
		}
		// Set on the shared instance, so Awake must have run before any purchase.
		Instance._source = source;
		D.LogD("MyIAP: PurchaseSku {0} source={1}", sku, source);
		Unibiller.initiatePurchase(item);
	}

	/// <summary>
	/// A paid purchase: its effect, then the analytics.
	/// </summary>
	void OnPurchaseComplete(PurchaseEvent e)
	{
		PurchasableItem item = e.PurchasedItem;
		IAPsku sku = SkuLookup(item.Id);
		switch (sku)
		{
		case IAPsku.OfflinePermModern:
			// The effect comes first; the analytics calls below run only if it does not throw.
			AppSupercharge.Instance.OnOfflinePermPurchased(sku);
			break;
		}

		MyAnalytics.Instance.Transaction(item.Id, item.priceInLocalCurrency, item.isoCurrencySymbol, e.TransactionId,
			e.Receipt, string.Empty, _source, false);
		MyAnalytics.Instance.AttributionPurchaseVerified((float)item.priceInLocalCurrency, item.isoCurrencySymbol,
			sku.ToString(), _source.ToString(), false);
	}

	void OnPurchaseFailed(PurchasableItem item)
	{
		PopupWindow.Instance.ShowMsg(PopupWindowStyle.Main, "PURCHASE FAILED", "The purchase was not completed, and nothing was charged.");
	}
}
