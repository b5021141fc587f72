using UnityEngine;
using GameAnalyticsSDK;

public class QuickChatActionCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	void OnClick()
	{
		GameManager.Instance.GoogleAnalytics.LogEvent ("ChatPanel","ChatActions" ,"QuickChatSent",0);
		#if UNITY_IOS && !UNITY_EDITOR && !UNITY_ANDROID
		GameAnalytics.NewDesignEvent ("ChatPanel:QuickChatSent");
		#endif
		transform.parent.parent.parent.GetComponent<ChatPanelCtrl> ().OnQuickChatAction (transform.Find ("Label").GetComponent<UILabel> ().text + "|");
	}
}
