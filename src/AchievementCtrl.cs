/*
 * Runs the achievements panel. After a short delay it shows a preloader and asks GameManager for
 * the achievement list. AddItemsInScroller then hides the preloader and lays out the player's
 * achievements as a grid of locked and unlocked cells, 4 rows by 13 columns. A tap on an unlocked
 * cell comes back through AddAchievementDetailedPanel, which spawns a detail popup.
 * OnCloseAnimCompletion logs a return to the lobby and destroys the panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class AchievementCtrl : MonoBehaviour
{

    public GameObject LockedState;
    public GameObject UnLockedState;
    public GameObject AchievementDetailedPrefab;
    GameObject AchievementDetailedPanel;
    // Use this for initialization
    void Start ()
    {
        // Invoke calls the method by its name as a string, so renaming GetRealData stops this
        // delayed call from finding it.
        Invoke("GetRealData",0.5f);
        if (GameManager.Instance.player.prefrences.soundOn)
        {
            GetComponent<AudioSource>().enabled = true;
        }
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("AchievementsPanel"));
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Panel:AchievementsPanel");
    }
    void GetRealData()
    {
        transform.Find("PreloaderTexture").gameObject.SetActive(true);
        GameManager.Instance.GetAchievementList();
    }
    public void AddAchievementDetailedPanel(TpAchievement data)
    {
        GameObject Go = NGUITools.AddChild(gameObject, AchievementDetailedPrefab);
        // The popup sits at z -7, one unit below the grid cells' z of -6.
        Go.transform.localPosition = new Vector3(0, 0, -7);
        // UpdateCardDetails runs right after creation, before the popup's own Start, which then
        // shrinks its content to zero scale.
        Go.GetComponent<AchievementDetailCtrl>().UpdateCardDetails(data);
    }
    public void AddItemsInScroller()
    {
        transform.Find("PreloaderTexture").gameObject.SetActive(false);
        float startX = -540;
        float startY = 240;
        float middleX = 175;
        float middleY = 156;
        List<string> cardType = new List<string>();
        cardType.Add("C");
        cardType.Add("S");
        cardType.Add("H");
        cardType.Add("D");
        int unread = 0;

             
        // Sorting by achievement_order fixes which achievement lands in each slot. The loops read
        // 52 entries in a row, so the list must hold at least 52.
        List<TpAchievement> objsArray = GameManager.Instance.player.achievements.OrderBy(x => x.achievement_order).ToList();
        int count = 0;

        // Row i, column j uses entry i*13+j. X starts at -540 and steps by 175, so the last column
        // sits at 1560; the rows sit at y 240, 84, -72 and -228.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 13; j++)
            {
                GameObject Go;
                if(objsArray[count].is_unlocked)
                {
                    Go = NGUITools.AddChild(transform.Find("AchievementScroller").gameObject, UnLockedState);
                    Go.GetComponent<AchieUnlockedStateCtrl>().UpdateWithData(objsArray[count]);
                    if (!objsArray[count].is_notified)
                    {
                        unread++;
                    }
                }
                else
                {
                    Go = NGUITools.AddChild(transform.Find("AchievementScroller").gameObject, LockedState);
                    Go.GetComponent<AchieLockedStateCtrl>().UpdateWithData(objsArray[count]);
                }
                Go.transform.localPosition = new Vector3(startX, startY, -6);
                startX += middleX;
                count++;
            }
            startX = -540;
            startY -= middleY;
        }
    }
    void OnCloseAnimCompletion()
    {
        
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LobbyScreen"));
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:LobbyScreen");
        Destroy(gameObject);
    }
}
