/*
 * Drives the leaderboard's tab and close buttons. A button named GlobalBtn or FriendBtn keeps an
 * isOn flag shown by its OnTexture and OffTexture children; clicking an off tab turns it on,
 * switches LeaderboardCtrl to that tab by the button's name and turns the other tab off. The close
 * button instead asks the LobbyScreenCtrl two levels up to close the panel.
 */
using UnityEngine;

public class LeaderboardOptCtrl : MonoBehaviour
{
    public bool isOn;

    void Start()
    {
        UpdateState();
    }

    void OnClick()
    {
        if (name == "CloseBtnTexture")
        {
            transform.parent.parent.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
            return;
        }
        // Clicking the tab that is already on does nothing, so OnAction and its analytics events
        // are not repeated.
        if (isOn == true)
            return;
        isOn = !isOn;
        transform.parent.GetComponent<LeaderboardCtrl>().OnAction(name);
        if (name == "GlobalBtn")
        {
            transform.parent.Find("FriendBtn").GetComponent<LeaderboardOptCtrl>().isOn = false;
            transform.parent.Find("FriendBtn").GetComponent<LeaderboardOptCtrl>().UpdateState();
        }
        else if (name == "FriendBtn")
        {
            transform.parent.Find("GlobalBtn").GetComponent<LeaderboardOptCtrl>().isOn = false;
            transform.parent.Find("GlobalBtn").GetComponent<LeaderboardOptCtrl>().UpdateState();
        }
        UpdateState();
    }

    public void UpdateState()
    {
        if (name == "CloseBtnTexture")
            return;
        if (isOn == true)
        {
            transform.Find("OnTexture").gameObject.SetActive(true);
            transform.Find("OffTexture").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("OnTexture").gameObject.SetActive(false);
            transform.Find("OffTexture").gameObject.SetActive(true);
        }
    }
}
