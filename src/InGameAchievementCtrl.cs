/*
 * Shows an in-game achievement popup with a random picture and the achievement's message. A tap
 * opens the full detail panel through GameplayManager, and OnCloseAnimCompletion destroys the
 * popup.
 */
using UnityEngine;
public class InGameAchievementCtrl : MonoBehaviour
{
    TpAchievement AchievementData;
    // Use this for initialization
    void Start ()
    {
		
	}
    public void UpdateSnapChat(TpAchievement data)
    {
        AchievementData = data;
        // The integer form of Random.Range excludes its upper bound, so the picture is one of
        // "SnapChat/1" to "SnapChat/5".
        int RandomNum = Random.Range(1, 6);
        transform.Find("PoseTexture").GetComponent<UITexture>().mainTexture = Resources.Load("SnapChat/" + RandomNum) as Texture;
        transform.Find("Msg").GetComponent<UILabel>().text = AchievementData.snap_msg.ToUpper();
    }
    void OnClick()
    {
        GameManager.Instance.GoogleAnalytics.LogEvent("SnapChatPopup", "SnapChatActions", AchievementData.id + " Opened", 0);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SnapChatPopup:" + AchievementData.id + " Opened");
        // The GameplayManager is expected on the popup's direct parent.
        transform.parent.GetComponent<GameplayManager>().AddAchievementDetailedPanel(AchievementData);
    }

    void OnCloseAnimCompletion()
    {
        Destroy(gameObject);
    }
}
