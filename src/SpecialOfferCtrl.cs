/*
 * Handles clicks on the first-purchase offer: buying goes to the StorePanelCtrl two levels up,
 * while the video button logs an analytics event and asks GameManager for a rewarded video.
 */
using UnityEngine;

public class SpecialOfferCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	
	void OnClick(){
		if(name == "BuyBtnTexture"){
			transform.parent.parent.GetComponent<StorePanelCtrl>().BuyFirstOffer();
		}else if(name == "VideoPlayBtn"){
			GameManager.Instance.GoogleAnalytics.LogEvent("OfferPanel",
			                                              "OfferPanelAction",
			                                              "ShowAdSelected",
			                                              0L);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("OfferPanel:OfferPanelAction:ShowAdSelected");
			GameManager.Instance.ShowRewardBasedVideo();
		}
	}
}
