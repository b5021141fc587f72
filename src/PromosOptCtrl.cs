/*
 * Handles the two video promo panel buttons by object name. "YesBtn" logs analytics, asks
 * GameManager for a reward video and closes the panel. "CloseBtnTexture" logs and closes, and any
 * other name does nothing.
 */
using UnityEngine;

public class PromosOptCtrl : MonoBehaviour {
	
	void Start () {
	}
	
	void OnClick ()
	{
		if(this.name == "YesBtn"){
			GameManager.Instance.GoogleAnalytics.LogEvent("VideoPromoPanel", "VideoPromoActions", "YesButtonSelected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoPromoPanel:VideoPromoActions:YesButtonSelected");
			GameManager.Instance.ShowRewardBasedVideo();
			// The LobbyScreenCtrl is expected on this button's grandparent.
			this.transform.parent.parent.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
		}
		else if(this.name == "CloseBtnTexture"){
			GameManager.Instance.GoogleAnalytics.LogEvent("VideoPromoPanel", "VideoPromoActions", "CloseButtonSelected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("VideoPromoPanel:VideoPromoActions:CloseButtonSelected");
			this.transform.parent.parent.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
		}
	}
}
