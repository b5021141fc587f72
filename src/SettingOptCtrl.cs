/*
 * Handles clicks on the settings panel buttons, dispatching on the clicked object's name. Most
 * actions log the same event to Google Analytics and GameAnalytics, then open a store search, a
 * mail draft or a feedback page, switch to the tutorial, log in or out of Facebook, or show the
 * rating prompt; the close button only closes the panel. For the rating prompt it subscribes four
 * callbacks to the UniRate singleton, which only log the outcome, and OnDestroy removes them.
 */
using UnityEngine;

public class SettingOptCtrl : MonoBehaviour {

	void Start () {
	}

	/// <summary>
	/// UniRate calls this when the prompt fails; the error goes to the console and a RateFailed
	/// event is logged.
	/// </summary>
	void OnUniRateFaild(UniRate.Error error)
	{
		Debug.Log("OnUserWantReminderToRate:: " + error);
		GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "RateUsActions", "RateFailed", 0);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:RateUsActions:RateFailed");

	}

	/// <summary>
	/// The three callbacks below each log one rating outcome: attempt, decline or remind later.
	/// </summary>
	void OnUserAttemptToRate()
	{
		Debug.Log("OnUserWantReminderToRate:: Yeh, great, user want to rate us!");
		GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "RateUsActions", "AttemptToRate", 0);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:RateUsActions:AttemptToRate");
	}

	void OnUserDeclinedToRate()
	{
		Debug.Log("OnUserWantReminderToRate:: User declined the rate prompt.");
		GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "RateUsActions", "DeclinedToRate", 0);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:RateUsActions:DeclinedToRate");
	}

	void OnUserWantReminderToRate()
	{
		Debug.Log("OnUserWantReminderToRate:: User wants to be reminded later.");
		GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "RateUsActions", "ReminderToRate", 0);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:RateUsActions:ReminderToRate");
	}

	void OnClick ()
	{
		Debug.Log("---> "+this.name);

		switch(this.name){
			case "MoreGamesBtn":
				GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", "MoreGamesClicked", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:MoreGamesClicked");
				Application.OpenURL("market://search?q=pub:Garrovan");
				break;
			case "SupportBtn":
				GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", "SupportClicked", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:SupportClicked");
				// The client version goes into the mail subject, and "%20" is an encoded space.
				string url = "mailto:support@garrovan.com?subject=SLTP%20version%20" + GameManager.Instance.CLIENT_VERSION;
				Application.OpenURL(url);
				break;
			case "TutorialBtn":
				GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", "TutorialClicked", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:TutorialClicked");
				// After switching screens it destroys this button's grandparent object along with
				// all its children.
				GameManager.Instance.UpdateScreen("tutorialScreen");
				Destroy(this.transform.parent.parent.gameObject);
				break;
			case "FeedbackBtn":
				GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", "FeedbackClicked", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:FeedbackClicked");
				// pid is the player's tpId and did is the push user id stored by
				// PushNotificationCtrl.IdsAvailable, appended to config.app_url plus "/feedback".
				string client_api_url = GameManager.Instance.config.app_url + "/feedback" + "?pid=" + GameManager.Instance.player.tpId + "&did=" + GameManager.Instance.PushNotiUserId;
				Application.OpenURL(client_api_url);
				break;
			case "RateUsBtn":
				GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", "RateUsClicked", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:RateUsClicked");
				// Removing each handler before adding it keeps it subscribed only once, even after
				// repeated clicks; removing a handler that is not subscribed leaves a delegate
				// unchanged.
				UniRate.Instance.OnUniRateFaild -= new UniRate.OnUniRateFaildDelegate(this.OnUniRateFaild);
				UniRate.Instance.OnUserAttemptToRate -= new UniRate.OnUserAttemptToRateDelegate(this.OnUserAttemptToRate);
				UniRate.Instance.OnUserDeclinedToRate -= new UniRate.OnUserDeclinedToRateDelegate(this.OnUserDeclinedToRate);
				UniRate.Instance.OnUserWantReminderToRate -= new UniRate.OnUserWantReminderToRateDelegate(this.OnUserWantReminderToRate);


				UniRate.Instance.OnUniRateFaild += new UniRate.OnUniRateFaildDelegate(this.OnUniRateFaild);
				UniRate.Instance.OnUserAttemptToRate += new UniRate.OnUserAttemptToRateDelegate(this.OnUserAttemptToRate);
				UniRate.Instance.OnUserDeclinedToRate += new UniRate.OnUserDeclinedToRateDelegate(this.OnUserDeclinedToRate);
				UniRate.Instance.OnUserWantReminderToRate += new UniRate.OnUserWantReminderToRateDelegate(this.OnUserWantReminderToRate);
				UniRate.Instance.ShowPrompt();
				break;
			case "FbBtn":
				// This is the same three-part test that SettingPanelCtrl.Start uses to label the
				// button LOGOUT or LOGIN, so the two must change together. When it holds, the
				// click logs out; otherwise it upgrades the guest account to Facebook.
				if(Facebook.Unity.FB.IsLoggedIn 
					&& GameManager.Instance.player.fbId != null
					&& GameManager.Instance.player.regType == (int)RegType.Facebook){
					GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", "FbLogoutClicked", 0);
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:FbLogoutClicked");
					GameManager.Instance.FbLogout();
				}
				else{
					GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", "FbLoginClicked", 0);
					GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:FbLoginClicked");
					GameManager.Instance.UpgradeGuestToFb();
				}
				break;
			case "TwitterBtn":
				GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", "TwitterClicked", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:TwitterClicked");
				GameManager.Instance.ShowErrorMsg("Coming soon...", false);
				break;
			case "CloseBtnTexture":
				// Closes through the LobbyScreenCtrl on the grandparent.
				this.transform.parent.parent.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
				break;
		}
	}

	/// <summary>
	/// Detaches the rating callbacks so UniRate holds no handlers on this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		UniRate.Instance.OnUniRateFaild -= new UniRate.OnUniRateFaildDelegate(this.OnUniRateFaild);
		UniRate.Instance.OnUserAttemptToRate -= new UniRate.OnUserAttemptToRateDelegate(this.OnUserAttemptToRate);
		UniRate.Instance.OnUserDeclinedToRate -= new UniRate.OnUserDeclinedToRateDelegate(this.OnUserDeclinedToRate);
		UniRate.Instance.OnUserWantReminderToRate -= new UniRate.OnUserWantReminderToRateDelegate(this.OnUserWantReminderToRate);
	}
}
