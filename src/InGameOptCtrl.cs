/*
 * When "CloseBtnTexture" is clicked, logs the close to both analytics services and asks the
 * GameplayManager two levels up to remove the in-game achievement popup.
 */
using UnityEngine;

public class InGameOptCtrl : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
	}
	
    void OnClick()
    {
        if (name == "CloseBtnTexture")
        {
            GameManager.Instance.GoogleAnalytics.LogEvent("SnapChatPopup", "SnapChatActions", "CloseSnapChatSelected", 0);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SnapChatPopup:CloseSnapChatSelected");
            transform.parent.parent.GetComponent<GameplayManager>().RemoveInGameAchievementPopup();
        }
    }
}
