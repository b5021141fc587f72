/*
 * Handles clicks on dealer buttons: the TipBtn object logs a tip event to both analytics services
 * and tips the dealer, while any other object opens the dealer panel through its parent's
 * GameplayManager.
 */
using UnityEngine;

public class OnDealerSelection : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        if (gameObject.name == "TipBtn")
        {
            Debug.Log("Tip btn selection");
            GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen", "TableActions", GameManager.Instance.table.dealerId + " Tipped", 0);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:" + GameManager.Instance.table.dealerId + " Tipped");
            GameManager.Instance.TipDealer();
        }
        else
        {
            Debug.Log("Dealer selection");
            transform.parent.GetComponent<GameplayManager>().AddDealerPanel();
        }
    }
}
