/*
 * Fills one leaderboard cell from a LeaderboardPlayer and loads its picture. UpdateWithData sets
 * the labels and a bundled avatar, then may start a download: a Facebook Graph picture when a
 * Facebook id is present, otherwise an image under config.app_url for avatar ids above 1000.
 * Downloads start only while the cell's tab container, three parents up, is active, so ShowFbPic
 * repeats the same choice later. A downloaded texture is cached in the data's fb_img and reused
 * instead of downloading again.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardPlayerCtrl : MonoBehaviour
{
    LeaderboardPlayer LbPlayerData;

    void Start()
    {

    }

    public void ShowProfile()
    {
        // Five parents up from the cell is the object holding LobbyScreenCtrl; the lookup depends
        // on that exact hierarchy depth.
        transform.parent.parent.parent.parent.parent.GetComponent<LobbyScreenCtrl>().ShowPlayerProfilePanel(false, LbPlayerData.player_id);
    }
    public void ShowFbPic(bool leaderboardData = true)
    {
        // Avatar ids 1 to 10 keep the bundled texture set in UpdateWithData and need no download;
        // a non-numeric id throws FormatException.
        int id = int.Parse(LbPlayerData.player_avatar_id);
        if (id >= 1 && id <= 10)
            return;
        if (leaderboardData == true)
        {
            // A player_fb_id holding the literal text "null" is treated the same as a missing id.
            if (LbPlayerData.player_fb_id == null || LbPlayerData.player_fb_id.Equals("null"))
            {
                id = int.Parse(LbPlayerData.player_avatar_id);
                if (id > 1000 && transform.parent.parent.parent.gameObject.activeSelf == true)
                    StartCoroutine(GetOpponentS3PictureById(LbPlayerData.player_avatar_id));
            }
            else if (LbPlayerData.fb_img != null)
                transform.Find("PlayerTexture").GetComponent<UITexture>().mainTexture = LbPlayerData.fb_img;
            else if (transform.parent.parent.parent.gameObject.activeSelf == true)
                StartCoroutine(GetOpponentFbPictureById(LbPlayerData.player_fb_id));
        }
        else
        {
            // With leaderboardData false, the local player's own Facebook picture is loaded into
            // this cell instead.
            StartCoroutine(GetOpponentFbPictureById(GameManager.Instance.player.fbId));
        }
    }

    public void UpdateWithData(LeaderboardPlayer data)
    {
        LbPlayerData = data;
        transform.Find("PlayerName").GetComponent<UILabel>().text = LbPlayerData.player_name.ToUpper();
        transform.Find("Rank").GetComponent<UILabel>().text = LbPlayerData.global_rank.ToString();
        transform.Find("ChipsWon").GetComponent<UILabel>().text = LbPlayerData.chips_won.ToString();
        // Resources.Load gives null for an id with no bundled texture, so such a cell shows no
        // picture until a download succeeds.
        transform.Find("PlayerTexture").GetComponent<UITexture>().mainTexture = Resources.Load("Avatar/" + LbPlayerData.player_avatar_id) as Texture;

        if (LbPlayerData.player_fb_id == null || LbPlayerData.player_fb_id.Equals("null"))
        {
            int id = int.Parse(LbPlayerData.player_avatar_id);
            if (id > 1000 && transform.parent.parent.parent.gameObject.activeSelf == true)
                StartCoroutine(GetOpponentS3PictureById(LbPlayerData.player_avatar_id));
        }
        else
        {
            int id = int.Parse(LbPlayerData.player_avatar_id);
            if (id >= 1 && id <= 10)//default profile pics
                return;
            if (LbPlayerData.fb_img != null)
                transform.Find("PlayerTexture").GetComponent<UITexture>().mainTexture = LbPlayerData.fb_img;
            else if (transform.parent.parent.parent.gameObject.activeSelf == true)
                StartCoroutine(GetOpponentFbPictureById(LbPlayerData.player_fb_id));
        }
    }

    IEnumerator GetOpponentFbPictureById(string fb_id)
    {
        string url = ("http://graph.facebook.com/" + fb_id + "/picture");
        WWW www = new WWW(url);
        www.threadPriority = ThreadPriority.High;
        yield return www;
        // On a download error the cell keeps its current texture and nothing is cached.
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D picture = www.texture;
            if (LbPlayerData != null)
                LbPlayerData.fb_img = picture;
            // The local player's own picture is also stored on the player, where PlayerNotInTop
            // reuses it without downloading.
            if (GameManager.Instance.player.fbId != null && fb_id.Equals(GameManager.Instance.player.fbId))
                GameManager.Instance.player.fb_texture = picture;
            transform.Find("PlayerTexture").GetComponent<UITexture>().mainTexture = picture;
        }
        www.Dispose();
    }

    IEnumerator GetOpponentS3PictureById(string id)
    {
        string url = GameManager.Instance.config.app_url + "/img/prof/" + id + ".jpg";
        WWW www = new WWW(url);
        www.threadPriority = ThreadPriority.High;
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            LbPlayerData.fb_img = www.texture;
            transform.Find("PlayerTexture").GetComponent<UITexture>().mainTexture = LbPlayerData.fb_img;
        }
        www.Dispose();
    }

    /// <summary>
    /// Turns the cell into the local player's own entry with blank rank and chips and hidden gift
    /// controls. Its picture is the cached Facebook texture, a Facebook download, or the bundled
    /// avatar when not logged in; the activity check here looks two parents up, not three.
    /// </summary>
    public void PlayerNotInTop()
    {
        transform.Find("PlayerName").GetComponent<UILabel>().text = GameManager.Instance.player.name;
        transform.Find("Rank").GetComponent<UILabel>().text = string.Empty;
        transform.Find("ChipsWon").GetComponent<UILabel>().text = string.Empty;
        transform.Find("SendGiftLabel").gameObject.SetActive(false);
        transform.Find("SendGiftTexture").gameObject.SetActive(false);
        transform.Find("PlayerTexture").gameObject.SetActive(true);
        if (FB.IsLoggedIn)
        {
            if (GameManager.Instance.player.fb_texture != null)
            {
                transform.Find("PlayerTexture").GetComponent<UITexture>().mainTexture = GameManager.Instance.player.fb_texture;
            }
            else
            {
                if (transform.parent.parent.gameObject.activeSelf == true)
                    StartCoroutine(GetOpponentFbPictureById(GameManager.Instance.player.fbId));
            }
        }
        else
        {
            transform.Find("PlayerTexture").GetComponent<UITexture>().mainTexture = Resources.Load("Avatar/" + GameManager.Instance.player.avatarId) as Texture;
        }
    }
}
