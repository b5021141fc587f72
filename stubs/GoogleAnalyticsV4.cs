// Stand-in for the Google Analytics plugin for Unity (v4): GoogleAnalyticsV4 and its hit builders.
// Every hit is recorded in GoogleAnalyticsV4.Hits and printed; nothing is sent.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static readonly List<string> Hits = new List<string>();

	private static void Record(string hit)
	{
		Hits.Add(hit);
		Host.Output?.Invoke("GoogleAnalytics: " + hit);
	}

	/// <summary>
	/// Numbers are written with the invariant culture, so a revenue of 2.5 prints as "2.5" whatever
	/// the machine's locale, never "2,5".
	/// </summary>
	private static string N(double d) { return d.ToString(CultureInfo.InvariantCulture); }

	public void StartSession() { Record("session start"); }
	public void StopSession() { Record("session stop"); }
	public void LogScreen(AppViewHitBuilder builder) { Record("screen " + builder.ScreenName); }
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Record("event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}
	public void LogTransaction(TransactionHitBuilder b)
	{
		// A field the builder never set prints as 0 for numbers and as nothing for strings, since
		// a null string joins as empty; for example "tax=0 currency=".
		Record("transaction " + b.TransactionID + " affiliation=" + b.Affiliation + " revenue=" + N(b.Revenue) + " tax=" + N(b.Tax)
			+ " shipping=" + N(b.Shipping) + " currency=" + b.CurrencyCode);
	}
	public void LogItem(ItemHitBuilder b)
	{
		Record("item " + b.TransactionID + " name=" + b.Name + " sku=" + b.SKU + " category=" + b.Category + " price=" + N(b.Price)
			+ " quantity=" + b.Quantity + " currency=" + b.CurrencyCode);
	}
}

public class AppViewHitBuilder
{
	public string ScreenName { get; private set; }
	public AppViewHitBuilder SetScreenName(string screenName) { ScreenName = screenName; return this; }
}

public class TransactionHitBuilder
{
	public string TransactionID { get; private set; }
	public string Affiliation { get; private set; }
	public double Revenue { get; private set; }
	public double Tax { get; private set; }
	public double Shipping { get; private set; }
	public string CurrencyCode { get; private set; }
	public TransactionHitBuilder SetTransactionID(string transactionID) { TransactionID = transactionID; return this; }
	public TransactionHitBuilder SetAffiliation(string affiliation) { Affiliation = affiliation; return this; }
	public TransactionHitBuilder SetRevenue(double revenue) { Revenue = revenue; return this; }
	public TransactionHitBuilder SetTax(double tax) { Tax = tax; return this; }
	public TransactionHitBuilder SetShipping(double shipping) { Shipping = shipping; return this; }
	public TransactionHitBuilder SetCurrencyCode(string currencyCode) { CurrencyCode = currencyCode; return this; }
}

public class ItemHitBuilder
{
	public string TransactionID { get; private set; }
	public string Name { get; private set; }
	public string SKU { get; private set; }
	public string Category { get; private set; }
	public double Price { get; private set; }
	public long Quantity { get; private set; }
	public string CurrencyCode { get; private set; }
	public ItemHitBuilder SetTransactionID(string transactionID) { TransactionID = transactionID; return this; }
	public ItemHitBuilder SetName(string name) { Name = name; return this; }
	public ItemHitBuilder SetSKU(string SKU) { this.SKU = SKU; return this; }
	public ItemHitBuilder SetCategory(string category) { Category = category; return this; }
	public ItemHitBuilder SetPrice(double price) { Price = price; return this; }
	public ItemHitBuilder SetQuantity(long quantity) { Quantity = quantity; return this; }
	public ItemHitBuilder SetCurrencyCode(string currencyCode) { CurrencyCode = currencyCode; return this; }
}
