// Stand-in for Unibill 2.x (in-app billing). There is no store: every purchase fails as unpaid. Only test code
// may switch a purchase to paid, through Unibiller.TestStore.
#pragma warning disable CS0067 // events the stand-in never raises (no store)
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public enum UnibillError { GOOGLEPLAY_BILLING_UNAVAILABLE, GOOGLEPLAY_PUBLICKEY_NOTCONFIGURED, UNIBILL_INITIALISE_FAILED_WITH_CRITICAL_ERROR }

public class PurchasableItem
{
	public PurchasableItem(string id) { Id = id; }
	public string Id { get; private set; }
	// No store, so no localized price: the scripts then show their own price.
	public string localizedPriceString { get { return ""; } }
	// Receipt of the last completed purchase (JSON text); null until one completes.
	public string receipt { get; internal set; }
}

public static class Unibiller
{
	/// <summary>
	/// null (always, outside tests): every purchase fails, as unpaid. Only test code may set it. It is called with
	/// the item being bought and returns the receipt JSON text (null = not paid); the item's receipt is then set
	/// and onPurchaseComplete is raised with the item.
	/// </summary>
	public static Func<PurchasableItem, string> TestStore;

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;
	public static event Action<bool> onTransactionsRestored;

	public static bool Initialised { get; private set; }
	public static UnibillError[] Errors { get { return new UnibillError[0]; } }

	private static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();

	private static void Say(string s) { Host.Output?.Invoke("Unibill: " + s); }

	public static void Initialise()
	{
		Initialised = true;
		Say("biller ready");
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	public static PurchasableItem GetPurchasableItemById(string unibillPurchasableId)
	{
		if (unibillPurchasableId == null) return null;
		PurchasableItem item;
		if (!items.TryGetValue(unibillPurchasableId, out item)) items[unibillPurchasableId] = item = new PurchasableItem(unibillPurchasableId);
		return item;
	}

	public static void initiatePurchase(PurchasableItem purchasable, string developerPayload = "")
	{
		if (purchasable == null) { Say("purchase of nothing ignored"); return; }
		string receipt = TestStore != null ? TestStore(purchasable) : null;
		if (receipt == null)
		{
			Say("purchase of " + purchasable.Id + " failed: not paid");
			if (onPurchaseFailed != null) onPurchaseFailed(new Unibill.PurchaseFailedEvent(purchasable, Unibill.PurchaseFailureReason.PAYMENT_DECLINED, "not paid"));
			return;
		}
		purchasable.receipt = receipt;
		Say("purchase of " + purchasable.Id + " completed (test store)");
		if (onPurchaseComplete != null) onPurchaseComplete(purchasable);
	}

	// A new start of the app (Host.Reset): the handlers and items of the last start are dropped.
	internal static void Reset()
	{
		onBillerReady = null; onPurchaseComplete = null; onPurchaseFailed = null; onPurchaseRefunded = null; onTransactionsRestored = null;
		Initialised = false;
		items.Clear();
	}

	public static void restoreTransactions()
	{
		Say("transactions restored: none");
		if (onTransactionsRestored != null) onTransactionsRestored(true);
	}
}

namespace Unibill
{
	public enum PurchaseFailureReason { BILLING_UNAVAILABLE, DUPLICATE_TRANSACTION, ITEM_UNAVAILABLE, PAYMENT_DECLINED, USER_CANCELLED, UNKNOWN }

	public class PurchaseFailedEvent
	{
		public PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason, string message)
		{
			PurchasedItem = item; Reason = reason; Message = message;
		}
		public PurchasableItem PurchasedItem { get; private set; }
		public PurchaseFailureReason Reason { get; private set; }
		public string Message { get; private set; }
	}
}
