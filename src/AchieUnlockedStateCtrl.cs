/*
 * Fills one unlocked card cell. When the cell is tapped, it marks an unnotified achievement as
 * read through GameManager.MarkAchievementRead and opens the detail panel. The click subscribes to
 * GameManager.onMarkAchievementSuccess. The handler removes itself, sets is_notified and lowers
 * the player's unread count, so the count falls only after the success callback arrives.
 */
using UnityEngine;
public class AchieUnlockedStateCtrl : MonoBehaviour
{
    TpAchievement TpAchievementData;
    // Use this for initialization
    void Start ()
    {
		
	}
	
    public void UpdateWithData(TpAchievement data)
    {
        TpAchievementData = data;
        // Unlocked cells use the small sprite, named value, suit and "_small", for example
        // "12S_small".
        transform.Find("PoseSprite").GetComponent<UISprite>().spriteName = TpAchievementData.card_value + TpAchievementData.card_type + "_small";
        switch (TpAchievementData.card_type)
        {
            case "C":
                transform.Find("CardType").GetComponent<UISprite>().spriteName = "UnlockedClub";
                // Clubs and spades turn the value label black; hearts and diamonds keep the
                // label's existing colour.
                transform.Find("CardValue").GetComponent<UILabel>().color = Color.black;
                break;
            case "H":
                transform.Find("CardType").GetComponent<UISprite>().spriteName = "UnlockedHeart";
                break;
            case "S":
                transform.Find("CardType").GetComponent<UISprite>().spriteName = "UnlockedSpade";
                transform.Find("CardValue").GetComponent<UILabel>().color = Color.black;
                break;
            case "D":
                transform.Find("CardType").GetComponent<UISprite>().spriteName = "UnlockedDiamond";
                break;
        }
        switch (TpAchievementData.card_value)
        {
            case "11":
                transform.Find("CardValue").GetComponent<UILabel>().text = "J";
                break;
            case "12":
                transform.Find("CardValue").GetComponent<UILabel>().text = "Q";
                break;
            case "13":
                transform.Find("CardValue").GetComponent<UILabel>().text = "K";
                break;
            case "14":
                transform.Find("CardValue").GetComponent<UILabel>().text = "A";
                break;
            default: transform.Find("CardValue").GetComponent<UILabel>().text = TpAchievementData.card_value;
                break;
        }
    }
    void OnClick()
    {
        Debug.Log("**** this.TpAchievementData.is_notified " + TpAchievementData.is_notified);
        if (!TpAchievementData.is_notified)
        {
            // Removing the handler before adding it keeps it subscribed only once, even if the
            // cell is tapped again before success arrives.
            GameManager.Instance.onMarkAchievementSuccess -= OnMarkAchievementSuccess;
            GameManager.Instance.onMarkAchievementSuccess += OnMarkAchievementSuccess;
            // The key passed is the value followed by the suit, for example "12S".
            GameManager.Instance.MarkAchievementRead(TpAchievementData.card_value + TpAchievementData.card_type);
        }

        // The detail panel opens on every tap, read or not; the AchievementCtrl is expected two
        // levels up, on the panel that holds the scroller.
        transform.parent.parent.GetComponent<AchievementCtrl>().AddAchievementDetailedPanel(TpAchievementData);

    }
    void OnMarkAchievementSuccess()
    {
        Debug.Log("OnMarkAchievementSuccess::");
        // Unsubscribing here means the handler runs once per mark request.
        GameManager.Instance.onMarkAchievementSuccess -= OnMarkAchievementSuccess;
        TpAchievementData.is_notified = true;
        GameManager.Instance.player.UnreadAchievements--;
    }
}
