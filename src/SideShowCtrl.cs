/*
 * One script serves the side show panel and its Accept and Cancel buttons, branching on object
 * name. The panel shows msg upper-cased, and its two update methods switch between message-only
 * mode and request mode with buttons. The buttons send the answer through the game manager, then
 * have the GameplayManager remove the panel.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class SideShowCtrl : MonoBehaviour {

    public string requested_by;
    public string requested_to;
    public string msg;
    public bool for_msg;

    void Start()
    {
        // Only the instance named SideshowPanel(Clone) sets the label and sound; the buttons share
        // this script but skip this step.
        if(name == "SideshowPanel(Clone)")
        {
            transform.Find("SideShowLabel").GetComponent<UILabel>().text = msg.ToUpper();
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                transform.GetComponent<AudioSource>().enabled = true;
            }
        }
    }

    public void UpdateForMessage()
    {
        transform.Find("SideShowLabel").GetComponent<UILabel>().text = msg.ToUpper();
        transform.Find("AcceptBtn").gameObject.SetActive(false);
        transform.Find("CancelBtn").gameObject.SetActive(false);
    }

    public void UpdateMsg()
    {
        transform.Find("SideShowLabel").GetComponent<UILabel>().text = msg.ToUpper();
        transform.Find("AcceptBtn").gameObject.SetActive(true);
        transform.Find("CancelBtn").gameObject.SetActive(true);
    }

    void OnClick()
    {
        Debug.Log("OnClick " + name);
        if(name == "AcceptBtn")
        {
            GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen", "TableActions", "SideShowAcceptButtonClicked", 0);
            GameAnalytics.NewDesignEvent("TableScreen:TableActions:SideShowAcceptButtonClicked");
            // The reply is sent before the panel is removed, on both the accept and the cancel
            // path.
            GameManager.Instance.AcceptSideShow();
            transform.parent.parent.GetComponent<GameplayManager>().RemoveSideShowPanel();
        }
        else if(name == "CancelBtn")
        {
            GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen", "TableActions", "SideShowDeniedButtonClicked", 0);
            GameAnalytics.NewDesignEvent("TableScreen:TableActions:SideShowDeniedButtonClicked");
            GameManager.Instance.DeclineSideShow();
            transform.parent.parent.GetComponent<GameplayManager>().RemoveSideShowPanel();
        }
    }

    void OnCloseAnimCompletion()
    {
        Destroy(gameObject);
    }
}
