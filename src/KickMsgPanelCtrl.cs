/*
 * Runs the panel shown after the player is kicked, and also handles clicks for its Accept and
 * Cancel buttons. Start logs the panel view. Accept asks to rejoin the last played mode, and
 * Cancel closes the panel through the lobby.
 */
using UnityEngine;

public class KickMsgPanelCtrl : MonoBehaviour {

	void Start () {
		GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("KickedPanel"));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Panel:KickedPanel");

		// The same script is on the buttons, so the name check makes only the instantiated panel
		// turn its audio on.
		if(transform.name == "KickMsgPanel(Clone)" && GameManager.Instance.player.prefrences.soundOn) {
			transform.GetComponent<AudioSource>().enabled = true;
		}
	}
	
	void OnClick () {
		if(name == "AcceptBtn") {
			GameManager.Instance.GoogleAnalytics.LogEvent("KickedPanel", "KickedAction", "AcceptClicked", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("KickedPanel:KickedAction:AcceptClicked");

			GameManager.Instance.RoomJoinReq(GameManager.Instance.LastPlayedMode, string.Empty);
		} else if(name == "CancelBtn") {
			GameManager.Instance.GoogleAnalytics.LogEvent("KickedPanel", "KickedAction", "CancelClicked", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("KickedPanel:KickedAction:CancelClicked");

			// Assumes the button sits two levels below the object that holds LobbyScreenCtrl.
			transform.parent.parent.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
		}
	}

	/// <summary>
	/// Destroys the panel object once its closing animation reports completion.
	/// </summary>
	void OnCloseAnimCompletion () {
		Destroy(gameObject);
	}
}
