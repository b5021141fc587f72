/*
 * A store pack's offer: the chips it gives and its tag.
 */
using UnityEngine;

public class StoreOffer {
	public int chips;
	public string tag;
}
