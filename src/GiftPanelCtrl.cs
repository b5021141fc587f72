/*
 * Gift panel that turns on its sound if the player has sound enabled and logs itself to both
 * analytics services. It passes each chosen gift to the game manager for the stored recipient and
 * destroys itself on close.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GiftPanelCtrl : MonoBehaviour {

    public string SendGiftTo = string.Empty;

    void Start()
    {
        if(GameManager.Instance.player.prefrences.soundOn)
        {
            transform.GetComponent<AudioSource>().enabled = true;
        }
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("GiftPanel"));
        GameAnalytics.NewDesignEvent("Panel:GiftPanel");
    }

    public void SendGift(string giftId)
    {
        GameManager.Instance.SendGift(SendGiftTo, giftId);
    }

    void OnCloseAnimCompletion()
    {
        Destroy(gameObject);
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("TableScreen"));
        GameAnalytics.NewDesignEvent("Screen:TableScreen");
    }

}
