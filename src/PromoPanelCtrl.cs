/*
 * Logs the video promo panel as a screen view on start. When its close animation completes, it
 * logs the lobby screen again and destroys the panel.
 */
using UnityEngine;

public class PromoPanelCtrl : MonoBehaviour {

	void Start () {
		GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("VideoPromoPanel"));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Panel:VideoPromoPanel");
	}

	void OnCloseAnimCompletion () {
		GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LobbyScreen"));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:LobbyScreen");

		Destroy(gameObject);
	}
}
