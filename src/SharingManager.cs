/*
 * Builds and sends invitations and brag posts to Facebook, WhatsApp and Twitter, and reports
 * results to listeners through two events that carry string codes. Each public entry point stores
 * any achievement or level details, records in executeMethod the name of the private method that
 * will post, and asks the game server for a share link through _getInviteLink. When the server
 * answers, _getInviteLinkSuccess saves the returned link, picture and key, then runs the recorded
 * method by name through Unity's Invoke. If the request fails, the name is cleared and the fail
 * event fires instead. Message texts come from templates in GameManager.Instance.config, with
 * placeholders filled from the player, level or achievement.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

public class SharingManager : MonoBehaviour
{
    /// <summary>
    /// Handler signature for onSharingSuccess; the argument is a status code such as
    /// "FB_APP_REQUEST_SUCCESS" rather than data returned by the platform.
    /// </summary>
    public delegate void ON_SHARING_SUCCESS(string resultData);
    /// <summary>
    /// Handler signature for onSharingFail; the argument is a status code such as
    /// "FB_NOT_LOGGED_IN", "FB_APP_REQUEST_CANCELLED" or "INVITE_LINK_FAIL".
    /// </summary>
    public delegate void ON_SHARING_FAIL(string resultData);

    public enum SharingPlatforms
    {
        Facebook,
        WhatsApp,
        Twitter
    }

    /// <summary>
    /// Holds the achievement to share between ShareAchievement and the posting method that runs
    /// after the link request. It is a struct field, so the assignments and reset() calls below
    /// change this field in place.
    /// </summary>
    private AchSharingDetails achSharingDetails;
    private LvlSharingDetails lvlSharingDetails;
    /// <summary>
    /// Share link placed in every message. It starts as the constructor's baseUrl and is replaced
    /// by the "uri" value of each successful link response.
    /// </summary>
    private string inviteUri = string.Empty;
    private string fbInvitePicUri = string.Empty;
    /// <summary>
    /// Key returned with the share link; it is sent back to the server when a Facebook table invite
    /// is logged.
    /// </summary>
    private string inviteKey = string.Empty;

    public event SharingManager.ON_SHARING_SUCCESS onSharingSuccess;
    public event SharingManager.ON_SHARING_FAIL onSharingFail;

    /// <summary>
    /// The link request currently in flight. Its success and fail handlers unsubscribe through this
    /// field, so a new request replaces the old one.
    /// </summary>
    private WebApiHandler webApi;
    /// <summary>
    /// Name of the private method to run once the share link arrives. It is empty when nothing is
    /// queued, and a second call made before the first response replaces the queued name.
    /// </summary>
    private string executeMethod = string.Empty;

    public SharingManager(string baseUrl = "")
    {
        inviteUri = baseUrl;
    }
    /// <summary>
    /// Queues the platform's game-invite method and requests a link with cue "invite"; the actual
    /// posting happens only after the server responds.
    /// </summary>
    public void InviteToGame(SharingPlatforms platform)
    {
        Debug.Log("++InviteToGame:: " + platform);

        if (platform.Equals(SharingPlatforms.Facebook))
        {
            executeMethod = "_fbInviteToGame";
            _getInviteLink(SharingPlatforms.Facebook.ToString(), "invite");
        }
        else if (platform.Equals(SharingPlatforms.WhatsApp))
        {
            executeMethod = "_whatsAppInviteToGame";
            _getInviteLink(SharingPlatforms.WhatsApp.ToString(), "invite");
        }
        else if (platform.Equals(SharingPlatforms.Twitter))
        {
            executeMethod = "_twitterInviteToGame";
            _getInviteLink(SharingPlatforms.Twitter.ToString(), "invite");
        }
    }

    /// <summary>
    /// Runs only after a link response. When the player is not logged in to Facebook, it raises the
    /// fail event and sends nothing.
    /// </summary>
    private void _fbInviteToGame()
    {
        if (FB.IsLoggedIn)
        {
            FB.AppRequest("Come and play a hand of Indian Poker with Royal Card Club!", null, null, null, null, null, "Royal Card Club", _fbInviteToGameCallback);
        }
        else
        {
            if (this.onSharingFail != null)
            {
                this.onSharingFail("FB_NOT_LOGGED_IN");
            }
        }
    }

    /// <summary>
    /// A request counts as failed when the SDK reports an error or the raw result has a "cancelled"
    /// entry; otherwise it succeeds, and game invites are only logged, not reported to the server.
    /// </summary>
    private void _fbInviteToGameCallback(IAppRequestResult result)
    {
        JSONNode jsonNode = JSON.Parse(result.RawResult);
        if (!string.IsNullOrEmpty(result.Error) || jsonNode["cancelled"] != null)
        {
            Debug.Log("-- action cancelled");

            if (this.onSharingFail != null)
            {
                this.onSharingFail("FB_APP_REQUEST_CANCELLED");
            }
        }
        else
        {
            Debug.Log("_fbInviteToGameCallback:: " + result.RawResult);

            if (this.onSharingSuccess != null)
            {
                this.onSharingSuccess("FB_APP_REQUEST_SUCCESS");
            }
        }
    }

    /// <summary>
    /// Reports a completed Facebook table invite to the server with the player token, invite key
    /// and table id. The server's answer is only written to the log.
    /// </summary>
    private void _logFbInviteResponse(string requestType, string response)
    {
        JSONObject inviteData = new JSONObject();
        inviteData.AddField("token", GameManager.Instance.player.tpToken);
        // Double quotes in the raw SDK response are turned into single quotes before the text
        // becomes a JSON field value.
        inviteData.AddField("to", response.Replace('"', '\''));
        inviteData.AddField("type", requestType);
        inviteData.AddField("invite_key", inviteKey);
        inviteData.AddField("table_id", GameManager.Instance.table.id);

        WebApiHandler webApi = new WebApiHandler("https://g.cardclub.example/account/fb_invites", inviteData.Print(false));
        webApi.onSuccess += this._onLogFbInviteResponseSuccess;
        webApi.onFail += this._onLogFbInviteResponseFail;

        this.StartCoroutine(webApi.ApiCall());
    }

    private void _onLogFbInviteResponseSuccess(string resultData)
    {
        Debug.Log("OnFbInviteSuccess " + resultData);
    }

    private void _onLogFbInviteResponseFail(string resultData)
    {
        Debug.Log("OnFbInviteFail " + resultData);
    }

    /// <summary>
    /// Success is raised as soon as the message is handed to WhatsApp, with no confirmation that it
    /// was sent.
    /// </summary>
    private void _whatsAppInviteToGame()
    {
        string message = GameManager.Instance.config.inv_game + " " + inviteUri + " " + GameManager.Instance.config.app_tag;
        _postOnWhatsApp(message);

        if (this.onSharingSuccess != null)
        {
            this.onSharingSuccess("WHATSAPP_INVITE_SUCCESS");
        }
    }

    /// <summary>
    /// As with WhatsApp, success fires once the share page is opened, whatever the user then does.
    /// </summary>
    private void _twitterInviteToGame()
    {
        string message = GameManager.Instance.config.inv_game + " " + inviteUri + " " + GameManager.Instance.config.app_tag;
        _postOnTwitter(message);

        if (this.onSharingSuccess != null)
        {
            this.onSharingSuccess("TWITTER_INVITE_SUCCESS");
        }
    }

    /// <summary>
    /// Same flow as InviteToGame, with cue "table" and the table id included in the link request.
    /// </summary>
    public void InviteToTable(SharingPlatforms platform, string tableId)
    {
        if (platform.Equals(SharingPlatforms.Facebook))
        {
            executeMethod = "_fbInviteToTable";
            _getInviteLink(SharingPlatforms.Facebook.ToString(), "table", tableId);
        }
        else if (platform.Equals(SharingPlatforms.WhatsApp))
        {
            executeMethod = "_whatsAppInviteToTable";
            _getInviteLink(SharingPlatforms.WhatsApp.ToString(), "table", tableId);
        }
        else if (platform.Equals(SharingPlatforms.Twitter))
        {
            executeMethod = "_twitterInviteToTable";
            _getInviteLink(SharingPlatforms.Twitter.ToString(), "table", tableId);
        }
    }

    private void _fbInviteToTable()
    {
        if (FB.IsLoggedIn)
        {
            // The same message is built twice, once for the log and once for the request.
            Debug.Log("sending app request:: " + GameManager.Instance.config.inv_tbl_fb.Replace("%PLAYER%", GameManager.Instance.player.name) + " " + GameManager.Instance.config.app_tag);
            string _msg = GameManager.Instance.config.inv_tbl_fb.Replace("%PLAYER%", GameManager.Instance.player.name) + " " + GameManager.Instance.config.app_tag;
            // The "app_users" filter asks the Facebook SDK to offer only friends who already use
            // the app.
            List<object> filters = new List<object>();
            filters.Add("app_users");
            // The escaped share link is passed as the request's data payload, and the message as
            // its text.
            FB.AppRequest(_msg, null, filters, null, null, WWW.EscapeURL(inviteUri), "Royal Card Club", _fbInviteToTableCallback);
        }
        else
        {
            if (this.onSharingFail != null)
            {
                this.onSharingFail("FB_NOT_LOGGED_IN");
            }
        }
    }

    void _fbInviteToTableCallback(IAppRequestResult result)
    {
        JSONNode jsonNode = JSON.Parse(result.RawResult);
        if (!string.IsNullOrEmpty(result.Error) || jsonNode["cancelled"] != null)
        {
            Debug.Log("-- action cancelled");

            if (this.onSharingFail != null)
            {
                this.onSharingFail("FB_APP_REQUEST_CANCELLED");
            }
        }
        else
        {
            // Only table invites are logged to the server, using the raw SDK response as the
            // recipient list.
            _logFbInviteResponse("table", result.RawResult);

            if (this.onSharingSuccess != null)
            {
                this.onSharingSuccess("FB_APP_REQUEST_SUCCESS");
            }
        }
    }

    /// <summary>
    /// Uses the general table template unless the gameplay screen is open and the current table is
    /// private, in which case the private-table template is used. No success event is raised here.
    /// </summary>
    private void _whatsAppInviteToTable()
    {
        string message = GameManager.Instance.config.inv_tbl_gn + " " + inviteUri + " " + GameManager.Instance.config.app_tag;

        if (GameObject.Find("GameplayScreen(Clone)") != null && GameManager.Instance.table.is_private_table)
        {
            message = GameManager.Instance.config.inv_tbl_pv + " " + inviteUri + " " + GameManager.Instance.config.app_tag;
        }

        _postOnWhatsApp(message);
    }

    private void _twitterInviteToTable()
    {
        string message = GameManager.Instance.config.inv_tbl_gn + " " + inviteUri + " " + GameManager.Instance.config.app_tag;

        if (GameObject.Find("GameplayScreen(Clone)") != null && GameManager.Instance.table.is_private_table)
        {
            message = GameManager.Instance.config.inv_tbl_pv + " " + inviteUri + " " + GameManager.Instance.config.app_tag;
        }
        _postOnTwitter(message);
    }

    /// <summary>
    /// Stores the achievement details first so they still exist when the queued posting method runs
    /// after the link response.
    /// </summary>
    public void ShareAchievement(SharingPlatforms platform, string card_type, string card_value, string achievement_name, string achievement_txt)
    {
        if (achSharingDetails.Equals(null))
            this.achSharingDetails = new AchSharingDetails();

        this.achSharingDetails.AchCardType = card_type;
        this.achSharingDetails.AchCardVal = card_value;
        this.achSharingDetails.AchName = achievement_name;
        this.achSharingDetails.AchTxt = achievement_txt;


        if (platform.Equals(SharingPlatforms.Facebook))
        {
            executeMethod = "_fbShareAchievement";
            _getInviteLink(SharingPlatforms.Facebook.ToString(), "achievement");
        }
        else if (platform.Equals(SharingPlatforms.WhatsApp))
        {
            executeMethod = "_whatsAppShareAchievement";
            _getInviteLink(SharingPlatforms.WhatsApp.ToString(), "achievement");
        }
        else if (platform.Equals(SharingPlatforms.Twitter))
        {
            executeMethod = "_twitterShareAchievement";
            _getInviteLink(SharingPlatforms.Twitter.ToString(), "achievement");
        }
    }

    private void _fbShareAchievement()
    {
        // The image path comes from the ach_img template, with "%CARD%" replaced by the card value
        // followed by the card type. For example, value "10" and type "h" give "10h", and the
        // result is prefixed by app_url.
        string imageUrl = GameManager.Instance.config.app_url + GameManager.Instance.config.ach_img.Replace("%CARD%", achSharingDetails.AchCardVal.ToString() + achSharingDetails.AchCardType);

        // new Uri throws if inviteUri or the image URL is not an absolute URI, so a failed or
        // empty link response stops the share here.
        FB.FeedShare(string.Empty, new Uri(inviteUri), GameManager.Instance.config.app_name,
            GameManager.Instance.config.brag_ach.Replace("%ACH_NAME%", achSharingDetails.AchName), achSharingDetails.AchTxt + " " + GameManager.Instance.config.app_tag,
            new Uri(imageUrl), string.Empty, _fbShareAchievementCallback);
    }

    /// <summary>
    /// Clears the stored achievement whatever the share result was; no success or fail event is
    /// raised for achievement shares.
    /// </summary>
    void _fbShareAchievementCallback(IShareResult result)
    {
        achSharingDetails.reset();
        Debug.Log("_fbShareAchievementCallback " + result.RawResult);

    }

    private void _whatsAppShareAchievement()
    {
        string imageUrl = GameManager.Instance.config.app_url + GameManager.Instance.config.ach_img.Replace("%CARD%", achSharingDetails.AchCardVal.ToString() + achSharingDetails.AchCardType);

        _postOnWhatsApp(GameManager.Instance.config.brag_ach.Replace("%ACH_NAME%", achSharingDetails.AchName) + " " + achSharingDetails.AchTxt + " " + imageUrl + " " + GameManager.Instance.config.app_tag + " " + inviteUri);
        // The details are cleared right after the hand-off, because the WhatsApp and Twitter paths
        // have no callback.
        achSharingDetails.reset();
    }

    private void _twitterShareAchievement()
    {
        string imageUrl = GameManager.Instance.config.app_url + GameManager.Instance.config.ach_img.Replace("%CARD%", achSharingDetails.AchCardVal.ToString() + achSharingDetails.AchCardType);
        _postOnTwitter(GameManager.Instance.config.brag_ach.Replace("%ACH_NAME%", achSharingDetails.AchName) + " " + achSharingDetails.AchTxt + " " + imageUrl + " " + GameManager.Instance.config.app_tag + " " + inviteUri);
        achSharingDetails.reset();
    }

    /// <summary>
    /// Chooses the level image before the link request. isStatic selects the lvl_imgs template,
    /// otherwise lvl_imga is used, with "%LVL%" replaced by the level. For example, level 7 becomes
    /// "7", prefixed by app_url.
    /// </summary>
    public void ShareLevelUp(SharingPlatforms platform, int level, bool isStatic, string msg)
    {
        if (lvlSharingDetails.Equals(null))
            this.lvlSharingDetails = new LvlSharingDetails();

        lvlSharingDetails.Lvl = level;
        lvlSharingDetails.IsStatic = isStatic;
        lvlSharingDetails.LvlTxt = msg;

        if (isStatic)
        {
            lvlSharingDetails.LvlImg = GameManager.Instance.config.app_url + GameManager.Instance.config.lvl_imgs.Replace("%LVL%", level.ToString());
        }
        else
        {
            lvlSharingDetails.LvlImg = GameManager.Instance.config.app_url + GameManager.Instance.config.lvl_imga.Replace("%LVL%", level.ToString());
        }

        if (platform.Equals(SharingPlatforms.Facebook))
        {
            executeMethod = "_fbShareLevelUp";
            _getInviteLink(SharingPlatforms.Facebook.ToString(), "levelup");
        }
        else if (platform.Equals(SharingPlatforms.WhatsApp))
        {
            executeMethod = "_whatsAppShareLevelUp";
            _getInviteLink(SharingPlatforms.WhatsApp.ToString(), "levelup");
        }
        else if (platform.Equals(SharingPlatforms.Twitter))
        {
            executeMethod = "_twitterShareLevelUp";
            _getInviteLink(SharingPlatforms.Twitter.ToString(), "levelup");
        }
    }

    private void _fbShareLevelUp()
    {
        // Shares the link with LvlTxt as the title, the filled brag_lvl template plus app_tag as
        // the description, and the prepared level image.
        FB.ShareLink(new Uri(inviteUri), lvlSharingDetails.LvlTxt, GameManager.Instance.config.brag_lvl.Replace("%LEVEL%", lvlSharingDetails.Lvl.ToString()) + " " + GameManager.Instance.config.app_tag, new Uri(lvlSharingDetails.LvlImg), _fbShareLevelUpCallback);
    }

    /// <summary>
    /// Reports success whether the user posted or cancelled, because the result is not inspected
    /// before the level details are cleared.
    /// </summary>
    private void _fbShareLevelUpCallback(IShareResult result)
    {
        lvlSharingDetails.reset();
        if (this.onSharingSuccess != null)
        {
            this.onSharingSuccess("FB_SHARE_LEVEL_UP_SUCCESS");
        }
    }

    private void _whatsAppShareLevelUp()
    {
        _postOnWhatsApp(lvlSharingDetails.LvlTxt + GameManager.Instance.config.brag_lvl.Replace("%LEVEL%", lvlSharingDetails.Lvl.ToString()) + " " + lvlSharingDetails.LvlImg + " " + GameManager.Instance.config.app_tag + " " + inviteUri);
    }

    private void _twitterShareLevelUp()
    {
        _postOnTwitter(lvlSharingDetails.LvlTxt + GameManager.Instance.config.brag_lvl.Replace("%LEVEL%", lvlSharingDetails.Lvl.ToString()) + " " + lvlSharingDetails.LvlImg + " " + GameManager.Instance.config.app_tag + " " + inviteUri);
    }

    /// <summary>
    /// Posts type (the platform name), cue, player token and table id to the server. Responses
    /// arrive later on the coroutine and are handled by the two handlers below.
    /// </summary>
    private void _getInviteLink(string type, string cue = "", string table_id = "")
    {
        JSONObject inviteData = new JSONObject();
        inviteData.AddField("type", type);
        inviteData.AddField("cue", cue);
        inviteData.AddField("token", GameManager.Instance.player.tpToken);
        inviteData.AddField("table_id", table_id);

        webApi = new WebApiHandler("https://g.cardclub.example/games/invite", inviteData.Print(false));
        webApi.onSuccess += _getInviteLinkSuccess;
        webApi.onFail += _getInviteLinkFail;
        this.StartCoroutine(webApi.ApiCall());
    }

    private void _getInviteLinkSuccess(string resultData)
    {
        // Unsubscribing first keeps a reused handler from firing these methods twice.
        webApi.onSuccess -= _getInviteLinkSuccess;
        webApi.onFail -= _getInviteLinkFail;

        JSONNode jsonData = JSON.Parse(resultData);
        // If the response does not parse, the earlier link, picture and key stay in place, and the
        // queued method still runs with them.
        if (jsonData != null)
        {
            this.inviteUri = jsonData["uri"];
            this.fbInvitePicUri = jsonData["pic"];
            this.inviteKey = jsonData["key"];
            Debug.Log("this.inviteUri:: " + inviteUri);
            Debug.Log("this.fbInvitePicUri:: " + fbInvitePicUri);
        }

        if (executeMethod.Length > 0)
        {
            // Invoke looks up the private method by name on this component and calls it after 0.1
            // seconds. The name is cleared immediately so a later response cannot run it again.
            this.Invoke(executeMethod, 0.1f);
            executeMethod = string.Empty;
        }

    }

    /// <summary>
    /// Drops the queued method so a later successful request cannot run it.
    /// </summary>
    private void _getInviteLinkFail(string resultData)
    {
        webApi.onSuccess -= _getInviteLinkSuccess;
        webApi.onFail -= _getInviteLinkFail;
        executeMethod = string.Empty;

        if (this.onSharingFail != null)
        {
            this.onSharingFail("INVITE_LINK_FAIL");
        }
    }

    /// <summary>
    /// Builds an Android ACTION_SEND intent with plain-text content, limits it to the WhatsApp
    /// package, and starts it from Unity's current activity.
    /// </summary>
    private void _postOnWhatsApp(string message)
    {
        string subject = "Royal Card Club";

        try
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("setPackage", "com.whatsapp");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

            // Unity exposes the running Android activity as the static field currentActivity of
            // its player class; the intent must be started from it.
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);

        }
        catch (System.Exception)
        {
            // Any exception, for example when not running on Android or when WhatsApp cannot
            // handle the intent, is only logged. No fail event is raised.
            Debug.Log("whatsapp://send?text=" + WWW.EscapeURL(message));

            Debug.Log("Sorry!! May be you do not have whatsapp installed");
        }
    }

    private void _postOnTwitter(string message)
    {
        // Opens Twitter's share page in the browser with the URL-escaped message as prefilled
        // text.
        Application.OpenURL("https://twitter.com/share?text=" + WWW.EscapeURL(message));
    }
}

/// <summary>
/// Per-share achievement data. The card value and card type are joined to fill the image template.
/// </summary>
public struct AchSharingDetails
{
    public string AchName;
    public string AchTxt;
    public string AchCardType;
    public string AchCardVal;

    public void reset()
    {
        AchTxt = string.Empty;
        AchCardType = string.Empty;
        AchCardVal = string.Empty;
        AchName = string.Empty;
    }
}

/// <summary>
/// Per-share level-up data. IsStatic selects which image template fills LvlImg.
/// </summary>
public struct LvlSharingDetails
{
    public int Lvl;
    public bool IsStatic;
    public string LvlTxt;
    public string LvlImg;

    /// <summary>
    /// Restores the defaults after a share, with IsStatic set to true rather than false.
    /// </summary>
    public void reset()
    {
        Lvl = 0;
        IsStatic = true;
        LvlTxt = string.Empty;
        LvlImg = string.Empty;
    }
}
