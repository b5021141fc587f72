/*
 * Info panel for the current table. On start it fills the table info section from the game
 * manager's table data, upper-cases the how-to-play text, turns on sound if the player allows it
 * and logs the screen. OnAction, called by the tab buttons, hides all three sections, shows the
 * one named by the button and logs which was opened. Closing destroys the panel and logs the
 * return to the table screen.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class InfoPanelCtrl : MonoBehaviour {
	
	void Start () {
        // The mode image is loaded from Resources under InfoMode by the table's variation; if no
        // asset has that name, the as-cast gives null and no texture is shown.
        transform.Find("TableInfoCont/ModeTypeTexture").GetComponent<UITexture>().mainTexture = Resources.Load("InfoMode/" + GameManager.Instance.table.variation) as Texture;
        // The n0 format adds group separators and drops decimals, so 1500 shows as 1,500 under an
        // English culture.
        transform.Find("TableInfoCont/BootValLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.table.bootAmount);
        transform.Find("TableInfoCont/BlindValLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.table.blindLimit);

        // A zero or negative chaal limit means no cap and is shown as NO LIMIT; the pot limit
        // below follows the same rule.
        if(GameManager.Instance.table.chaalLimit <= 0)
        {
            transform.Find("TableInfoCont/ChaalValLabel").GetComponent<UILabel>().text = "NO LIMIT";
        }
        else
        {
            transform.Find("TableInfoCont/ChaalValLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.table.chaalLimit);
        }
        
        if(GameManager.Instance.table.potLimit <= 0)
        {
            transform.Find("TableInfoCont/PotValLabel").GetComponent<UILabel>().text = "NO LIMIT";
        }
        else
        {
            transform.Find("TableInfoCont/PotValLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.table.potLimit);
        }
        

        transform.Find("TableIdForTesting").GetComponent<UILabel>().text = "TABLE ID " + GameManager.Instance.table.id;

        transform.Find("HowToPlayCont/HandRankingPanel/HowToPlayDetail").GetComponent<UILabel>().text = transform.Find("HowToPlayCont/HandRankingPanel/HowToPlayDetail").GetComponent<UILabel>().text.ToUpper();
        if (GameManager.Instance.player.prefrences.soundOn)
        {
            transform.GetComponent<AudioSource>().enabled = true;
        }
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("GameInfoPanel"));
        GameAnalytics.NewDesignEvent("Panel:GameInfoPanel");
    }

    public void OnAction(string actionName)
    {
        // All three sections are hidden first, so an unknown action name leaves none of them
        // shown.
        transform.Find("TableInfoCont").gameObject.SetActive(false);
        transform.Find("HandRankingCont").gameObject.SetActive(false);
        transform.Find("HowToPlayCont").gameObject.SetActive(false);

        switch (actionName)
        {
            case "TableInfoBtn":
                transform.Find("TableInfoCont").gameObject.SetActive(true);
                GameManager.Instance.GoogleAnalytics.LogEvent("InfoPanel", "InfoActions", "TableInfoOpened", 0);
                GameAnalytics.NewDesignEvent("GameInfoPanel:InfoActions:TableInfoOpened");
                break;
            case "HandRankingBtn":
                transform.Find("HandRankingCont").gameObject.SetActive(true);
                GameManager.Instance.GoogleAnalytics.LogEvent("InfoPanel", "InfoActions", "HandRankOpened", 0);
                GameAnalytics.NewDesignEvent("GameInfoPanel:InfoActions:HandRankOpened");
                break;
            case "HowToPlayBtn":
                transform.Find("HowToPlayCont").gameObject.SetActive(true);
                GameManager.Instance.GoogleAnalytics.LogEvent("InfoPanel", "InfoActions", "GameRulesOpened", 0);
                GameAnalytics.NewDesignEvent("GameInfoPanel:InfoActions:GameRulesOpened");
                break;
        }
    }

    void OnCloseAnimCompletion()
    {
        Destroy(gameObject);
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("TableScreen"));
        GameAnalytics.NewDesignEvent("Screen:TableScreen");

    }
}
