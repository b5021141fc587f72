/*
 * Fills the change-avatar panel's scroller with one avatar cell per choice when the panel starts,
 * then logs the panel view. A Facebook avatar comes first when the player has a usable Facebook
 * id, followed by ten built-in avatars with ids 1 to 10. Each cell is named after its id.
 * OnCloseAnimCompletion logs the return to the lobby and destroys the panel.
 */
using UnityEngine;

public class AvatarPanelCtrl : MonoBehaviour
{
    public GameObject SingleAvatarPrefab;
	// Use this for initialization
	void Start ()
    {
        AddAvatars();
        if (GameManager.Instance.player.prefrences.soundOn)
        {
            GetComponent<AudioSource>().enabled = true;
        }
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("ChangeAvatarPanel"));
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Panel:ChangeAvatarPanel");
    }
    void AddAvatars()
    {
        float startX = -528;
        float startY = 0;
        Debug.Log("FB_ID:: " + GameManager.Instance.player.fbId);
        // The id must be non-null and must not be the literal text "null".
        if ((GameManager.Instance.player.fbId != null) && (!GameManager.Instance.player.fbId.Equals("null")))
        {
            Debug.Log("FB_ID22:: " + GameManager.Instance.player.fbId);
            GameObject Go = NGUITools.AddChild(transform.Find("AvatarScrollPanel").gameObject, SingleAvatarPrefab);
            Go.transform.localPosition = new Vector3(startX, startY, -7);
            Go.name = "Avatar" + GameManager.Instance.player.fbId;
            Go.GetComponent<SingleAvatarCtrl>().UpdateFbAvatar(GameManager.Instance.player.fbId);
            // Cells are 200 apart. With a Facebook cell, the built-ins run from x -328 to 1472;
            // without one, they run from -528 to 1272.
            startX += 200;
        }
        for (int i = 1; i <= 10; i++)
        {
            GameObject Go = NGUITools.AddChild(transform.Find("AvatarScrollPanel").gameObject, SingleAvatarPrefab);
            Go.transform.localPosition = new Vector3(startX, startY, -7);
            Go.name = "Avatar" + i.ToString();
            Go.GetComponent<SingleAvatarCtrl>().UpdateAvatar(i.ToString());
            startX += 200;
        }
    }
    void OnCloseAnimCompletion()
    {
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LobbyScreen"));
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:LobbyScreen");
        Destroy(gameObject);
    }
}
