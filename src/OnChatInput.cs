using UnityEngine;
using GameAnalyticsSDK;

public class OnChatInput : MonoBehaviour {

	bool toEmptyChatInput =false;
	// Use this for initialization
	void Start () {
		
	}

	void OnSubmit()
	{
		GameManager.Instance.GoogleAnalytics.LogEvent ("ChatPanel","ChatActions", "CustomChatSent",0);
		#if UNITY_IOS && !UNITY_EDITOR && !UNITY_ANDROID
		GameAnalytics.NewDesignEvent ("ChatPanel:CustomChatSent");
		#endif
		transform.parent.GetComponent<ChatPanelCtrl> ().OnQuickChatAction (transform.Find ("Label").GetComponent<UILabel> ().text);
		toEmptyChatInput = true;
		AddInLocalStorage (transform.Find ("Label").GetComponent<UILabel> ().text.ToUpper());
	}

	void AddInLocalStorage(string msg)
	{
		msg = msg.Substring (0, msg.Length - 1);
		if (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "last_updated_msg").Length < 1) {
			PlayerPrefs.SetString (GameManager.Instance.player.tpId+"recent_msg1",msg);
			PlayerPrefs.SetString (GameManager.Instance.player.tpId+"last_updated_msg","recent_msg1");
			transform.parent.GetComponent<ChatPanelCtrl> ().AddItemsInQuickChatScroller ();
			return;
		}
		if (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "recent_msg1").Equals(msg) || PlayerPrefs.GetString (GameManager.Instance.player.tpId + "recent_msg2").Equals(msg) || PlayerPrefs.GetString (GameManager.Instance.player.tpId + "recent_msg3").Equals(msg)) {
			return;
		}
		if (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "last_updated_msg").Equals("recent_msg1")) {
			PlayerPrefs.SetString (GameManager.Instance.player.tpId + "recent_msg2", msg);
			PlayerPrefs.SetString (GameManager.Instance.player.tpId + "last_updated_msg", "recent_msg2");
		} else if (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "last_updated_msg").Equals("recent_msg2")) {
			PlayerPrefs.SetString (GameManager.Instance.player.tpId + "recent_msg3", msg);
			PlayerPrefs.SetString (GameManager.Instance.player.tpId + "last_updated_msg", "recent_msg3");
		} else if (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "last_updated_msg").Equals("recent_msg3")) {
			PlayerPrefs.SetString (GameManager.Instance.player.tpId + "recent_msg1", msg);
			PlayerPrefs.SetString (GameManager.Instance.player.tpId + "last_updated_msg", "recent_msg1");
		}
		transform.parent.GetComponent<ChatPanelCtrl> ().AddItemsInQuickChatScroller ();
	}

	// Update is called once per frame
	void Update () {
		if (toEmptyChatInput) {
			toEmptyChatInput = false;
			transform.Find ("Label").GetComponent<UILabel> ().text = "TYPE A MESSAGE HERE";
		}
	}
}
