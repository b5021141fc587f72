/*
 * Fills one locked card cell in the achievement grid from a TpAchievement and reports taps on it
 * to Google Analytics and GameAnalytics. UpdateWithData must run before any click, because OnClick
 * reads the stored achievement's id. The pose sprite is tinted and named from the value plus the
 * suit. The suit icon is picked from the suit letter, and the value label shows face letters for
 * 11 to 14.
 */
using UnityEngine;
public class AchieLockedStateCtrl : MonoBehaviour
{
	TpAchievement TpAchievementData;
	// Use this for initialization
	void Start ()
    {

	}

    void OnClick()
    {
        // The event label is the achievement id followed by " Locked", and both analytics services
        // record the same click.
        GameManager.Instance.GoogleAnalytics.LogEvent("AchievementsPanel", "AchievementsActions", TpAchievementData.id + " Locked", 0);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AchievementsPanel:"+ TpAchievementData.id + " Locked");
    }
    public void UpdateWithData(TpAchievement data)
    {
        TpAchievementData = data;
        transform.Find("Pose").GetComponent<UISprite>().color = new Color(0.92f,0.37f,0.47f);
        // The sprite name is the value, then the suit letter, then "s": value "14" with suit "H"
        // gives "14Hs".
        transform.Find("Pose").GetComponent<UISprite>().spriteName = TpAchievementData.card_value + TpAchievementData.card_type + "s";
        // Suit letters other than C, H, S and D leave the CardType sprite as it was.
        switch (TpAchievementData.card_type)
        {
            case "C":
                transform.Find("CardType").GetComponent<UISprite>().spriteName = "Club";
                break;
            case "H":
                transform.Find("CardType").GetComponent<UISprite>().spriteName = "Heart";
                break;
            case "S":
                transform.Find("CardType").GetComponent<UISprite>().spriteName = "Spade";
                break;
            case "D":
                transform.Find("CardType").GetComponent<UISprite>().spriteName = "Diamond";
                break;
        }
        // Values 11 to 14 become J, Q, K and A; any other value, such as "7", is shown as stored.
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
}
