/*
 * Builds the achievement detail popup from one TpAchievement. It logs the opening, tints and fills
 * the pose sprite and texture, sets both value labels and both suit textures, and writes the
 * upper-cased name. Start shrinks the content to zero scale. Because the creator calls
 * UpdateCardDetails right after instantiating, the data is filled in before Start runs.
 * OnSharingSelection, called from the popup's share buttons, passes the stored card and messages
 * to GameManager.SocialShareAchievement, so it needs UpdateCardDetails to have run first.
 */
using UnityEngine;
using System;
public class AchievementDetailCtrl : MonoBehaviour
{
    TpAchievement TpAchievementData;
    // Use this for initialization
    void Start () {
        // Zero scale keeps the whole content invisible until something scales it back up.
        transform.Find("AchievementContain").transform.localScale = new Vector3(0, 0, 0);

    }

    /// <summary>
    /// The type defaults to "fb"; the shown buttons pass "fb", "twitter" or "whatsapp".
    /// </summary>
    public void OnSharingSelection(string type = "fb")
    {
        GameManager.Instance.SocialShareAchievement(type, TpAchievementData.card_type, TpAchievementData.card_value, TpAchievementData.name, TpAchievementData.snap_msg);
    }
    public void UpdateCardDetails(TpAchievement data)
    {
        TpAchievementData = data;
        GameManager.Instance.GoogleAnalytics.LogEvent("AchievementsPanel", "AchievementsActions", TpAchievementData.id + " Opened", 0);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AchievementsPanel:" + TpAchievementData.id + " Opened");
        transform.Find("AchievementContain/PlainPoseSprite").GetComponent<UISprite>().color = new Color(0.76f, 0, 0.17f);
        transform.Find("AchievementContain/PinkBoxTexture").GetComponent<UITexture>().color = new Color(0.76f, 0, 0.17f);
        // The plain sprite is named value then suit with no suffix, for example "13D", and the
        // pose texture is loaded from Resources at "Poses/13D". If no such asset exists,
        // Resources.Load returns null and mainTexture becomes null.
        transform.Find("AchievementContain/PlainPoseSprite").GetComponent<UISprite>().spriteName = TpAchievementData.card_value + TpAchievementData.card_type;
        transform.Find("AchievementContain/PoseTexture").GetComponent<UITexture>().mainTexture = Resources.Load("Poses/" + TpAchievementData.card_value + TpAchievementData.card_type) as Texture;
       
        // Both value labels get the same text: 11 to 14 become J, Q, K and A, and anything else is
        // shown as stored.
        switch (TpAchievementData.card_value)
        {
            case "11":
                transform.Find("AchievementContain/CardVal1").GetComponent<UILabel>().text = "J";
                transform.Find("AchievementContain/CardVal").GetComponent<UILabel>().text = "J";
                break;
            case "12":
                transform.Find("AchievementContain/CardVal1").GetComponent<UILabel>().text = "Q";
                transform.Find("AchievementContain/CardVal").GetComponent<UILabel>().text = "Q";
                break;
            case "13":
                transform.Find("AchievementContain/CardVal1").GetComponent<UILabel>().text = "K";
                transform.Find("AchievementContain/CardVal").GetComponent<UILabel>().text = "K";
                break;
            case "14":
                transform.Find("AchievementContain/CardVal1").GetComponent<UILabel>().text = "A";
                transform.Find("AchievementContain/CardVal").GetComponent<UILabel>().text = "A";
                break;
            default: {
                    transform.Find("AchievementContain/CardVal1").GetComponent<UILabel>().text = TpAchievementData.card_value;
                    transform.Find("AchievementContain/CardVal").GetComponent<UILabel>().text = TpAchievementData.card_value;
                }
                break;
        }
        // Suit textures come from Resources under "Suite/". Clubs and spades also turn both value
        // labels black, while hearts and diamonds keep their colour.
        switch (TpAchievementData.card_type)
        {
            case "C":
                transform.Find("AchievementContain/CardType1").GetComponent<UITexture>().mainTexture = Resources.Load("Suite/Club") as Texture;
                transform.Find("AchievementContain/CardType").GetComponent<UITexture>().mainTexture = Resources.Load("Suite/Club") as Texture;
                transform.Find("AchievementContain/CardVal1").GetComponent<UILabel>().color = Color.black;
                transform.Find("AchievementContain/CardVal").GetComponent<UILabel>().color = Color.black;
                break;
            case "H":
                transform.Find("AchievementContain/CardType1").GetComponent<UITexture>().mainTexture = Resources.Load("Suite/Heart") as Texture;
                transform.Find("AchievementContain/CardType").GetComponent<UITexture>().mainTexture = Resources.Load("Suite/Heart") as Texture;
                break;
            case "S":
                transform.Find("AchievementContain/CardType1").GetComponent<UITexture>().mainTexture = Resources.Load("Suite/Spade") as Texture;
                transform.Find("AchievementContain/CardType").GetComponent<UITexture>().mainTexture = Resources.Load("Suite/Spade") as Texture;
                transform.Find("AchievementContain/CardVal1").GetComponent<UILabel>().color = Color.black;
                transform.Find("AchievementContain/CardVal").GetComponent<UILabel>().color = Color.black;
                break;
            case "D":
                transform.Find("AchievementContain/CardType1").GetComponent<UITexture>().mainTexture = Resources.Load("Suite/Diamond") as Texture;
                transform.Find("AchievementContain/CardType").GetComponent<UITexture>().mainTexture = Resources.Load("Suite/Diamond") as Texture;
                break;
        }
        // Upper-casing makes the label show capitals whatever casing the stored name uses.
        transform.Find("AchievementContain/AchievementName").GetComponent<UILabel>().text = TpAchievementData.name.ToUpper();
        // Names of 13 characters or fewer move to (230, -15, 0). For example, an 11-letter name
        // moves, while a 14-letter name keeps its prefab position. The nine and the queen of
        // hearts never move, even with short names.
        if (TpAchievementData.name.Length <= 13)
        {
            if((TpAchievementData.card_type=="H") && (TpAchievementData.card_value == "9"))
            {
                
            }
            else if ((TpAchievementData.card_type == "H") && (TpAchievementData.card_value == "12"))
            {

            }
            else
                transform.Find("AchievementContain/AchievementName").transform.localPosition = new Vector3(230, -15, 0);
        }
    }
    
}
