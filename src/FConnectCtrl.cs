using UnityEngine;
using GameAnalyticsSDK;

public class FConnectCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	void OnClick()
	{
		if (transform.name == "FConnectTexture") {
			GameManager.Instance.GoogleAnalytics.LogEvent ("FConnectPanel","FConnectAction", "FbLoginClicked",0);
			#if UNITY_IOS && !UNITY_EDITOR && !UNITY_ANDROID
			GameAnalytics.NewDesignEvent ("FConnectPanel:FConnectAction:FbLoginClicked");
			#endif
			GameManager.Instance.UpgradeGuestToFb ();
			Destroy (transform.parent.gameObject);
		}else{
			GameManager.Instance.GoogleAnalytics.LogEvent ("FConnectPanel","FConnectAction", "CloseClicked",0);
			#if UNITY_IOS && !UNITY_EDITOR && !UNITY_ANDROID
			GameAnalytics.NewDesignEvent ("FConnectPanel:FConnectAction:CloseClicked");
			#endif
			Destroy (transform.parent.gameObject);
		}
	}
}
