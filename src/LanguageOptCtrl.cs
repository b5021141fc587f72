/*
 * Acts as one language radio option. On Start it marks itself selected when the stored language
 * code equals the code tied to its object name. Clicking an unselected option selects it, logs
 * analytics and passes its name to the parent LanguageCtrl, which deselects the siblings.
 */
using UnityEngine;

public class LanguageOptCtrl : MonoBehaviour {
	public bool IsSelected = false;
	
	void Start () {
		
		// The object name decides which code is compared, and an unmatched name leaves IsSelected
		// false.
		switch(this.name){
			case "EngToogleBtn":
				if(GameManager.Instance.player.prefrences.lang.Equals("en")){
					IsSelected = true;
				}
				break;
			case "HindiToogleBtn":
				if(GameManager.Instance.player.prefrences.lang.Equals("hi")){
					IsSelected = true;
				}
				break;
			case "GujratiToogleBtn":
				if(GameManager.Instance.player.prefrences.lang.Equals("gj")){
					IsSelected = true;
				}
				break;
			case "MarathiToogleBtn":
				if(GameManager.Instance.player.prefrences.lang.Equals("mh")){
					IsSelected = true;
				}
				break;
		}
		
		UpdateState();
	}
	
	/// <summary>
	/// Swaps the two child sprites to match IsSelected; Start, OnClick and LanguageCtrl all call it
	/// after changing the flag.
	/// </summary>
	public void UpdateState()
	{
		if(IsSelected){
			this.transform.Find("SelectedSprite").gameObject.SetActive(true);
			this.transform.Find("DeselectedSprite").gameObject.SetActive(false);
		}
		else{
			this.transform.Find("DeselectedSprite").gameObject.SetActive(true);
			this.transform.Find("SelectedSprite").gameObject.SetActive(false);
		}
	}

	void OnClick ()
	{
		// Clicking the current choice does nothing, so an option is cleared only by choosing
		// another one.
		if(IsSelected){
			return;
		}
		GameManager.Instance.GoogleAnalytics.LogEvent("SettingsPanel", "SettingActions", this.name + " Clicked", 0);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SettingsPanel:SettingActions:"+this.name + " Clicked");

		IsSelected = !IsSelected;
		UpdateState();
		this.transform.parent.GetComponent<LanguageCtrl>().OnLanguageChange(this.name);
	}
}
