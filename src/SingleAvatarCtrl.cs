/*
 * Drives one avatar cell, showing either a built-in avatar from Resources or the player's Facebook
 * picture. A tap logs the choice and sends the chosen id to GameManager.ChangePlayerAvatar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingleAvatarCtrl : MonoBehaviour
{
    private string AvatarId;
    // Use this for initialization
    void Start ()
    {
		
	}
    public void UpdateFbAvatar(string fbId)
    {
        AvatarId = fbId;

        // A cached Facebook texture is reused; otherwise the picture is downloaded from the
        // Facebook Graph API.
        if(GameManager.Instance.player.fb_texture != null)
        {
            transform.Find("AvatarTexture").GetComponent<UITexture>().mainTexture = GameManager.Instance.player.fb_texture;
        }
        else
        {
            StartCoroutine(GetFbPictureById(AvatarId));
        }
    }
    public void UpdateAvatar(string id)
    {
        AvatarId = id;
        transform.Find("AvatarTexture").GetComponent<UITexture>().mainTexture = Resources.Load("Avatar/" + AvatarId) as Texture;
    }
    void OnClick()
    {
        // Built-in ids are one or two characters long, so any id longer than four characters, such
        // as a Facebook id, is sent as "-1".
        if (AvatarId.Length > 4)
        {
            AvatarId = "-1";
        }
        GameManager.Instance.GoogleAnalytics.LogEvent("ChangeAvatarPanel", "ChangeAvatarActions", AvatarId + " AvatarChanged", 0);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ChangeAvatarPanel:" + AvatarId + " AvatarChanged");
        GameManager.Instance.ChangePlayerAvatar(AvatarId);
    }
    private IEnumerator GetFbPictureById(string fb_id)
    { 
        var url = "http://graph.facebook.com/" + fb_id + "/picture";
        WWW www = new WWW(url);
        yield return www;

        // The texture is set only when the request reports no error, and the request is disposed
        // either way.
        if (string.IsNullOrEmpty(www.error))
        {
            transform.Find("AvatarTexture").GetComponent<UITexture>().mainTexture = www.texture;
        }
        www.Dispose();
    }
}
