/*
 * Sets up the settings panel when it opens and saves its state when it is destroyed. Start fills
 * the player id label, uppercases the social links label, enables the panel's AudioSource when
 * sound is on, logs the screen view and labels the Facebook button. OnDestroy reads every toggle
 * child and the language container and sends all values in one UpdatePlayerSettings call, unless
 * skipOneUpdate asks it to skip that save once.
 */
using UnityEngine;

public class SettingPanelCtrl : MonoBehaviour {

	/// <summary>
	/// When true, the next OnDestroy skips the save and resets this flag to false.
	/// </summary>
	public bool skipOneUpdate = false;

	void Start () {
		this.transform.Find("PlayerIdVal").GetComponent<UILabel>().text = "PLAYER ID: " + GameManager.Instance.player.tpId;
		this.transform.Find("SocialLinks").GetComponent<UILabel>().text = this.transform.Find("SocialLinks").GetComponent<UILabel>().text.ToUpper();
		
		if(GameManager.Instance.player.prefrences.soundOn){
			// This only enables the AudioSource; when sound is off it keeps whatever state the
			// scene gave it.
			this.transform.GetComponent<AudioSource>().enabled = true;
		}

		GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("SettingsPanel"));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Panel:SettingsPanel");

		if(Facebook.Unity.FB.IsLoggedIn 
					&& GameManager.Instance.player.fbId != null
					&& GameManager.Instance.player.regType == (int)RegType.Facebook){
			this.transform.Find("FbBtn/Label").GetComponent<UILabel>().text = "LOGOUT";
		}
		else{
			this.transform.Find("FbBtn/Label").GetComponent<UILabel>().text = "LOGIN";
		}
	}

	void OnDestroy ()
	{
		// Each toggle is found by child name, so renaming one makes Find return null and the read
		// throw.
		bool isMusicOn = this.transform.Find("MusicToogleBtn").GetComponent<ToggleBtnCtrl>().IsOnState;
		bool isSoundOn = this.transform.Find("SoundToogleBtn").GetComponent<ToggleBtnCtrl>().IsOnState;
		bool isVibrationOn = this.transform.Find("VibrationToogleBtn").GetComponent<ToggleBtnCtrl>().IsOnState;

		bool notifyFreeChips = this.transform.Find("FreeChipToogleBtn").GetComponent<ToggleBtnCtrl>().IsOnState;
		bool notifyPromos = this.transform.Find("PromosToogleBtn").GetComponent<ToggleBtnCtrl>().IsOnState;
		bool notifyFriends = this.transform.Find("FriendsToogleBtn").GetComponent<ToggleBtnCtrl>().IsOnState;
		bool notifyInvite = this.transform.Find("InviteToogleBtn").GetComponent<ToggleBtnCtrl>().IsOnState;


		// SelectedLang is a short code such as "en", set by LanguageCtrl.
		string lang = this.transform.Find("LangContainer").GetComponent<LanguageCtrl>().SelectedLang;
		if(!skipOneUpdate){
			// GameManager.Instance is checked for null here, and the analytics below are guarded
			// the same way.
			if(GameManager.Instance != null){
				GameManager.Instance.UpdatePlayerSettings(isMusicOn, isSoundOn, isVibrationOn,
				notifyFreeChips, notifyPromos, notifyFriends, notifyInvite, lang);
			}
		}
		else{
			skipOneUpdate = false;
		}

		if(GameManager.Instance != null){
			GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LobbyScreen"));
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:LobbyScreen");
		}
	}

	/// <summary>
	/// Logs the lobby screen and destroys the panel, which runs OnDestroy and its settings save.
	/// </summary>
	void OnCloseAnimCompletion()
	{
		GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LobbyScreen"));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:LobbyScreen");
		Destroy(this.gameObject);
	}

}
