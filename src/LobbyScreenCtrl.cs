/*
 * Runs the main lobby screen: on Start it reads the player record from the GameManager singleton
 * to fill the chips, level and XP widgets, logs analytics, and opens at most one startup popup. It
 * then schedules a repeating connection check. Every Show method first calls CloseOpenedPanel, so
 * the panels in that sweep behave as one at a time; each panel is spawned with NGUITools.AddChild
 * off-screen and slid into place by its SpringPosition. Each panel prefab is paired with a field
 * that holds the live instance, and Remove methods read that field to slide the panel away or
 * destroy it. OnTableJoinSuccess hands over to the gameplay screen and destroys the lobby.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using GameAnalyticsSDK;

public class LobbyScreenCtrl : MonoBehaviour
{
    /// <summary>
    /// Each public prefab below is paired with a private field that holds the spawned instance; a
    /// null field is how the Remove methods and IsAnyPanelOpened decide whether that panel exists.
    /// </summary>
    public GameObject BootSelectionPanelPrefab;
    GameObject BootSelectionPanel = null;
    public GameObject SettingPanelPrefab;
    GameObject SettingPanel = null;
    public GameObject AchievementPanelPrefab;
    GameObject AchievementPanel = null;
    public GameObject LeaderboardPanelPrefab;
    GameObject LeaderboardPanel = null;
    public GameObject PlayerInfoPrefab;
    public GameObject InvitePanelPrefab;
    GameObject InvitePanel = null;
    public GameObject StorePanelPrefab;
    GameObject StorePanel = null;
    public GameObject ProfilePanelPrefab;
    GameObject ProfilePanel = null;
    public GameObject BonusPanelPrefab;
    GameObject BonusPanel = null;
    public GameObject AvatarPanelPrefab;
    GameObject AvatarPanel = null;
    public GameObject PromoPanelPrefab;
    GameObject PromoPanel = null;
    public GameObject KickMsgPanelPrefab;
    GameObject KickMsgPanel = null;
    public GameObject FConnectPanelPrefab;
    GameObject FConnectPanel = null;
    public GameObject InGameNewsPanelPrefab;
    GameObject InGameNewsPanel = null;
    public GameObject TournamentPopupPrefab;
    GameObject TournamentPopup = null;
    public GameObject PrivateTablePrefab;
    GameObject PrivateTablePopup = null;

    /// <summary>
    /// Overwritten with the real balance in Start and RedrawLobbyValues, so the 65000 start value
    /// only matters if DecreaseChipsBuffer runs before Start.
    /// </summary>
    private int currentChips = 65000;
    /// <summary>
    /// Size of the pending count-up animation; while it is above zero, Update keeps stepping it
    /// toward zero.
    /// </summary>
    private int chipsToAdd;
    /// <summary>
    /// Gate that lets only one DecreaseChipsBuffer step run per 0.032-second window, even though
    /// Update starts a coroutine every frame.
    /// </summary>
    private bool chipsAddRoutine = true;

    /// <summary>
    /// Bonus amount handed in by ShowDailyLoginBonusPanel, kept public so the bonus panel can read
    /// it back.
    /// </summary>
    public int ClaimValue;

    /// <summary>
    /// Lobby setup, in order: audio, camera and carousel, player widgets, analytics, daily bonus
    /// check, one startup popup, effect scaling, busted state, then the first connection check.
    /// </summary>
    void Start()
    {
        // The lobby's own AudioSource carries the music, so the saved music preference decides
        // whether it plays.
        if (!GameManager.Instance.player.prefrences.musicOn)
        {
            transform.GetComponent<AudioSource>().Stop();
        }
        else
        {
            transform.GetComponent<AudioSource>().Play();
        }
        // The lobby camera clears to a solid colour; OnTableJoinSuccess switches it back to Skybox
        // when leaving for a table.
        GameObject.Find("TeenPattiPanel").transform.parent.parent.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        // Re-enables every carousel child, because OnTableJoinSuccess deactivates the carousel
        // roots when the player leaves the lobby.
        Transform _carousel = GameObject.Find("CarouselContainer").transform;
        foreach (Transform _child in _carousel)
        {
            _child.gameObject.SetActive(true);
        }
        
        // Spawns a new PlayerInfo widget under LeftAnchor on each Start, before the labels below
        // are filled.
        ShowPlayerInfo();
        // Syncs the animation baseline with the stored balance so that DecreaseChipsBuffer counts
        // from the true value.
        currentChips = GameManager.Instance.player.chipsBal;
        transform.Find("CenterAnchor/ChipsLabel").GetComponent<UILabel>().text = GameManager.Instance.GetFormatedChips(GameManager.Instance.player.chipsBal);
        transform.Find("LeftAnchor/LevelDetail/LevelVal").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.level);
        transform.Find("LeftAnchor/LevelDetail/PointsLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.xp);
        transform.Find("LeftAnchor/LevelDetail/LevelUpInVal").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.levelup_xp_in);
        // Fraction of the current level already earned, fed to the slider. The 1f literal forces
        // floating-point division; for example xp 300 and levelup_xp_in 101 give 300 / (100 + 300)
        // = 0.75.
        float pg_val = GameManager.Instance.player.xp / ( (GameManager.Instance.player.levelup_xp_in - 1f) + GameManager.Instance.player.xp);
        transform.Find("LeftAnchor/LevelDetail/LevelProgressBar").GetComponent<UISlider>().sliderValue = pg_val;

        // GA Log data 
        GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LobbyScreen"));

        // GA Log data
        GameAnalytics.NewDesignEvent("Screen:LobbyScreen");

        // Daily Login reward check
        GameManager.Instance.CheckDailyLoginBonus();

        // If joining table did not fail
        if(!GameManager.Instance.IsJoinTableFail)
        {
            // shows friends connect panel
             if (GameManager.Instance.IsNewUser && !FB.IsLoggedIn && GameManager.Instance.PlayerGameCounter <= 1)
             {
                 // First step of an if/else chain, so at most one of these popups opens. The order
                 // is: friends-connect for a new, non-Facebook user with one game or fewer; then a
                 // push-notification target screen; then an unseen news interstitial; then the
                 // promo ad.
                 ShowFConnectPanel();
             }
             else if (!string.IsNullOrEmpty(GameManager.Instance.PNS_screenName))
            {
                // GA Log data 
                GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "PNS_" + GameManager.Instance.PNS_screenName, 0);

                // GA Log data
                GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:PNS_" + GameManager.Instance.PNS_screenName);

                // Routes to the screen named by the notification; unknown names fall to default
                // and open nothing, but they are still logged above and cleared below.
                switch (GameManager.Instance.PNS_screenName)
                {
                    case "store":
                            ShowStorePanel();
                        break;
                    case "leaderboard":    
                            ShowLeaderboardPanel();
                        break;
                    case "profile":
                            ShowPlayerProfilePanel(true);
                        break;
                    case "promo":
                            ShowPromoPanel();
                        break;
                    case "achievement":
                            ShowAchievementPanel();
                        break;
                    default:
                        break;

                }
                // Clearing the name makes the redirect one-shot, so a later return to the lobby
                // does not reopen the same screen.
                GameManager.Instance.PNS_screenName = string.Empty;

            }
            else if(GameManager.Instance.TpCurrentNews.id != null && GameManager.Instance.TpCurrentNews.showInterstitial)
            {
                // The flag is cleared right after the panel is shown, so the same news item shows
                // as an interstitial only once.
                ShowInGameNewsPanel();
                GameManager.Instance.TpCurrentNews.showInterstitial = false;
            }
            else if(GameManager.Instance.showAdPanel)
            {
                // shows ad if any
                Invoke("ShowPromoPanel", 2.0f);
                // Cleared at once, even though the promo panel only opens two seconds later
                // through Invoke.
                GameManager.Instance.showAdPanel = false;
            }
        }
        // scale chips anim
        transform.Find("BonusAnimSprite").GetComponent<ParticleSystem>().startSize = transform.Find("BonusAnimSprite").GetComponent<ParticleSystem>().startSize * GameObject.Find("Camera").GetComponent<Camera>().orthographicSize;

        // Show anim for 5 hand new user
        if(GameManager.Instance.player.handsPlayed <= 5)
        {
            // The tap hint shows only while the player has played five hands or fewer.
            transform.Find("TouchEffect").gameObject.SetActive(true);
            // Both particle effects are multiplied by the orthographic size of the object named
            // Camera so that they match the screen scale; a size of 2 doubles the start size.
            transform.Find("TouchEffect").GetComponent<ParticleSystem>().startSize = transform.Find("TouchEffect").GetComponent<ParticleSystem>().startSize * GameObject.Find("Camera").GetComponent<Camera>().orthographicSize;
        }
        else
        {
            transform.Find("TouchEffect").gameObject.SetActive(false);
        }

        // Busted Check
        int boot_val = GameManager.Instance.config.min_boot * GameManager.Instance.config.min_fact;
        // Busted threshold is the minimum boot times min_fact, and reaching it exactly counts. For
        // example, min_boot 100 and min_fact 4 give 400, so a balance of 400 marks the player
        // busted. Start only ever sets IsBusted to true; clearing it happens outside this method.
        if (GameManager.Instance.player.chipsBal <= boot_val)
        {
            GameManager.Instance.player.IsBusted = true;
        }
        // Called whether or not the threshold was hit, so a busted flag already set elsewhere
        // still shows the video button.
        OnBustedShowVideo();

        // Check Connection
        Invoke("CheckConnectionWithHost", 30);
    }
    /// <summary>
    /// Shows the video button and its label together when the player is busted, and hides both
    /// otherwise, so the pair always matches IsBusted.
    /// </summary>
    public void OnBustedShowVideo()
    {
        if (GameManager.Instance.player.IsBusted)
        {
            transform.Find("RightAnchor/VideoPlayBtn").gameObject.SetActive(true);
            transform.Find("RightAnchor/Videolabel").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("RightAnchor/VideoPlayBtn").gameObject.SetActive(false);
            transform.Find("RightAnchor/Videolabel").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Any existing tournament popup is destroyed before a new one is added, so at most one exists;
    /// CloseOpenedPanel does not touch it.
    /// </summary>
    public void ShowTournamentpopup()
    {
        if (TournamentPopup != null)
        {
            GameObject.Destroy(TournamentPopup.gameObject);
        }
        TournamentPopup = NGUITools.AddChild(gameObject, TournamentPopupPrefab);
        TournamentPopup.transform.localPosition = new Vector3(0, -10, 0);
    }
    /// <summary>
    /// Repeats Start's label and progress-bar refresh, including the same XP fraction, for callers
    /// that change the player record while the lobby stays open.
    /// </summary>
    public void RedrawLobbyValues()
    {
        currentChips = GameManager.Instance.player.chipsBal;
        transform.Find("CenterAnchor/ChipsLabel").GetComponent<UILabel>().text = GameManager.Instance.GetFormatedChips(GameManager.Instance.player.chipsBal);
        transform.Find("LeftAnchor/LevelDetail/LevelVal").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.level);
        transform.Find("LeftAnchor/LevelDetail/PointsLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.xp);
        transform.Find("LeftAnchor/LevelDetail/LevelUpInVal").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.levelup_xp_in);
        float pg_val = GameManager.Instance.player.xp / ((GameManager.Instance.player.levelup_xp_in - 1f) + GameManager.Instance.player.xp);
        transform.Find("LeftAnchor/LevelDetail/LevelProgressBar").GetComponent<UISlider>().sliderValue = pg_val;
    }
    /// <summary>
    /// The achievement button shows only when there are unread achievements, with the count on its
    /// badge; with zero unread the whole button is hidden.
    /// </summary>
    public void UpdateUnreadAchi()
    {
        if (GameManager.Instance.player.UnreadAchievements > 0)
        {
            transform.Find("RightAnchor/AchievementBtn").gameObject.SetActive(true);
            transform.Find("RightAnchor/AchievementBtn/UnreadLabel").GetComponent<UILabel>().text = GameManager.Instance.player.UnreadAchievements.ToString();
        }
        else
        {
            transform.Find("RightAnchor/AchievementBtn").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Reset rewinds the coin sprite animation so that enabling it replays it from the first frame.
    /// </summary>
    public void PlayGoldChipAnim()
    {
        transform.Find("CenterAnchor/ChipsIconSprite").GetComponent<UISpriteAnimation>().Reset();
        transform.Find("CenterAnchor/ChipsIconSprite").GetComponent<UISpriteAnimation>().enabled = true;
    }
    /// <summary>
    /// Starts a coroutine every frame while chipsToAdd is positive; chipsAddRoutine inside
    /// DecreaseChipsBuffer makes the extra calls return at once.
    /// </summary>
    void Update()
    {
        if (chipsToAdd > 0)
        {
            StartCoroutine(DecreaseChipsBuffer());
        }
    }

    /// <summary>
    /// The label is set from the stored balance, so the player record must already include the
    /// claim before this is called. The claimed_val argument is not read here; the open store
    /// panel, found by its "Store" name, receives the remaining time and next bonus value.
    /// </summary>
    public void OnBonusClaimedSuccessfully(string claimed_val, string time_left, string next_bonus_val)
    {
        transform.Find("CenterAnchor/ChipsLabel").GetComponent<UILabel>().text = GameManager.Instance.GetFormatedChips(GameManager.Instance.player.chipsBal);
        transform.Find("BonusAnimSprite").gameObject.SetActive(false);
        if (transform.Find("Store") != null)
        {
            transform.Find("Store").GetComponent<StorePanelCtrl>().OnClaimSuccessfully(time_left,next_bonus_val);
        }
    }
    
    /// <summary>
    /// Plays the CenterAnchor chip sound if sound is on, then redraws the label from the stored
    /// balance; howMuch does not change the amount shown.
    /// </summary>
    public void IncrementChips(int howMuch)
    {
        if (GameManager.Instance.player.prefrences.soundOn)
        {
            transform.Find("CenterAnchor").GetComponent<AudioSource>().Play();
        }

        transform.Find("CenterAnchor/ChipsLabel").GetComponent<UILabel>().text = GameManager.Instance.GetFormatedChips(GameManager.Instance.player.chipsBal);
    }

    /// <summary>
    /// One animation step: it shrinks chipsToAdd, shows currentChips minus the remaining amount,
    /// then waits 0.032 seconds before allowing the next step.
    /// </summary>
    IEnumerator DecreaseChipsBuffer()
    {
        if (chipsAddRoutine)
        {
            chipsAddRoutine = false;
            // Halving above 10 makes large amounts settle fast, and single steps give a final
            // tick-up. For example 100 goes 50, 25, 12, 6, then 5, 4, 3, 2, 1, 0, so the label
            // climbs toward currentChips.
            if (chipsToAdd > 10)
            {
                chipsToAdd = chipsToAdd / 2;
            }
            else
            {
                chipsToAdd--;
            }
            // With chipsToAdd at 0 the label equals currentChips, which is where the count-up
            // ends.
            int diff = currentChips - chipsToAdd;
            transform.Find("CenterAnchor/ChipsLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", diff);
            // chipsAddRoutine is reset only after this wait, so the Update calls made in between
            // do nothing.
            yield return new WaitForSeconds(0.032f);
            chipsAddRoutine = true;
        }

    }

    /// <summary>
    /// Maps a button's mode string to a boot mode and opens the boot selection panel. VIP joins a
    /// room directly, and any string not listed is treated as the private-table request.
    /// </summary>
    public void OnModeSelection(string mode)
    {
        // The raw mode string is stored before the switch, so even unknown strings end up in
        // CURRENT_GAME_MODE.
        GameManager.Instance.CURRENT_GAME_MODE = mode;
        switch (mode)
        {
            case "ClassicMode":
                // GA Log data 
                GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "ClassicSelected", 0);

                // GA Log data
                GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:ClassicSelected");
                GameManager.Instance.BOOT_MODE = "Classic";
                ShowBootSelectionPanel();
                break;
            case "JokerMode":
                // GA Log data 
                GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "JokerSelected", 0);

                // GA Log data
                GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:JokerSelected");
                GameManager.Instance.BOOT_MODE = "Joker";
                ShowBootSelectionPanel();
                break;
            case "HukamMode":
                // GA Log data 
                GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "HukamSelected", 0);

                // GA Log data
                GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:HukamSelected");
                GameManager.Instance.BOOT_MODE = "Hukam";
                ShowBootSelectionPanel();
                break;
            case "MuflisMode":
                // GA Log data 
                GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "MuflisSelected", 0);

                // GA Log data
                GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:MuflisSelected");
                GameManager.Instance.BOOT_MODE = "Muflis";
                ShowBootSelectionPanel();
                break;
            case "VIPMode":
                // GA Log data 
                GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "VipSelected", 0);

                // GA Log data
                GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:VipSelected");
                // VIP bypasses boot selection and sends the join request straight away, leaving
                // BOOT_MODE at its previous value.
                GameManager.Instance.RoomJoinReq("VIP", string.Empty);
                break;
            case "FastMode":
                // GA Log data 
                GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "FastSelected", 0);

                // GA Log data
                GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:FastSelected");
                GameManager.Instance.BOOT_MODE = "Fast";
                ShowBootSelectionPanel();
                break;
            default:
                // GA Log data 
                GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "PrivateSelected", 0);

                // GA Log data
                GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:PrivateSelected");
                // Private tables need both an active Facebook session and a Facebook-type
                // registration; failing either shows the error message instead of the panel.
                if (FB.IsLoggedIn && GameManager.Instance.player.regType == (int)RegType.Facebook)
                {
                    ShowPrivatePanel();
                }
                else
                {
                    GameManager.Instance.ShowErrorMsg("Please login with FB in order to access Private Table!", false);
                }
                break;
        }
    }

    /// <summary>
    /// Leaves the lobby: it restores the Skybox clear, switches the GameManager screen, hides the
    /// carousel roots that Start re-enables, and then destroys this lobby object.
    /// </summary>
    public void OnTableJoinSuccess()
    {
        GameObject.Find("TeenPattiPanel").transform.parent.parent.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
        GameManager.Instance.UpdateScreen("gameplayScreen");
        GameObject.Find("Carousel Root Bg (2D)").gameObject.SetActive(false);
        GameObject.Find("Carousel Root (2D)").gameObject.SetActive(false);
        GameObject.Find("Carousel Root (2D) 1").gameObject.SetActive(false);

        // Destroying the lobby also destroys every panel spawned as its child, along with this
        // component's pending Invoke calls and coroutines.
        Destroy(gameObject);
    }

    /// <summary>
    /// Determines whether this instance is any panel opened.
    /// </summary>
    /// <returns><c>true</c> if this instance is any panel opened; otherwise, <c>false</c>.</returns>
    public bool IsAnyPanelOpened()
    {
        // Only these seven panel fields are checked; promo, kick, friends-connect, news, private,
        // bonus, boot selection and tournament instances do not count as open here.
        if (AchievementPanel != null || SettingPanel != null || LeaderboardPanel != null || InvitePanel != null || StorePanel != null || ProfilePanel != null || AvatarPanel != null)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Closes the opened panel.
    /// </summary>
    public void CloseOpenedPanel()
    {
        // Each Remove call does nothing when its field is null. The bonus, boot selection and
        // tournament popups are not part of this sweep, so they stay open when another panel is
        // shown.
        RemoveAchievementPanel();
        RemoveSettingPanel();
        RemoveLeaderboardPanel();
        RemoveInvitePanel();
        RemoveStorePanel();
        RemoveProfilePanel();
        RemoveAvatarPanel();
        RemovePromoPanel();
        RemoveKickMsgPanel();
        RemoveFConnectPanel();
        RemoveInGamePanel();
        RemovePrivateGamePanel();
    }
    /// <summary>
    /// Shows the boot selection panel.
    /// </summary>
    public void ShowBootSelectionPanel()
    {
        // Shared pattern for the Show methods: close the others, spawn the prefab as a child of
        // the lobby, set its start position, and where a SpringPosition is enabled, let it slide
        // to its target.
        CloseOpenedPanel();
        BootSelectionPanel = NGUITools.AddChild(this.gameObject, BootSelectionPanelPrefab);
        // The negative z places the boot panel at a different depth from the drawers at z 0; the
        // news panel below uses -130, the same depth as the store.
        BootSelectionPanel.transform.localPosition = new Vector3(0, 0, -150);
        BootSelectionPanel.name = "BootSelectionPanel";
    }

    public void ShowInGameNewsPanel()
    {
        CloseOpenedPanel();
        InGameNewsPanel = NGUITools.AddChild(this.gameObject, InGameNewsPanelPrefab);
        InGameNewsPanel.transform.localPosition = new Vector3(0, 0, -130);
        InGameNewsPanel.name = "InGameNewsPanel";
    }

    /// <summary>
    /// Shows the friends connect panel.
    /// </summary>
    public void ShowFConnectPanel()
    {
        CloseOpenedPanel();
        FConnectPanel = NGUITools.AddChild(this.gameObject, FConnectPanelPrefab);
    }

    /// <summary>
    /// News and friends-connect panels are destroyed immediately, without a closing slide.
    /// </summary>
    private void RemoveInGamePanel()
    {
        if (InGameNewsPanel != null)
        {
            Destroy(InGameNewsPanel);
        }
    }

    /// <summary>
    /// Public, unlike the other Remove methods, so code outside the lobby can close the
    /// private-table drawer with the same slide-out as the rest.
    /// </summary>
    public void RemovePrivateGamePanel()
    {
        if (PrivateTablePopup != null)
        {
            PrivateTablePopup.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
            // Slide-out pattern: hide the close button so it cannot be pressed twice, move the
            // spring target off-screen, and name OnCloseAnimCompletion as the handler for when the
            // spring finishes. The field is not nulled here, so it still reads as open until that
            // object is destroyed.
            PrivateTablePopup.gameObject.GetComponent<SpringPosition>().target = new Vector3(0, -445, 0);
            PrivateTablePopup.gameObject.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
            PrivateTablePopup.gameObject.GetComponent<SpringPosition>().enabled = true;
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                PrivateTablePopup.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
                PrivateTablePopup.transform.GetComponent<AudioSource>().Play();
            }
        }
    }

    private void RemoveFConnectPanel()
    {
        if (FConnectPanel != null)
        {
            Destroy(FConnectPanel);
        }
    }

    /// <summary>
    /// The kick message starts at y -1020 and springs up to -820; RemoveKickMsgPanel sends it back
    /// to -1020.
    /// </summary>
    public void ShowKickMsgPanel()
    {
        CloseOpenedPanel();
        KickMsgPanel = NGUITools.AddChild(this.gameObject, KickMsgPanelPrefab);
        KickMsgPanel.transform.localPosition = new Vector3(0, -1020, 0);
        KickMsgPanel.GetComponent<SpringPosition>().target = new Vector3(0, -820, 0);
        KickMsgPanel.GetComponent<SpringPosition>().enabled = true;
    }

    public void ShowPromoPanel()
    {
        CloseOpenedPanel();
        PromoPanel=  NGUITools.AddChild(this.gameObject, PromoPanelPrefab);
        PromoPanel.transform.localPosition = new Vector3(0, -420, 0);
        PromoPanel.GetComponent<SpringPosition>().target = new Vector3(0, -315, 0);
        PromoPanel.GetComponent<SpringPosition>().enabled = true;
    }

    public void ShowAvatarPanel()
    {
        CloseOpenedPanel();
        AvatarPanel=  NGUITools.AddChild(this.gameObject, AvatarPanelPrefab);
        AvatarPanel.transform.localPosition = new Vector3(0, -420, 0);
        AvatarPanel.GetComponent<SpringPosition>().target = new Vector3(0, 0, 0);
        AvatarPanel.GetComponent<SpringPosition>().enabled = true;
    }
    
    /// <summary>
    /// own true loads the local player's profile; with own false, pId selects whose profile to
    /// load. The drawer then springs from -420 to the origin.
    /// </summary>
    public void ShowPlayerProfilePanel(bool own = true ,string pId ="")
    {
        CloseOpenedPanel();
        ProfilePanel=  NGUITools.AddChild(this.gameObject, ProfilePanelPrefab);
        ProfilePanel.transform.localPosition = new Vector3(0, -420, 0);
        if (own)
        {
            ProfilePanel.GetComponent<PlayerProfileCtrl>().UpdateMyProfile();
        }
        else
        {
            ProfilePanel.GetComponent<PlayerProfileCtrl>().UpdatePlayerProfile(pId);
        }
        ProfilePanel.GetComponent<SpringPosition>().target = new Vector3(0, 0, 0);
        ProfilePanel.GetComponent<SpringPosition>().enabled = true;

        
    }


    /// <summary>
    /// Shows the store panel.
    /// </summary>
    public void ShowStorePanel()
    {
        Debug.Log("Showing store panel");
        CloseOpenedPanel();
        StorePanel = NGUITools.AddChild(this.gameObject, StorePanelPrefab);
        StorePanel.name = "Store";
        // The store is named "Store" so that OnBonusClaimedSuccessfully can find it with
        // transform.Find.
        StorePanel.transform.localPosition = new Vector3(0, -830, -130);
        StorePanel.GetComponent<SpringPosition>().enabled = true;
    }

    /// <summary>
    /// Shows the invite panel.
    /// </summary>
    public void ShowInvitePanel()
    {
        CloseOpenedPanel();
        InvitePanel = NGUITools.AddChild(this.gameObject, InvitePanelPrefab);
        InvitePanel.name = "Invite";
        InvitePanel.transform.localPosition = new Vector3(0, -405, 0);
        InvitePanel.GetComponent<SpringPosition>().enabled = true;
    }
    /// <summary>
    /// Shows the leaderboard panel.
    /// </summary>
    public void ShowLeaderboardPanel()
    {
        CloseOpenedPanel();
        LeaderboardPanel = NGUITools.AddChild(this.gameObject, LeaderboardPanelPrefab);
        LeaderboardPanel.name = "Leaderboard";
        LeaderboardPanel.transform.localPosition = new Vector3(0, -405, 0);
        LeaderboardPanel.GetComponent<SpringPosition>().enabled = true;
    }

    /// <summary>
    /// Shows the Achievement panel.
    /// </summary>
    public void ShowAchievementPanel()
    {
        CloseOpenedPanel();
        AchievementPanel = NGUITools.AddChild(this.gameObject, AchievementPanelPrefab);
        AchievementPanel.transform.localPosition = new Vector3(0, -830, 0);
        AchievementPanel.name = "AchievementPanel";
        AchievementPanel.GetComponent<SpringPosition>().enabled = true;
    }

    public void ShowPrivatePanel()
    {
        CloseOpenedPanel();
        PrivateTablePopup = NGUITools.AddChild(this.gameObject, PrivateTablePrefab);
        PrivateTablePopup.transform.localPosition = new Vector3(0, -705, 0);
        PrivateTablePopup.GetComponent<SpringPosition>().enabled = true;
    }

    /// <summary>
    /// Shows the setting panel.
    /// </summary>
    public void ShowSettingPanel()
    {
        CloseOpenedPanel();
        SettingPanel = NGUITools.AddChild(this.gameObject, SettingPanelPrefab);
        SettingPanel.transform.localPosition = new Vector3(0, -705, 0);
        SettingPanel.GetComponent<SpringPosition>().enabled = true;
    }

    /// <summary>
    /// ClaimValue is updated on every call, but a new panel is created only when none exists, so
    /// repeated calls do not stack bonus panels.
    /// </summary>
    public void ShowDailyLoginBonusPanel(int val)
    {
        ClaimValue = val;
        // The glowing bonus effect is hidden while the claim panel is open; DailyBonusIsReady
        // turns it back on.
        if (BonusPanel == null)
        {
            transform.Find("BonusAnimSprite").gameObject.SetActive(false);
            BonusPanel = NGUITools.AddChild(this.gameObject, gameObject.GetComponent<LobbyScreenCtrl>().BonusPanelPrefab);
            BonusPanel.transform.localPosition = new Vector3(0, -405, 0);
            BonusPanel.GetComponent<SpringPosition>().enabled = true;
        }
    }

    /// <summary>
    /// Opens the same store drawer as ShowStorePanel, then passes the offer details to it; the
    /// caption, call-to-action and subtitle default to the fixed texts in the parameter list.
    /// </summary>
    public void ShowFirstPurchaseOffer(string chips, string price, string sku, string time_remain, string cap = "SPECIAL OFFER", string cta = "VALID FOR FIRST PURCHASE ONLY", string sub = "HURRY! LIMITED TIME OFFER")
    {
        // Set before the store is created, so whatever reads OpenStoreForAll already sees false
        // when the store panel starts.
        GameManager.Instance.OpenStoreForAll = false;
        CloseOpenedPanel();
        StorePanel = NGUITools.AddChild(this.gameObject, StorePanelPrefab);
        StorePanel.name = "Store";
        StorePanel.transform.localPosition = new Vector3(0, -830, -130);
        StorePanel.GetComponent<SpringPosition>().enabled = true;
        StorePanel.GetComponent<StorePanelCtrl>().UpdateFirstPurchaseOffer(chips, price, sku, time_remain,cap,cta,sub);
    }

    /// <summary>
    /// Re-shows the bonus effect that ShowDailyLoginBonusPanel and OnBonusClaimedSuccessfully hide.
    /// </summary>
    public void DailyBonusIsReady()
    {
        transform.Find("BonusAnimSprite").gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes the setting panel.
    /// </summary>
    private void RemoveSettingPanel()
    {
        // The off-screen y targets differ per panel (-745 here, -445, -450, -700, -850, -830
        // elsewhere) and match how far each drawer must travel to leave the view.
        if (SettingPanel != null)
        {
            SettingPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
            SettingPanel.gameObject.GetComponent<SpringPosition>().target = new Vector3(0, -745, 0);
            // The actual removal is left to OnCloseAnimCompletion, so the panel still exists while
            // it slides out.
            SettingPanel.gameObject.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
            SettingPanel.gameObject.GetComponent<SpringPosition>().enabled = true;
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                SettingPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
                SettingPanel.transform.GetComponent<AudioSource>().Play();
            }
        }
    }

    /// <summary>
    /// Removes the Leaderboard panel.
    /// </summary>
    private void RemoveLeaderboardPanel()
    {
        if (LeaderboardPanel != null)
        {
            LeaderboardPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
            LeaderboardPanel.gameObject.GetComponent<SpringPosition>().target = new Vector3(0, -445, 0);
            LeaderboardPanel.gameObject.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
            LeaderboardPanel.gameObject.GetComponent<SpringPosition>().enabled = true;
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                LeaderboardPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
                LeaderboardPanel.transform.GetComponent<AudioSource>().Play();
            }
        }
    }

    /// <summary>
    /// Removes the Invite Panel.
    /// </summary>
    private void RemoveInvitePanel()
    {
        if (InvitePanel != null)
        {
            InvitePanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
            InvitePanel.gameObject.GetComponent<SpringPosition>().target = new Vector3(0, -445, 0);
            InvitePanel.gameObject.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
            InvitePanel.gameObject.GetComponent<SpringPosition>().enabled = true;
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                InvitePanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
                InvitePanel.transform.GetComponent<AudioSource>().Play();
            }
        }
    }

    private void RemoveProfilePanel()
    {
        if (ProfilePanel != null)
        {
            ProfilePanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
            ProfilePanel.gameObject.GetComponent<SpringPosition>().target = new Vector3(0, -450, 0);
            ProfilePanel.gameObject.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
            ProfilePanel.gameObject.GetComponent<SpringPosition>().enabled = true;
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                ProfilePanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
                ProfilePanel.transform.GetComponent<AudioSource>().Play();
            }
        }
    }
    /// <summary>
    /// The kick panel has no close button to hide; otherwise it follows the same slide-out as the
    /// other drawers.
    /// </summary>
    private void RemoveKickMsgPanel()
    {
        if (KickMsgPanel != null)
        {
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                KickMsgPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
                KickMsgPanel.transform.GetComponent<AudioSource>().Play();
            }
            KickMsgPanel.GetComponent<SpringPosition>().target = new Vector3(0, -1020, 0);
            KickMsgPanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
            KickMsgPanel.GetComponent<SpringPosition>().enabled = true;
        }
    }
    private void RemovePromoPanel()
    {
        if (PromoPanel != null)
        {
            PromoPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
            PromoPanel.gameObject.GetComponent<SpringPosition>().target = new Vector3(0, -700, 0);
            PromoPanel.gameObject.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
            PromoPanel.gameObject.GetComponent<SpringPosition>().enabled = true;
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                PromoPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
                PromoPanel.transform.GetComponent<AudioSource>().Play();
            }
        }
    }

    private void RemoveAvatarPanel()
    {
        if (AvatarPanel != null)
        {
            AvatarPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
            AvatarPanel.gameObject.GetComponent<SpringPosition>().target = new Vector3(0, -450, 0);
            AvatarPanel.gameObject.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
            AvatarPanel.gameObject.GetComponent<SpringPosition>().enabled = true;
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                AvatarPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
                AvatarPanel.transform.GetComponent<AudioSource>().Play();
            }
        }
    }
    /// <summary>
    /// Removes the Store panel.
    /// </summary>
    private void RemoveStorePanel()
    {
        if (StorePanel != null)
        {
            StorePanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
            StorePanel.gameObject.GetComponent<SpringPosition>().target = new Vector3(0, -850, 0);
            StorePanel.gameObject.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
            StorePanel.gameObject.GetComponent<SpringPosition>().enabled = true;
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                StorePanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
                StorePanel.transform.GetComponent<AudioSource>().Play();
            }
        }
    }

    /// <summary>
    /// Removes the Achievement panel.
    /// </summary>
    private void RemoveAchievementPanel()
    {
        if (AchievementPanel != null)
        {
            // The unread badge is refreshed as the panel starts closing, so any achievements read
            // inside the panel are reflected on the lobby button.
            UpdateUnreadAchi();
            AchievementPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
            AchievementPanel.gameObject.GetComponent<SpringPosition>().target = new Vector3(0, -830, 0);
            AchievementPanel.gameObject.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
            AchievementPanel.gameObject.GetComponent<SpringPosition>().enabled = true;
            if (GameManager.Instance.player.prefrences.soundOn)
            {
                AchievementPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
                AchievementPanel.transform.GetComponent<AudioSource>().Play();
            }
        }
    }

    /// <summary>
    /// Raises the click event.
    /// </summary>
    void OnClick()
    {
        // NGUI sends OnClick when this object's collider is tapped, so tapping the lobby
        // background closes any open drawer.
        CloseOpenedPanel();
    }

    public void ShowPlayerInfo()
    {
        UnityEngine.Debug.Log("---- Showplayerinfo called");
        // A new instance is added under LeftAnchor on each call, and it is named PlayerInfo so
        // that other code can find it by name.
        GameObject playerInfo = NGUITools.AddChild(transform.Find("LeftAnchor").gameObject, PlayerInfoPrefab);
        playerInfo.name = "PlayerInfo";
        // Layer 5 is Unity's built-in UI layer, which the UI camera renders.
        playerInfo.layer = 5;
        playerInfo.transform.localPosition = new Vector3(105, 340, -1);
        playerInfo.transform.GetComponent<PlayerInfoCtrl>().UpdateForLobby();
    }

    // Check Connection
    public void CheckConnectionWithHost()
    {
        // Starting the coroutine by its name string also lets it be stopped by that name with
        // StopCoroutine.
        StartCoroutine("CheckHostConnection");
    }

    IEnumerator CheckHostConnection()
    {
        // Only the request's error field is checked; the response body is never read, so any
        // successful reply counts as connected.
        WWW www = new WWW("http://status.example/version/s");
        yield return www;
        // On failure the status flag goes false, every panel in the sweep closes and the network
        // error shows; no new check is scheduled, so polling stops until something else calls
        // CheckConnectionWithHost.
        if (www.error != null)
        {
            GameManager.Instance._netStatus = false;
            CloseOpenedPanel();
            GameManager.Instance.ShowNetErrorMsg();
        }
        else
        {
            GameManager.Instance._netStatus = true;
            // Success schedules the next check 30 seconds later, giving a 30-second poll for as
            // long as the host answers and the lobby exists.
            Invoke("CheckConnectionWithHost", 30);
        }
    }
}
