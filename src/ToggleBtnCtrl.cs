/*
 * Drives one on/off switch in the settings panel. Start loads its state from the player preference
 * named by its object name, a click flips it, and UpdateOnStateChange moves the sprites and logs
 * an analytics event. SettingPanelCtrl reads IsOnState on destroy to save settings; the sound
 * switch also writes its preference at once, and the music switch plays or stops the grandparent's
 * AudioSource.
 */
using UnityEngine;

public class ToggleBtnCtrl : MonoBehaviour {
	public bool IsOnState = false;

	void Start () {

		switch(this.name){
		case "MusicToogleBtn":
			IsOnState = GameManager.Instance.player.prefrences.musicOn;
			break;
			
		case "VibrationToogleBtn":
			IsOnState = GameManager.Instance.player.prefrences.vibrationOn;
			break;

		case "SoundToogleBtn":
			IsOnState = GameManager.Instance.player.prefrences.soundOn;
			break;

		case "FreeChipToogleBtn":
			IsOnState = GameManager.Instance.player.prefrences.notifyFreeChips;
			break;

		case "PromosToogleBtn":
			IsOnState = GameManager.Instance.player.prefrences.notifyPromos;
			break;

		case "FriendsToogleBtn":
			IsOnState = GameManager.Instance.player.prefrences.notifyFriends;
			break;

		case "InviteToogleBtn":
			IsOnState = GameManager.Instance.player.prefrences.notifyInvite;
			break;
		}
		
		// Because this runs at Start too, every toggle logs a TurnedOn or TurnedOff event each
		// time the panel opens.
		UpdateOnStateChange();
	}

	void OnClick ()
	{
		IsOnState =! IsOnState;
		UpdateOnStateChange();
		if(this.name == "MusicToogleBtn"){
			if(IsOnState){
				this.transform.parent.parent.GetComponent<AudioSource>().Play();
			}
			else{
				this.transform.parent.parent.GetComponent<AudioSource>().Stop();
			}
		}

		// Only soundOn is written back right away; the other states wait for SettingPanelCtrl to
		// save.
		if(this.name == "SoundToogleBtn"){
			GameManager.Instance.player.prefrences.soundOn = IsOnState;
		}
	}

	void UpdateOnStateChange()
	{
		if(IsOnState){
			this.transform.Find("OnSprite").gameObject.SetActive(true);
			this.transform.Find("OffSprite").gameObject.SetActive(false);
			// The notch sits at x 65 when on and at x -75 when off, with y fixed at -4.
			this.transform.Find("NotchSprite").localPosition = new Vector3(65f, -4f, 0);

			GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", this.name + " TurnedOn", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:"+this.name + " TurnedOn");
		}
		else{
			this.transform.Find("OnSprite").gameObject.SetActive(false);
			this.transform.Find("OffSprite").gameObject.SetActive(true);
			this.transform.Find("NotchSprite").localPosition = new Vector3(-75f, -4f, 0);

			GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", this.name + " TurnedOff", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:"+this.name + " TurnedOff");
		}
	}
}
