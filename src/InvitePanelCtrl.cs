/*
 * Invite panel shown on the lobby or gameplay screen; it turns on sound per the player's setting
 * and logs itself on start.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class InvitePanelCtrl : MonoBehaviour {

    void Start()
    {
        if(GameManager.Instance.player.prefrences.soundOn)
        {
            transform.GetComponent<AudioSource>().enabled = true;
        }
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("InvitePanel"));
        GameAnalytics.NewDesignEvent("Panel:InvitePanel");
    }

    void OnCloseAnimCompletion()
    {
        // On close, the screen reported is chosen by the direct parent's name: the lobby if it is
        // LobbyScreen(Clone), otherwise the table screen.
        if(transform.parent.name == "LobbyScreen(Clone)")
        {
            GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LobbyScreen"));
            GameAnalytics.NewDesignEvent("Screen:LobbyScreen");
        }
        else
        {
            GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("TableScreen"));
            GameAnalytics.NewDesignEvent("Screen:TableScreen");
        }
        Destroy(gameObject);
    }
}
