/*
 * Dispatches lobby button clicks by GameObject name. Most buttons log a design event to both
 * analytics services, then ask the LobbyScreenCtrl two levels up to open a panel or start a mode.
 */
using UnityEngine;

public class GameModeCtrl : MonoBehaviour
{
	void Start ()
	{
		
	}

	void OnClick()
	{
		Debug.Log ("***** " + name);
		// Case labels must match the GameObject names exactly; an unlisted name passes through the
		// switch with no effect.
		switch(name)
		{
			case "ClassicMode":
                // The button's own name, "ClassicMode", is passed as the mode. This is the same
                // form InGameNewsCtrl builds from a news action plus "Mode".
                transform.parent.parent.GetComponent<LobbyScreenCtrl>().OnModeSelection(name);
					break;
			case "JokerMode":
			case "HukamMode":
			case "MuflisMode":
			case "PrivateMode":
					transform.parent.parent.GetComponent<LobbyScreenCtrl>().OnModeSelection(name);
					break;
			case "VipMode":
					transform.parent.parent.GetComponent<LobbyScreenCtrl>().OnModeSelection("VIPMode");
					break;
			case "SettingsBtn":
					transform.parent.parent.GetComponent<LobbyScreenCtrl>().ShowSettingPanel();
					break;
			case "BonusChipsBtn":
					// The event label records whether the bonus animation sibling was showing at
					// click time, ending in "-On" or "-Off"; either way the store panel opens.
					if(transform.parent.Find("BonusAnimSprite").gameObject.activeSelf)
					{
						GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "BonusClicked-On", 0);
						GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:BonusClicked-On");
					}
					else{
						GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "BonusClicked-Off", 0);
						GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:BonusClicked-Off");
					}

					transform.parent.GetComponent<LobbyScreenCtrl>().ShowStorePanel();
					break;
			case "AchievementBtn":
					transform.parent.parent.GetComponent<LobbyScreenCtrl>().ShowAchievementPanel();
					break;
			case "LeaderboardBtn":
					// Leaderboard, invite, store and profile clicks log their event before opening
					// the panel.
					GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "LeaderboardButtonClicked", 0);
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:LeaderboardButtonClicked");
					transform.parent.parent.GetComponent<LobbyScreenCtrl>().ShowLeaderboardPanel();
					break;
			case "InviteFriendsBtn":
					GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "InviteButtonClicked", 0);
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:InviteButtonClicked");
					transform.parent.parent.GetComponent<LobbyScreenCtrl>().ShowInvitePanel();
					break;
			case "StoreBtn":
					GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "StoreSelected-TopHud", 0);
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:StoreSelected-TopHud");
					transform.parent.parent.GetComponent<LobbyScreenCtrl>().ShowStorePanel();
					break;
			case "ProfileBtn":
					GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "ProfileButtonClicked", 0);
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:ProfileButtonClicked");
					// ProfileBtn and PlayerInfo log the same event and make the same call, so both
					// open the profile panel identically.
					transform.parent.parent.GetComponent<LobbyScreenCtrl>().ShowPlayerProfilePanel(true, string.Empty);
					break;
			case "PlayerInfo":
					GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "ProfileButtonClicked", 0);
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:ProfileButtonClicked");
					transform.parent.parent.GetComponent<LobbyScreenCtrl>().ShowPlayerProfilePanel(true, string.Empty);
					break;
			case "MsgBtn":
					GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "InGameNewsSelected-TopHud", 0);
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:InGameNewsSelected-TopHud");

					// The news panel only opens when the current news has a non-empty id; a null
					// or empty id shows the dealer's no-news message instead.
					if(GameManager.Instance.TpCurrentNews.id != null && GameManager.Instance.TpCurrentNews.id.Length > 0)
					{
						transform.parent.parent.GetComponent<LobbyScreenCtrl>().ShowInGameNewsPanel();
					}
					else{
						GameManager.Instance.ShowErrorMsg(GameManager.Instance.DealerChatMessages.NoNewsInGame, false);
					}
					break;
			case "VideoPlayBtn":	
					GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "ShowAdSelected", 0);
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:ShowAdSelected");
					GameManager.Instance.ShowRewardBasedVideo();
					break;
		}
	}
}
