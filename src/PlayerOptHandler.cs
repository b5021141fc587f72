/*
 * Clicking a player's gift sprite or icon opens the gift panel for that player's tpId through the
 * GameplayManager further up the hierarchy.
 */
using UnityEngine;

public class PlayerOptHandler : MonoBehaviour {

	void Start () {
	}

    void OnClick()
    {
        if (name.Equals("GiftSprite") || name.Equals("GiftIcon"))
        {
            string TpId = transform.parent.parent.parent.GetComponent<PlayerCtrl>().PlayerData.tpId;
            transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager>().AddGiftPanel(TpId);
        }
    }
}
