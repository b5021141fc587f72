/*
 * Handles clicks on the invite panel's buttons, telling them apart by object name. The Facebook,
 * WhatsApp and Twitter buttons log an analytics event and call the matching game manager sharing
 * method. Each call is tagged with whether the panel sits on the lobby or the gameplay screen. The
 * close button asks that screen's controller to close the panel.
 */
using UnityEngine;
using Facebook.Unity;
using GameAnalyticsSDK;

public class InviteOptCtrl : MonoBehaviour {

	void Start () {
		
	}

    void OnClick()
    {
        if(name == "FacebookBtn")
        {
            // Facebook invites need a logged-in FB session; without one the player is told to link
            // the account, and nothing is logged or shared.
            if(!FB.IsLoggedIn)
            {
                GameManager.Instance.ShowErrorMsg("Link your Facebook account in settings to invite FB friends!", false);
                return;
            }
            // The screen is identified by the grandparent's instantiated name; under any other
            // parent a share click does nothing.
            if (transform.parent.parent.name == "LobbyScreen(Clone)")
            {
                GameManager.Instance.GoogleAnalytics.LogEvent("InvitePanel", "LobbyInviteAction", "FbInviteClicked", 0);
                GameAnalytics.NewDesignEvent("InvitePanel:LobbyInviteAction:FbInviteClicked");
                GameManager.Instance.SharingOnFacebook("LobbyScreen(Clone)");
            }
            else if (transform.parent.parent.name == "GameplayScreen(Clone)")
            {
                GameManager.Instance.GoogleAnalytics.LogEvent("InvitePanel", "GameInviteAction", "FbInviteClicked", 0);
                GameAnalytics.NewDesignEvent("InvitePanel:GameInviteAction:FbInviteClicked");
                GameManager.Instance.SharingOnFacebook("GameplayScreen(Clone)");
            }
        }
        else if(name == "WhatsappBtn")
        {
            // Same lobby-or-gameplay split as Facebook, but with no login check.
            if(transform.parent.parent.name == "LobbyScreen(Clone)")
            {
                GameManager.Instance.GoogleAnalytics.LogEvent("InvitePanel", "LobbyInviteAction", "WhatsappInviteClicked", 0);
                GameAnalytics.NewDesignEvent("InvitePanel:LobbyInviteAction:WhatsappInviteClicked");
                GameManager.Instance.SharingOnWhatsapp("LobbyScreen(Clone)");
            }
            else if (transform.parent.parent.name == "GameplayScreen(Clone)")
            {
                GameManager.Instance.GoogleAnalytics.LogEvent("InvitePanel", "GameInviteAction", "WhatsappInviteClicked", 0);
                GameAnalytics.NewDesignEvent("InvitePanel:GameInviteAction:WhatsappInviteClicked");
                GameManager.Instance.SharingOnWhatsapp("GameplayScreen(Clone)");
            }
        }
        else if(name == "TwitterBtn")
        {
            if (transform.parent.parent.name == "LobbyScreen(Clone)")
            {
                GameManager.Instance.GoogleAnalytics.LogEvent("InvitePanel", "LobbyInviteAction", "TwitterInviteClicked", 0);
                GameAnalytics.NewDesignEvent("InvitePanel:LobbyInviteAction:TwitterInviteClicked");
                GameManager.Instance.SharingOnTwitter("LobbyScreen(Clone)");
            }
            else if (transform.parent.parent.name == "GameplayScreen(Clone)")
            {
                GameManager.Instance.GoogleAnalytics.LogEvent("InvitePanel", "GameInviteAction", "TwitterInviteClicked", 0);
                GameAnalytics.NewDesignEvent("InvitePanel:GameInviteAction:TwitterInviteClicked");
                GameManager.Instance.SharingOnTwitter("GameplayScreen(Clone)");
            }
        }
        else if (name == "CloseBtnTexture")
        {
            // Unlike the share buttons, close falls back to the lobby controller for any parent
            // other than the gameplay screen, so the grandparent must carry LobbyScreenCtrl in
            // that case.
            if(transform.parent.parent.name == "GameplayScreen(Clone)")
            {
                transform.parent.parent.GetComponent<GameplayManager>().CloseOpendPanel();
            }
            else
            {
                transform.parent.parent.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
            }
        }
    }
}
