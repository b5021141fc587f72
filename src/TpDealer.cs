/*
 * One dealer choice. DealerPanelCtrl adds a selectable card using id and cost.
 */
using UnityEngine;

public class TpDealer {
	public string id;
	public string name;
	public string cost;
	public string level;
}
