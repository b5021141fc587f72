/*
 * Handles the buttons of the achievement detail popup, choosing the action from the clicked
 * object's name. Close destroys the popup, which is found two levels up. Each share button logs
 * the click to both analytics services and calls OnSharingSelection on the same popup with "fb",
 * "twitter" or "whatsapp". Any name other than these four does nothing.
 */
using UnityEngine;
public class AchievementDetailOtpCtrl : MonoBehaviour
{
    // Use this for initialization
    void Start () {
		
	}

    void OnClick()
    {
        switch (name)
        {
            // The popup root two parents up is the object that carries AchievementDetailCtrl, so
            // destroying it removes the whole popup.
            case "CloseBtn": Destroy(transform.parent.parent.gameObject);
                break;
            case "FbBtn": GameManager.Instance.GoogleAnalytics.LogEvent("AchievementsPanel", "AchievementActions", "FbShareClicked", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AchievementsPanel:AchievementActions:FbShareClicked");
                transform.parent.parent.GetComponent<AchievementDetailCtrl>().OnSharingSelection("fb");
                break;
            case "TwitterBtn": GameManager.Instance.GoogleAnalytics.LogEvent("AchievementsPanel", "AchievementActions", "TwitterShareClicked", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AchievementsPanel:AchievementActions:TwitterShareClicked");
                transform.parent.parent.GetComponent<AchievementDetailCtrl>().OnSharingSelection("twitter");
                break;
            case "WhatsAppBtn":
                GameManager.Instance.GoogleAnalytics.LogEvent("AchievementsPanel", "AchievementActions", "WhatsappShareClicked", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AchievementsPanel:AchievementActions:WhatsappShareClicked");
                transform.parent.parent.GetComponent<AchievementDetailCtrl>().OnSharingSelection("whatsapp");
                break;
        }
    }
}
