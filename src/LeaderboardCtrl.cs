/*
 * Builds the leaderboard panel's two tabs from server data. Start shows a preloader and, half a
 * second later, requests the global and friends lists. OnLbDataSuccess parses either response by
 * its type field into LeaderboardPlayer objects, sorts them by rank and hides the preloader.
 * Whether the local player's tpId appears in the list picks the InTop100 or NotInTop100 container,
 * and one of four layout methods spawns one cell per player in it. OnAction then switches tabs and
 * asks each cell of the shown tab to load its picture.
 */
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;

public class LeaderboardCtrl : MonoBehaviour
{
    /// <summary>
    /// Parsed global entries, rebuilt on each global response and read by the two global layout
    /// methods.
    /// </summary>
    List<LeaderboardPlayer> GlobalLbData = new List<LeaderboardPlayer>();
    /// <summary>
    /// Parsed friend entries; OnAction also uses their count to tell player cells from invite
    /// cells.
    /// </summary>
    List<LeaderboardPlayer> FriendLbData = new List<LeaderboardPlayer>();
    public GameObject GlobalPlayerPrefab;
    public GameObject InvitePlayerPrefab;
    /// <summary>
    /// Number of empty invite slots appended after the friend cells: 7 minus the friend count,
    /// never below 0.
    /// </summary>
    int InviteCounter;

    void Start()
    {
        // The preloader covers the panel until a parsed response hides it; whichever tab's
        // response is handled first does so.
        transform.Find("PreloaderTexture").gameObject.SetActive(true);
        // Invoke finds GetRealData by its name string after 0.5 s, so renaming that method
        // silently stops both requests.
        Invoke("GetRealData", 0.5f);
        if (GameManager.Instance.player.prefrences.soundOn == true)
        {
            GetComponent<AudioSource>().enabled = true;
        }
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LeaderBoardPanel"));
        GameAnalytics.NewDesignEvent("Panel:LeaderBoardPanel");
    }

    void GetRealData()
    {
        GameManager.Instance.GetLeaderBoardData("global", "0");
        GameManager.Instance.GetLeaderBoardData("friends", "0");
    }

    public void OnFbLbDataSuccess(SimpleJSON.JSONNode resultObj)
    {
        FriendLbData.Clear();
    }

    public void OnLbDataSuccess(SimpleJSON.JSONNode resultObj)
    {
        // A type other than global or friends matches neither branch, so nothing is built and the
        // preloader stays visible.
        if (resultObj["type"].Value.Equals("global"))
        {
            GlobalLbData.Clear();
            for (int index = 0; index < resultObj["leaderboard"].Count; index++)
            {
                LeaderboardPlayer player = new LeaderboardPlayer();
                player.player_id = (string)resultObj["leaderboard"][index]["player_id"];
                player.player_name = (string)resultObj["leaderboard"][index]["player_name"];
                player.player_avatar_id = (string)resultObj["leaderboard"][index]["player_avatar_id"];
                // int.Parse and double.Parse throw on a missing or non-numeric value, ending the
                // method before the preloader is hidden. InvariantCulture makes chips_won parse
                // with a dot as decimal separator on any device locale.
                player.global_rank = int.Parse((string)resultObj["leaderboard"][index]["global_rank"]);
                player.player_reg_type = (string)resultObj["leaderboard"][index]["player_reg_type"];
                player.chips_won = double.Parse((string)resultObj["leaderboard"][index]["chips_won"], System.Globalization.CultureInfo.InvariantCulture);
                player.player_fb_id = (string)resultObj["leaderboard"][index]["player_fb_id"];
                GlobalLbData.Add(player);
            }
            // Ascending sort puts rank 1 first, so cell index 0 always holds the best rank
            // whatever order the server sent.
            GlobalLbData = GlobalLbData.OrderBy(x => x.global_rank).ToList<LeaderboardPlayer>();
            bool playerInTop = false;
            for (int index = 0; index < GlobalLbData.Count; index++)
            {
                // The local player's tpId is matched against player_id; the result only chooses
                // which container and layout are used.
                if (GameManager.Instance.player.tpId.Equals(GlobalLbData[index].player_id))
                {
                    playerInTop = true;
                    break;
                }
            }
            if (playerInTop == true)
                UpdateGlobalIfPlayerInTop();
            else
                UpdateGlobalIfPlayerNotInTop();
            transform.Find("PreloaderTexture").gameObject.SetActive(false);
        }
        else if (resultObj["type"].Value.Equals("friends"))
        {
            FriendLbData.Clear();
            // Example: 4 friends give 7 - 4 = 3 invite slots; 9 friends give -2, which is clamped
            // to 0 below.
            InviteCounter = 7 - resultObj["leaderboard"].Count;
            if (InviteCounter < 0)
                InviteCounter = 0;
            for (int index = 0; index < resultObj["leaderboard"].Count; index++)
            {
                LeaderboardPlayer player = new LeaderboardPlayer();
                player.player_id = (string)resultObj["leaderboard"][index]["player_id"];
                player.player_name = (string)resultObj["leaderboard"][index]["player_name"];
                player.player_avatar_id = (string)resultObj["leaderboard"][index]["player_avatar_id"];
                player.global_rank = int.Parse((string)resultObj["leaderboard"][index]["global_rank"]);
                player.player_reg_type = (string)resultObj["leaderboard"][index]["player_reg_type"];
                player.chips_won = double.Parse((string)resultObj["leaderboard"][index]["chips_won"], System.Globalization.CultureInfo.InvariantCulture);
                player.player_fb_id = (string)resultObj["leaderboard"][index]["player_fb_id"];
                FriendLbData.Add(player);
            }
            FriendLbData = FriendLbData.OrderBy(x => x.global_rank).ToList<LeaderboardPlayer>();
            bool playerInTop = false;
            for (int index = 0; index < FriendLbData.Count; index++)
            {
                if (GameManager.Instance.player.tpId.Equals(FriendLbData[index].player_id))
                {
                    playerInTop = true;
                    break;
                }
            }
            if (playerInTop == true)
                UpdateFriendIfPlayerInTop();
            else
                UpdateFriendIfPlayerNotInTop();
            transform.Find("PreloaderTexture").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lays friend cells left to right in the InTop100 scroller, 180 units apart from x = -540,
    /// then fills the remaining slots with invite cells. With 4 friends and 3 invites, friends sit
    /// at -540, -360, -180 and 0, and invites at 180, 360 and 540.
    /// </summary>
    void UpdateFriendIfPlayerInTop()
    {
        transform.Find("FriendDetailCont/InTop100").gameObject.SetActive(true);
        transform.Find("FriendDetailCont/NotInTop100").gameObject.SetActive(false);
        float startPosX = -540f;
        float startPosY = 30f;
        float diffPosX = 180f;
        for (int index = 0; index < FriendLbData.Count; index++)
        {
            GameObject go = NGUITools.AddChild(transform.Find("FriendDetailCont/InTop100/GlobalScroller").gameObject, GlobalPlayerPrefab);
            go.transform.localPosition = new Vector3(startPosX, startPosY, -20);
            go.GetComponent<LeaderboardPlayerCtrl>().UpdateWithData(FriendLbData[index]);
            // Naming each player cell by its list index lets OnAction find it by path; invite
            // cells keep the prefab's name.
            go.name = index.ToString();
            startPosX += (diffPosX);
        }
        if (InviteCounter > 0)
        {
            for (int index = 0; index < InviteCounter; index++)
            {
                GameObject go = NGUITools.AddChild(transform.Find("FriendDetailCont/InTop100/GlobalScroller").gameObject, InvitePlayerPrefab);
                go.transform.localPosition = new Vector3(startPosX, startPosY, -20);
                startPosX += (diffPosX);
            }
        }
    }

    /// <summary>
    /// Same layout in the NotInTop100 scroller, starting 90 units further right at x = -450, so
    /// seven slots span -450 to 630.
    /// </summary>
    void UpdateFriendIfPlayerNotInTop()
    {
        transform.Find("FriendDetailCont/InTop100").gameObject.SetActive(false);
        transform.Find("FriendDetailCont/NotInTop100").gameObject.SetActive(true);
        float startPosX = -450f;
        float startPosY = 30f;
        float diffPosX = 180f;
        for (int index = 0; index < FriendLbData.Count; index++)
        {
            GameObject go = NGUITools.AddChild(transform.Find("FriendDetailCont/NotInTop100/GlobalScroller").gameObject, GlobalPlayerPrefab);
            go.transform.localPosition = new Vector3(startPosX, startPosY, -20);
            go.GetComponent<LeaderboardPlayerCtrl>().UpdateWithData(FriendLbData[index]);
            go.name = index.ToString();
            startPosX += (diffPosX);
        }
        if (InviteCounter > 0)
        {
            for (int index = 0; index < InviteCounter; index++)
            {
                GameObject go = NGUITools.AddChild(transform.Find("FriendDetailCont/NotInTop100/GlobalScroller").gameObject, InvitePlayerPrefab);
                go.transform.localPosition = new Vector3(startPosX, startPosY, -20);
                startPosX += (diffPosX);
            }
        }
    }

    /// <summary>
    /// Global cells get no invite slots and sit at z = 0 rather than -20; each is again named by
    /// its list index.
    /// </summary>
    void UpdateGlobalIfPlayerInTop()
    {
        transform.Find("GlobalDetailCont/InTop100").gameObject.SetActive(true);
        transform.Find("GlobalDetailCont/NotInTop100").gameObject.SetActive(false);
        float startPosX = -540f;
        float startPosY = 30f;
        float diffPosX = 180f;
        for (int index = 0; index < GlobalLbData.Count; index++)
        {
            GameObject go = NGUITools.AddChild(transform.Find("GlobalDetailCont/InTop100/GlobalScroller").gameObject, GlobalPlayerPrefab);
            go.transform.localPosition = new Vector3(startPosX, startPosY, 0);
            go.GetComponent<LeaderboardPlayerCtrl>().UpdateWithData(GlobalLbData[index]);
            go.name = index.ToString();
            startPosX += (diffPosX);
        }
    }
    /// <summary>
    /// NotInTop100 variant of the global layout, also shifted to start at x = -450.
    /// </summary>
    void UpdateGlobalIfPlayerNotInTop()
    {
        transform.Find("GlobalDetailCont/InTop100").gameObject.SetActive(false);
        transform.Find("GlobalDetailCont/NotInTop100").gameObject.SetActive(true);
        float startPosX = -450f;
        float startPosY = 30f;
        float diffPosX = 180f;
        for (int index = 0; index < GlobalLbData.Count; index++)
        {
            GameObject go = NGUITools.AddChild(transform.Find("GlobalDetailCont/NotInTop100/GlobalScroller").gameObject, GlobalPlayerPrefab);
            go.transform.localPosition = new Vector3(startPosX, startPosY, 0);
            go.GetComponent<LeaderboardPlayerCtrl>().UpdateWithData(GlobalLbData[index]);
            go.name = index.ToString();
            startPosX += (diffPosX);
        }
    }

    /// <summary>
    /// Called with a tab button's name. Both tab containers are hidden first so only the chosen one
    /// ends active; any other name leaves both hidden.
    /// </summary>
    public void OnAction(string actionName)
    {
        transform.Find("GlobalDetailCont").gameObject.SetActive(false);
        transform.Find("FriendDetailCont").gameObject.SetActive(false);
        switch (actionName)
        {
            case "GlobalBtn":
                transform.Find("GlobalDetailCont").gameObject.SetActive(true);
                // Cells only start picture downloads while their tab container is active, so
                // ShowFbPic is run again here on every cell of whichever container is shown.
                if (transform.Find("GlobalDetailCont/InTop100").gameObject.activeSelf == true)
                {
                    for (int index = 0; index < transform.Find("GlobalDetailCont/InTop100/GlobalScroller").childCount; index++)
                    {
                        // Lookup by index relies on children named 0 to childCount-1, which the
                        // global layouts produce since they add only player cells.
                        transform.Find("GlobalDetailCont/InTop100/GlobalScroller/" + index).GetComponent<LeaderboardPlayerCtrl>().ShowFbPic();
                    }
                }
                else
                {
                    for (int index = 0; index < transform.Find("GlobalDetailCont/NotInTop100/GlobalScroller").childCount; index++)
                    {
                        transform.Find("GlobalDetailCont/NotInTop100/GlobalScroller/" + index).GetComponent<LeaderboardPlayerCtrl>().ShowFbPic();
                    }
                }
                GameManager.Instance.GoogleAnalytics.LogEvent("LeaderBoardPanel", "LeaderBoardActions", "GlobalTabOpened", 0);
                GameAnalytics.NewDesignEvent("LeaderBoardPanel:LeaderBoardActions:GlobalTabOpened");
                break;
            case "FriendBtn":
                transform.Find("FriendDetailCont").gameObject.SetActive(true);
                if (transform.Find("FriendDetailCont/InTop100").gameObject.activeSelf == true)
                {
                    for (int index = 0; index < transform.Find("FriendDetailCont/InTop100/GlobalScroller").childCount; index++)
                    {
                        // Invite cells come after the player cells and are not named by index, so
                        // only indices below the friend count are looked up.
                        if (index < FriendLbData.Count)
                            transform.Find("FriendDetailCont/InTop100/GlobalScroller/" + index).GetComponent<LeaderboardPlayerCtrl>().ShowFbPic();
                    }
                }
                else
                {
                    for (int index = 0; index < transform.Find("FriendDetailCont/NotInTop100/GlobalScroller").childCount; index++)
                    {
                        if (index < FriendLbData.Count)
                            transform.Find("FriendDetailCont/NotInTop100/GlobalScroller/" + index).GetComponent<LeaderboardPlayerCtrl>().ShowFbPic();
                    }
                }
                GameManager.Instance.GoogleAnalytics.LogEvent("LeaderBoardPanel", "LeaderBoardActions", "FriendTabOpened", 0);
                GameAnalytics.NewDesignEvent("LeaderBoardPanel:LeaderBoardActions:FriendTabOpened");
                break;
        }
    }

    void OnCloseAnimCompletion()
    {
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LobbyScreen"));
        GameAnalytics.NewDesignEvent("Screen:LobbyScreen");
        // Destroying the panel discards both lists and all spawned cells along with it.
        Destroy(gameObject);
    }
}
