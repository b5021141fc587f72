/*
 * A click logs an invite event and asks the LobbyScreenCtrl five levels up the hierarchy to show
 * the invite panel.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class LbInviteFriendCtrl : MonoBehaviour {

	void Start () {
		
	}

    void OnClick()
    {
        GameManager.Instance.GoogleAnalytics.LogEvent("LeaderBoardPanel", "FriendTabAction", "InviteClicked", 0);
        GameAnalytics.NewDesignEvent("LeaderBoardPanel:FriendTabAction:InviteClicked");
        transform.parent.parent.parent.parent.parent.GetComponent<LobbyScreenCtrl>().ShowInvitePanel();
    }
}
