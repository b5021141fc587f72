/*
 * The news the server sends with the bonus check: its picture, what its button does, and whether it is
 * shown as an interstitial in the lobby.
 */
using UnityEngine;

public struct TpNews {
	public string id;
	public string action;
	public bool enable_share;
	public string resource_url;
	public bool showInterstitial;
	public Texture news_texture;
}
