/*
 * Makes the three info tab buttons act as a radio group. Clicking an inactive tab turns it on and
 * tells the parent info panel to show the matching section. It then switches the other two sibling
 * tabs off, and each button swaps its On and Off textures to match its state.
 */
using UnityEngine;

public class InfoActionCtrl : MonoBehaviour {

    public bool isOn;
    void Start()
    {
        UpdateState();
    }

    void OnClick()
    {
        // A click on the tab that is already on does nothing, so the panel is not reset or logged
        // twice.
        if(isOn)
        {
            return;
        }
        isOn = !isOn;
        transform.parent.GetComponent<InfoPanelCtrl>().OnAction(name);
        if (name == "TableInfoBtn")
        {
            transform.parent.Find("HandRankingBtn").GetComponent<InfoActionCtrl>().isOn = false;
            transform.parent.Find("HandRankingBtn").GetComponent<InfoActionCtrl>().UpdateState();

            transform.parent.Find("HowToPlayBtn").GetComponent<InfoActionCtrl>().isOn = false;
            transform.parent.Find("HowToPlayBtn").GetComponent<InfoActionCtrl>().UpdateState();
        }
        else if(name == "HandRankingBtn")
        {
            transform.parent.Find("TableInfoBtn").GetComponent<InfoActionCtrl>().isOn = false;
            transform.parent.Find("TableInfoBtn").GetComponent<InfoActionCtrl>().UpdateState();

            transform.parent.Find("HowToPlayBtn").GetComponent<InfoActionCtrl>().isOn = false;
            transform.parent.Find("HowToPlayBtn").GetComponent<InfoActionCtrl>().UpdateState();
        }
        else if(name == "HowToPlayBtn")
        {
            transform.parent.Find("HandRankingBtn").GetComponent<InfoActionCtrl>().isOn = false;
            transform.parent.Find("HandRankingBtn").GetComponent<InfoActionCtrl>().UpdateState();

            transform.parent.Find("TableInfoBtn").GetComponent<InfoActionCtrl>().isOn = false;
            transform.parent.Find("TableInfoBtn").GetComponent<InfoActionCtrl>().UpdateState();
        }
        // This button is refreshed last, after its siblings, so its texture shows the on state set
        // above.
        UpdateState();
    }

    public void UpdateState()
    {
        // Exactly one of the two child textures is active, chosen by isOn.
        if(isOn)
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
