/*
 * Click handler shared by the profile panel buttons, dispatched on the object's name. Chat and
 * gift go to the GameplayManager three levels up (button, container, panel, screen). Edit avatar
 * goes to the LobbyScreenCtrl at the same depth. Close goes to whichever screen controller sits
 * two levels up.
 */
using UnityEngine;

public class ProfileActionCtrl : MonoBehaviour {

	void Start () {
	
	}
	
	void OnClick () {
			switch(name) {
			case "FollowBtn":
				break;
			case "UnFollowBtn":
				break;
			case "BlockBtn":
				break;
			case "UnBlockBtn":
				break;
			case "SendMsgBtn":
				GameManager.Instance.GoogleAnalytics.LogEvent("ProfilePanel", "ProfileActions", "ChatClicked", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ProfilePanel:ProfileActions:ChatClicked");
				// Chat reuses the top bar's ChatBtn action instead of opening its own panel.
				transform.parent.parent.parent.GetComponent<GameplayManager>().OnTopBarAction("ChatBtn");
				break;
			case "GiftBtn":
				GameManager.Instance.GoogleAnalytics.LogEvent("ProfilePanel", "ProfileActions", "GiftClicked", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ProfilePanel:ProfileActions:GiftClicked");
				// The gift target comes from PlayerProfileCtrl.PlayerData, so the profile must
				// have loaded before Gift is clicked.
				string _playerId = transform.parent.parent.GetComponent<PlayerProfileCtrl>().PlayerData.tpId;
				string _seatName = transform.parent.parent.parent.Find("Table").GetComponent<GameTableCtrl>().GetVisibleSeatName(_playerId);
				transform.parent.parent.parent.GetComponent<GameplayManager>().AddGiftPanel(_playerId);
				break;
			case "EditAvatarBtn":
				GameManager.Instance.GoogleAnalytics.LogEvent("ProfilePanel", "ProfileActions", "ChangeAvatarClicked", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ProfilePanel:ProfileActions:ChangeAvatarClicked");
				transform.parent.parent.parent.GetComponent<LobbyScreenCtrl>().ShowAvatarPanel();
				break;
			case "CloseBtnTexture":
				// The close button sits directly under the panel, so parent.parent is the screen,
				// and its clone name tells lobby from gameplay.
				if(transform.parent.parent.name == "LobbyScreen(Clone)") {
					transform.parent.parent.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
				} else {
					transform.parent.parent.GetComponent<GameplayManager>().CloseOpendPanel();
				}
				break;
		}
	}
}
