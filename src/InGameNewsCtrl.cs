/*
 * Shared by the news panel and its child widgets, the script acts by GameObject name. The panel
 * shows the current news picture, downloading and caching it on first open, while the close and
 * picture widgets handle clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGameNewsCtrl : MonoBehaviour 
{
	void Start () {
		if(name == "InGameNewsPanel")
		{
			if(GameManager.Instance.TpCurrentNews.news_texture == null)
			{
				transform.Find("PreloaderTexture").gameObject.SetActive(true);
				StartCoroutine(GetCurrentNews());
			}
			else
			{
				transform.Find("NewsTexture").GetComponent<UITexture>().mainTexture = GameManager.Instance.TpCurrentNews.news_texture as Texture2D;
			}
		}
	}
	void OnClick () {
		if(name == "CloseTexture")
		{
			GameManager.Instance.GoogleAnalytics.LogEvent("InGameNewsPanel", "InGameNewsPanelActions", "InGameNewsCloseSelected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("InGameNewsPanel:InGameNewsPanelActions:InGameNewsCloseSelected");
			Destroy(transform.parent.gameObject);
		}
		else if(name == "NewsTexture")
		{
			GameManager.Instance.GoogleAnalytics.LogEvent("InGameNewsPanel", "InGameNewsPanelActions", "InGameNewsImgSelected", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("InGameNewsPanel:InGameNewsPanelActions:InGameNewsImgSelected");
			// An action containing "play_" keeps the text after the first underscore as the mode,
			// so "play_Classic" becomes "ClassicMode"; other actions only log the click and leave
			// the panel open.
			string _type = GameManager.Instance.TpCurrentNews.action;
			if(_type.Contains("play_"))
			{
				_type = _type.Substring(_type.IndexOf("_") + 1);
				transform.parent.parent.GetComponent<LobbyScreenCtrl>().OnModeSelection(_type+"Mode");
				Destroy(transform.parent.gameObject);
			}
		}
	}

	IEnumerator GetCurrentNews() 
    {
		string url = GameManager.Instance.TpCurrentNews.resource_url;
		WWW www = new WWW (url);
		www.threadPriority = ThreadPriority.High;
		yield return www;
		
		if(string.IsNullOrEmpty(www.error)){
			Texture2D newsTexture = www.texture;
			transform.Find("NewsTexture").GetComponent<UITexture>().mainTexture = newsTexture;
			// Caching the texture on the current news lets later opens skip the download; the
			// spinner is hidden only when the picture came back.
			GameManager.Instance.TpCurrentNews.news_texture = newsTexture;
			transform.Find("PreloaderTexture").gameObject.SetActive(false);
		}
		www.Dispose();
	}
}
