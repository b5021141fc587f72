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
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LobbyScreen"));
        GameAnalytics.NewDesignEvent("Screen:LobbyScreen");
        Destroy(gameObject);
    }
}
