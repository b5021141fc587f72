/*
 * Handles clicks on the table-screen buttons, which all share this script and are told apart by
 * object name. Each branch logs the click to Google Analytics and GameAnalytics, then hands the
 * action to a GameplayManager found by walking up the hierarchy. The number of levels depends on
 * where the button sits, so moving a button means changing its walk. The first tracked action in a
 * session is logged under ActedFirstTime and stored in PlayerPrefs; later actions are logged as
 * TableActions. The betting buttons also edit the shared bet value directly.
 */
using UnityEngine;

public class GameplayActionCtrl : MonoBehaviour {
	
	void Start () {
		
	}
	
	/// <summary>
	/// A slider change only writes a debug log here.
	/// </summary>
	void OnSliderChange(){
		Debug.Log ("On slider action");
	}

	/// <summary>
	/// NGUI sends OnClick to the clicked object, so the switch keys on that object's own name.
	/// </summary>
	void OnClick(){

		switch (name) {
		// The camera button logs the click and asks GameManager to share a screenshot; it never
		// touches the GameplayManager.
		case "CameraBtn":
			GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","CameraButtonClicked",0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:CameraButtonClicked");
			GameManager.Instance.ShareScreenShot ();
			break;
		// Even though it is written here, the default branch is taken only when no other case
		// matches. It closes any open panel through the GameplayManager on the direct parent.
		default:
			{
				transform.parent.GetComponent<GameplayManager> ().CloseOpendPanel ();

			}
			break;

		case "StoreBtn":
			// Top-bar buttons sit three levels below their GameplayManager. The first-action flag
			// is written both to PlayerPrefs under tp_acted_first_time and to the manager, so only
			// the first tracked button press is logged as ActedFirstTime.
			if (!transform.parent.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
				PlayerPrefs.SetInt ("tp_acted_first_time",1);
				transform.parent.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","ActedFirstTime","StoreButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ActedFirstTime:StoreButtonClicked");
			} else {
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","StoreButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:StoreButtonClicked");
			}

			transform.parent.parent.parent.GetComponent<GameplayManager>().OnTopBarAction(name);

			break;
		case "BackBtn":
			if (!transform.parent.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
				PlayerPrefs.SetInt ("tp_acted_first_time",1);
				transform.parent.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","ActedFirstTime","BackButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ActedFirstTime:BackButtonClicked");
			} else {
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","BackButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:BackButtonClicked");
			}

			transform.parent.parent.parent.GetComponent<GameplayManager>().OnTopBarAction(name);

			Debug.Log ("On back btn selection");

			break;
		// Chat and info have no first-action branch, so they never set PlayerActedFirstTime.
		case "ChatBtn":
			GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","ChatButtonClicked",0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:ChatButtonClicked");
			transform.parent.parent.parent.GetComponent<GameplayManager>().OnTopBarAction(name);

			Debug.Log ("On chat btn selection");
			break;
		case "InfoBtn":
			GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","InfoButtonClicked",0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:InfoButtonClicked");
			transform.parent.parent.parent.GetComponent<GameplayManager>().OnTopBarAction(name);

			Debug.Log ("On info btn selection");
			break;
		case "IncreaseBtn":
			// Bet buttons sit two levels below their GameplayManager, and they reach the Player3
			// seat under Table from that same ancestor.
			if (!transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
				PlayerPrefs.SetInt ("tp_acted_first_time",1);
				transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","ActedFirstTime","IncreaseButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ActedFirstTime:IncreaseButtonClicked");
			} else {
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","IncreaseButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:IncreaseButtonClicked");
			}

			// Increase jumps the bet straight to the turn's max_bet instead of stepping, and sets
			// the slider to 0.95 to match. If the bet is already at or above max_bet it is left as
			// it is, but the label and bet controls are still refreshed.
			if (GameManager.Instance.table.currentBetVal < GameManager.Instance.table.turnData.max_bet) {
				GameManager.Instance.table.currentBetVal = GameManager.Instance.table.turnData.max_bet;
				transform.parent.Find ("ChaalSlider").GetComponent<UISlider> ().sliderValue = 0.95f;
			}

			// The Player3 chip label shows the pending bet formatted by GetFormatedChips, so it
			// follows currentBetVal even when the value did not change.
			transform.parent.parent.Find("Table/Player3/PlayingState/ProfileDetail/ChipsVal").GetComponent<UILabel>().text = GameManager.Instance.GetFormatedChips(GameManager.Instance.table.currentBetVal);

			transform.parent.parent.Find ("Table/Player3").GetComponent<PlayerCtrl>().UpdateBetSliderCtrl ();

			break;
		case "DecreaseBtn":
			if (!transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
				PlayerPrefs.SetInt ("tp_acted_first_time",1);
				transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","ActedFirstTime","DecreaseButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ActedFirstTime:DecreaseButtonClicked");
			} else {
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","DecreaseButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:DecreaseButtonClicked");
			}

			// Decrease mirrors increase: it drops straight to min_bet and moves the slider to 0,
			// and it does nothing to the value if the bet is already at or below the minimum.
			if (GameManager.Instance.table.currentBetVal > GameManager.Instance.table.turnData.min_bet) {
				GameManager.Instance.table.currentBetVal = GameManager.Instance.table.turnData.min_bet;
				transform.parent.Find ("ChaalSlider").GetComponent<UISlider> ().sliderValue = 0f;
			}

			transform.parent.parent.Find("Table/Player3/PlayingState/ProfileDetail/ChipsVal").GetComponent<UILabel>().text = GameManager.Instance.GetFormatedChips(GameManager.Instance.table.currentBetVal);

			transform.parent.parent.Find ("Table/Player3").GetComponent<PlayerCtrl>().UpdateBetSliderCtrl ();

			break;
		case "PackBtn":
			// Each game-control button first pauses and disables the table's AudioSource, so its
			// sound stops as soon as the player acts.
			transform.parent.parent.Find ("Table").GetComponent<AudioSource> ().Pause ();
			transform.parent.parent.Find ("Table").GetComponent<AudioSource> ().enabled = false;
			if (!transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
				PlayerPrefs.SetInt ("tp_acted_first_time",1);
				transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","ActedFirstTime","PackButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ActedFirstTime:PackButtonClicked");
			} else {
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","PackButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:PackButtonClicked");
			}
			// The action is forwarded after logging, and the manager receives the button name as
			// the action.
			transform.parent.parent.GetComponent<GameplayManager>().OnGameControlAction(name);
			// During a new user's first game, packing or showing sets UserTipCounter to 6 and
			// destroys any tooltip popup found by its clone name.
			if (GameManager.Instance.IsNewUser && GameManager.Instance.PlayerGameCounter == 1) {
				transform.parent.parent.GetComponent<GameplayManager> ().UserTipCounter = 6;

				if(GameObject.Find("TootTipPopup(Clone)")){
					Destroy (GameObject.Find("TootTipPopup(Clone)"));
				}
			}

			break;
		case "ShowBtn":
			transform.parent.parent.Find ("Table").GetComponent<AudioSource> ().Pause ();
			transform.parent.parent.Find ("Table").GetComponent<AudioSource> ().enabled = false;
			if (!transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
				PlayerPrefs.SetInt ("tp_acted_first_time",1);
				transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","ActedFirstTime","ShowButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ActedFirstTime:ShowButtonClicked");
			} else {
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","ShowButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:ShowButtonClicked");
			}
			transform.parent.parent.GetComponent<GameplayManager>().OnGameControlAction(name);
			if (GameManager.Instance.IsNewUser && GameManager.Instance.PlayerGameCounter == 1) {
				transform.parent.parent.GetComponent<GameplayManager> ().UserTipCounter = 6;

				if(GameObject.Find("TootTipPopup(Clone)")){
					Destroy (GameObject.Find("TootTipPopup(Clone)"));
				}
			}
			break;
		case "SideShowBtn":
			// When the turn data does not allow a side show, the click is ignored completely: no
			// sound change, no logging and no action.
			if (!GameManager.Instance.table.turnData.can_side_show) {
				return;
			}
			transform.parent.parent.Find ("Table").GetComponent<AudioSource> ().Pause ();
			transform.parent.parent.Find ("Table").GetComponent<AudioSource> ().enabled = false;
			if (!transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
				PlayerPrefs.SetInt ("tp_acted_first_time",1);
				transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","ActedFirstTime","SideShowButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ActedFirstTime:SideShowButtonClicked");
			} else {
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","SideShowButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:SideShowButtonClicked");
			}

			transform.parent.parent.GetComponent<GameplayManager>().OnGameControlAction(name);
			break;
		case "ChaalBtn":
			transform.parent.parent.Find ("Table").GetComponent<AudioSource> ().Pause ();
			transform.parent.parent.Find ("Table").GetComponent<AudioSource> ().enabled = false;
			if (!transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
				PlayerPrefs.SetInt ("tp_acted_first_time",1);
				transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","ActedFirstTime","ChaalButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ActedFirstTime:ChaalButtonClicked");
			} else {
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","ChaalButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:ChaalButtonClicked");
			}
			transform.parent.parent.GetComponent<GameplayManager>().OnGameControlAction(name);
			// Chaal and blind only remove the tooltip popup; they leave UserTipCounter unchanged.
			if (GameManager.Instance.IsNewUser && GameManager.Instance.PlayerGameCounter == 1) {
				
				if(GameObject.Find("TootTipPopup(Clone)"))
				{
					Destroy (GameObject.Find("TootTipPopup(Clone)"));
				}
			}
			break;
		case "BlindBtn":
			transform.parent.parent.Find ("Table").GetComponent<AudioSource> ().Pause ();
			transform.parent.parent.Find ("Table").GetComponent<AudioSource> ().enabled = false;
			if (!transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
				PlayerPrefs.SetInt ("tp_acted_first_time",1);
				transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","ActedFirstTime","BlindButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ActedFirstTime:BlindButtonClicked");
			} else {
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","BlindButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:BlindButtonClicked");
			}
			transform.parent.parent.GetComponent<GameplayManager>().OnGameControlAction(name);
			if (GameManager.Instance.IsNewUser && GameManager.Instance.PlayerGameCounter == 1) {
				if(GameObject.Find("TootTipPopup(Clone)"))
				{
					Destroy (GameObject.Find("TootTipPopup(Clone)"));
				}
			}
			break;
		case "SeeCardBtn":
			// The see-card button sits five levels below its GameplayManager, deeper than the
			// other controls.
			if (!transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
				PlayerPrefs.SetInt ("tp_acted_first_time",1);
				transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","ActedFirstTime","SeeCardButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ActedFirstTime:SeeCardButtonClicked");
			} else {
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","SeeCardButtonClicked",0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:SeeCardButtonClicked");
			}

			transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager>().OnGameControlAction(name);

			// The button hides itself once the action has been forwarded.
			gameObject.SetActive (false);
			break;
		// Taps on either background texture close the open panel through the GameplayManager two
		// levels up.
		case "BgTextureLeft":
			transform.parent.parent.GetComponent<GameplayManager>().CloseOpendPanel();
			break;
		case "BgTextureRight":
			transform.parent.parent.GetComponent<GameplayManager>().CloseOpendPanel();
			break;
		}
	}
}
