using UnityEngine;

/// <summary>
/// One store entry, with per-store flags gp, amz and ios and an optional offer.
/// </summary>
public class TpStoreItem {
	public string id;
	public string sku;
	public string name;
	public int qty;
	public string price;
	public string beg_date;
	public string end_date;
	public bool gp;
	public bool amz;
	public bool ios;
	public bool enabled;
	public StoreOffer offer;
	public bool anyOffer;
}
