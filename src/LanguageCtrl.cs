/*
 * Keeps the chosen language code for the settings panel and makes sure only one language toggle
 * looks selected. Start seeds the code from the player's stored preference. Each LanguageOptCtrl
 * child marks itself selected and then calls OnLanguageChange with its own object name; this
 * method clears the other three toggles and maps that name to a short code, which SettingPanelCtrl
 * reads when it is destroyed.
 */
using UnityEngine;

public class LanguageCtrl : MonoBehaviour {
	
	/// <summary>
	/// Holds a short code such as "en" or "hi", except between the first assignment in
	/// OnLanguageChange and the switch, when it briefly holds a button name.
	/// </summary>
	public string SelectedLang = "en";
	
	void Start () {
		SelectedLang = GameManager.Instance.player.prefrences.lang;
	}
	
	/// <summary>
	/// name is the clicked child's GameObject name, and each case finds its three siblings by name
	/// under this transform, so the children must carry exactly these names. A name that matches no
	/// case leaves SelectedLang equal to the raw name.
	/// </summary>
	public void OnLanguageChange(string name)
	{
		SelectedLang = name;
		
		switch(SelectedLang){
		case "EngToogleBtn":
			transform.Find("HindiToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("HindiToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			transform.Find("GujratiToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("GujratiToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			transform.Find("MarathiToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("MarathiToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			SelectedLang = "en";
			break;
		case "HindiToogleBtn":
			transform.Find("EngToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("EngToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			transform.Find("GujratiToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("GujratiToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			transform.Find("MarathiToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("MarathiToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			SelectedLang = "hi";
			break;
		case "GujratiToogleBtn":
			transform.Find("EngToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("EngToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			transform.Find("HindiToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("HindiToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			transform.Find("MarathiToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("MarathiToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			SelectedLang = "gj";
			break;
		case "MarathiToogleBtn":
			transform.Find("EngToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("EngToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			transform.Find("HindiToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("HindiToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			transform.Find("GujratiToogleBtn").GetComponent<LanguageOptCtrl>().IsSelected = false;
			transform.Find("GujratiToogleBtn").GetComponent<LanguageOptCtrl>().UpdateState();
			
			SelectedLang = "mh";
			break;
		}
		
		if(SelectedLang != "en"){
			GameManager.Instance.ShowErrorMsg("Coming soon...", false);
		}
	}
}
