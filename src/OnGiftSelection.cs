/*
 * Gift item button whose number comes from its name, so Item3 reads entry 2 of TpGiftsList for its
 * price label and sprite.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class OnGiftSelection : MonoBehaviour {

    TpGift GiftData;
	void Start () {
        int index = int.Parse(name.Replace("Item", string.Empty));
        GiftData = GameManager.Instance.TpGiftsList[index - 1];
        transform.Find("RsLabel").GetComponent<UILabel>().text = GiftData.cost;
        transform.Find("GiftSprite").GetComponent<UISprite>().spriteName = GiftData.id;
	}

    void OnClick()
    {
        GameManager.Instance.GoogleAnalytics.LogEvent("GiftPanel", "GiftActions", GiftData.name + " Clicked", 0);
        GameAnalytics.NewDesignEvent("GiftPanel:GiftActions:" + GiftData.name + " Clicked");
        // The value sent is that name number as a string, such as "3" for Item3.
        transform.parent.parent.parent.GetComponent<GiftPanelCtrl>().SendGift(name.Replace("Item", string.Empty));
    }
}
