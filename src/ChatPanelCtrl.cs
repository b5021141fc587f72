using UnityEngine;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class ChatPanelCtrl : MonoBehaviour {

	public GameObject QuickChatBtnPrefab;
	List<string> QuickChatList = new List<string> ();

	// Use this for initialization
	void Start () {
		AddItemsInQuickChatScroller ();
		if(GameManager.Instance.player.prefrences.soundOn)
		{
			transform.GetComponent<AudioSource> ().enabled = true;
		}
		transform.Find ("ChatMessagesScroller/ChatMessages").GetComponent<UILabel>().multiLine=true;

		for(int j=0;j<GameManager.Instance.ChatList.Count;j++)
		{
			if(transform.Find ("ChatMessagesScroller/ChatMessages").GetComponent<UILabel>().text.Length<=0)
			{
				transform.Find ("ChatMessagesScroller/ChatMessages").GetComponent<UILabel>().text+=("[00FF00]"+GameManager.Instance.ChatList[j].playerName+": [00FFFF]"+GameManager.Instance.ChatList[j].msg).ToUpper();
			}
			else
			{
				transform.Find ("ChatMessagesScroller/ChatMessages").GetComponent<UILabel>().text+=("\n\n[00FF00]"+GameManager.Instance.ChatList[j].playerName+": [00FFFF]"+GameManager.Instance.ChatList[j].msg).ToUpper();
			}
		}
		transform.Find ("ChatMessagesScroller").GetComponent<UIDraggablePanel> ().Scroll (-1);
		GameManager.Instance.GoogleAnalytics.LogScreen (new AppViewHitBuilder ().SetScreenName ("GameChatPanel"));
		#if UNITY_IOS && !UNITY_EDITOR && !UNITY_ANDROID
		GameAnalytics.NewDesignEvent ("Panel:GameChatPanel");
		#endif
	}

	public void UpdateOnNewMessage()
	{
		transform.Find ("ChatMessagesScroller/ChatMessages").GetComponent<UILabel>().multiLine=true;

		if(transform.Find ("ChatMessagesScroller/ChatMessages").GetComponent<UILabel>().text.Length<=0)
		{
			transform.Find ("ChatMessagesScroller/ChatMessages").GetComponent<UILabel>().text+=("[00FF00]"+GameManager.Instance.ChatList[GameManager.Instance.ChatList.Count-1].playerName+": [00FFFF]"+GameManager.Instance.ChatList[GameManager.Instance.ChatList.Count-1].msg).ToUpper();
		}
		else
		{
			transform.Find ("ChatMessagesScroller/ChatMessages").GetComponent<UILabel>().text+=("\n\n[00FF00]"+GameManager.Instance.ChatList[GameManager.Instance.ChatList.Count-1].playerName+": [00FFFF]"+GameManager.Instance.ChatList[GameManager.Instance.ChatList.Count-1].msg).ToUpper();
		}
		transform.Find ("ChatMessagesScroller").GetComponent<UIDraggablePanel> ().Scroll (-1);
	}

	void RemoveItemsInScroller()
	{
		Transform panel = transform.Find("QuickChatScroller").transform;
		foreach (Transform child in panel)
		{
			GameObject.Destroy(child.gameObject);
		}
	}

	public void AddItemsInQuickChatScroller()
	{
		QuickChatList.Clear ();
		RemoveItemsInScroller ();
		if (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "recent_msg1").Length > 1) 
		{
			QuickChatList.Add (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "recent_msg1"));
		}
		if (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "recent_msg2").Length > 1) 
		{
			QuickChatList.Add (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "recent_msg2"));
		}
		if (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "recent_msg3").Length > 1) 
		{
			QuickChatList.Add (PlayerPrefs.GetString (GameManager.Instance.player.tpId + "recent_msg3"));
		}

		QuickChatList.Add ("Play Fast");
		QuickChatList.Add ("Blind Khelo");
		QuickChatList.Add ("Good Game");
		QuickChatList.Add ("Hi Everyone");
		QuickChatList.Add ("Well Played");
		QuickChatList.Add ("It is your day");

		float posX = 0;
		float posY = 107;
		float valY = 88;
		for (int i = 0; i < QuickChatList.Count; i++) {
		
			GameObject singleBtn = NGUITools.AddChild (transform.Find ("QuickChatScroller").gameObject,QuickChatBtnPrefab);
			singleBtn.name = QuickChatList [i];
			singleBtn.transform.Find ("QuickChatDynamicBtn/Label").GetComponent<UILabel> ().text = QuickChatList [i].ToUpper ();
			singleBtn.transform.localPosition = new Vector3 (posX, posY, -1);
			posY -= valY;
		}
	}

	void OnCloseAnimCompletion()
	{
		Destroy (gameObject);
		GameManager.Instance.GoogleAnalytics.LogScreen (new AppViewHitBuilder ().SetScreenName ("TableScreen"));
		#if UNITY_IOS && !UNITY_EDITOR && !UNITY_ANDROID
		GameAnalytics.NewDesignEvent ("Screen:TableScreen");
		#endif
	}

	public void OnQuickChatAction(string chatMsg)
	{
		UpdateChatMsg (chatMsg);
	}

	void UpdateChatMsg(string msg)
	{
		if (msg != null &&msg != "Please Enter Your Message Here" && msg != string.Empty && msg != "|") {
			transform.Find ("ChatMessagesScroller/ChatMessages").GetComponent<UILabel>().multiLine=true;
			msg = msg.Substring (0,msg.Length - 1 );
			GameObject chatMessages = transform.Find ("ChatMessagesScroller/ChatMessages").gameObject;
			if(chatMessages.GetComponent<UILabel>().text.Length<=0)
			{
				chatMessages.GetComponent<UILabel>().text+=("[00FF00]"+GameManager.Instance.player.name+": [00FFFF]"+msg).ToUpper();
			}
			else
			{
				chatMessages.GetComponent<UILabel>().text+=("\n\n[00FF00]"+GameManager.Instance.player.name+": [00FFFF]"+msg).ToUpper();
			}
			transform.Find ("ChatMessagesScroller").GetComponent<UIDraggablePanel> ().Scroll (-1);
			GameManager.Instance.ChatMsg (msg);
			transform.parent.GetComponent<GameplayManager>().CloseOpendPanel();
		}
	}
}
