// The lobby itself: what it shows and what the bonus check brings, the connection watch, picking a mode and a
// boot, private tables, and the kick panel.
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class LobbyModeTests : IDisposable
{
    /// <summary>
    /// Boots is the boot panel under the lobby. Its buttons are the children "0" to "5" and their
    /// amounts are the labels BootAmount1 to BootAmount6, so waiting for BootAmount6 waits for the
    /// last of the six boots to be filled in.
    /// </summary>
    const string Panel = Harness.Panel, Lobby = LobbyLoginTests.Lobby, Boots = Lobby + "/BootSelectionPanel";
    const string Tournament = Lobby + "/TournamentPopup(Clone)";

    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards. Resetting Facebook
    /// here keeps one test's FB_USER_ID or upgrade out of the next test.
    /// </summary>
    public void Dispose() => LobbyLoginTests.ResetFacebook();

    /// <summary>
    /// Looks the gameplay screen up by object name anywhere in the scene, so this holds from its
    /// instantiation until it is destroyed.
    /// </summary>
    static bool AtTable() => GameObject.Find("GameplayScreen(Clone)") != null;
    /// <summary>
    /// Takes the lock on the server state before reading, so the test thread never reads an account
    /// while a request handler is changing it.
    /// </summary>
    static Account AccountOf(Harness h, string id) { lock (h.Server.State) return h.Server.State.ById(id); }
    /// <summary>
    /// A boot the chips don't cover is shown at alpha 0.5, which is what the boot checks compare
    /// against.
    /// </summary>
    static float Alpha(string path) => Scene.Find(path).GetComponent<UITexture>().alpha;

    // A mode button of the lobby (GameModeCtrl), then the boot panel filled from the server.
    static void OpenBoots(Harness h, string button)
    {
        h.Click(Lobby + "/CenterAnchor/" + button, "GameModeCtrl");
        // Waits for the sixth amount label, which means the server's answer has filled the whole
        // panel.
        Assert.True(h.RunUntil(() => h.Label(Boots + "/BootAmount6") != null), "boots of " + button);
    }

    [Fact]
    public void TheLobbyShowsThePlayerAndWhatTheBonusCheckSends()
    {
        using var h = new Harness();
        string id = h.ReturningGuestToLobby(me =>
        {
            // This lambda runs on the server's account before the second start logs the guest in.
            // The first bonus check therefore already sees an unread achievement, a tournament and
            // news. The avatar "2001" points at a picture the server is told to fail.
            h.Server.UnlockAchievement(me.Id, "14H");
            // time_remains 90061 seconds is 86400 + 3600 + 60 + 1, which is one day, one hour, one
            // minute and a second. The popup shows this as 01 DAY 01 HOUR 01 MIN.
            h.Server.State.PendingTournament = StandInServer.Obj("_id", "tr1", "variation", "Joker", "time_remains", 90061, "score", 750);
            h.Server.State.PendingNews = StandInServer.Obj("_id", "n1", "action", "play_Classic", "enable_share", false,
                "resource_url", StandInServer.AppUrl + "/img/news.png", "showInterstitial", true);
            me.Avatar = "2001";
            h.Server.State.FailingPaths.Add("/img/prof/2001.jpg");
        });
        var gm = GameManager.Instance;
        // The uploaded picture does not come: nothing is kept as the player's picture.
        Assert.True(h.RunUntil(() => h.Requested("/img/prof/2001.jpg")), "picture asked");
        // The predicate is never true, so this just runs the game for the given span. That gives a
        // late picture response time to arrive before the null check.
        h.RunUntil(() => false, 1);
        Assert.Null(gm.player.fb_texture);
        var account = AccountOf(h, id);
        Assert.Equal(gm.GetFormatedChips(account.Chips), h.Label(Lobby + "/CenterAnchor/ChipsLabel"));
        Assert.Equal(account.Level.ToString("n0"), h.Label(Lobby + "/LeftAnchor/LevelDetail/LevelVal"));
        Assert.Equal(account.LevelUpIn.ToString("n0"), h.Label(Lobby + "/LeftAnchor/LevelDetail/LevelUpInVal"));
        // Compared to three decimal places. For example, Xp 40 with LevelUpIn 61 gives 40 / (60 +
        // 40) = 0.4.
        Assert.Equal(account.Xp / (account.LevelUpIn - 1f + account.Xp),
            Scene.Find(Lobby + "/LeftAnchor/LevelDetail/LevelProgressBar").GetComponent<UISlider>().sliderValue, 3);
        Assert.True(Scene.Find(Lobby + "/LeftAnchor/PlayerInfo") != null);

        // The bonus check: the bonus is ready, one achievement is unread, a tournament runs.
        Assert.True(h.RunUntil(() => h.Label(Tournament + "/ModeName") != null), "tournament popup");
        Assert.True(h.Active(Lobby + "/BonusAnimSprite"));
        Assert.True(h.Active(Lobby + "/RightAnchor/AchievementBtn"));
        Assert.Equal("1", h.Label(Lobby + "/RightAnchor/AchievementBtn/UnreadLabel"));
        Assert.Equal("JOKER", h.Label(Tournament + "/ModeName"));
        Assert.Equal("750", h.Label(Tournament + "/ScoreVal"));
        Assert.Equal(new[] { "01", "DAY", "01", "HOUR", "01", "MIN" },
            new[] { "DayLabel", "DayLbl", "HrLabel", "HrLbl", "MinLabel", "MinLbl" }.Select(l => h.Label(Tournament + "/" + l)));

        // The news came after the lobby opened: its interstitial shows when the lobby opens next, after a table.
        Assert.Equal("n1", gm.TpCurrentNews.id);
        // The news is stored on the GameManager but not shown in the lobby where it arrived.
        Assert.True(Scene.Find(Lobby + "/InGameNewsPanel") == null);
        h.Click(Lobby + "/CenterAnchor/VipMode", "GameModeCtrl");
        Assert.True(h.RunUntil(AtTable), "table");
        h.RunUntil(() => false, 2);   // seated, the table's opening panels come and go
        h.Click(Panel + "/GameplayScreen(Clone)/TopBarCont/LeftAnchor/BackBtn", "GameplayActionCtrl");
        Assert.True(h.RunUntil(() => Scene.Find(Panel + "/GameplayScreen(Clone)/GameBackMenu(Clone)") != null), "back menu");
        h.Click(Panel + "/GameplayScreen(Clone)/GameBackMenu(Clone)/ExitTableBtn", "GameBackMenuCtrl");
        Assert.True(h.RunUntil(() => Scene.Find(Lobby + "/InGameNewsPanel") != null), "news interstitial");
        // The flag is cleared once the interstitial has shown, so the same news does not show it
        // again.
        Assert.False(gm.TpCurrentNews.showInterstitial);
    }

    [Fact]
    public void TheTournamentPopupCountsDownAndGoesAtZero()
    {
        using var h = new Harness();
        h.Start();
        // The first start only registers the guest and stores its id in PlayerPrefs. The
        // tournament is queued after that, so it arrives with the second start's bonus check.
        Assert.True(h.RunUntil(() => PlayerPrefs.HasKey("tp_player_id")), "registered");
        lock (h.Server.State) h.Server.State.PendingTournament = StandInServer.Obj("_id", "tr2", "variation", "Classic", "time_remains", 2, "score", 0);
        h.Start();
        Assert.True(h.RunUntil(() => h.Label(Tournament + "/MinLabel") != null), "tournament popup");
        // With less than a day left, the slots shift by one unit: the Day slots show hours, the Hr
        // slots minutes and the Min slots seconds. So 2 seconds reads 00 HOUR 00 MIN 02 SECS.
        Assert.Equal(new[] { "00", "HOUR", "00", "MIN", "02", "SECS" },
            new[] { "DayLabel", "DayLbl", "HrLabel", "HrLbl", "MinLabel", "MinLbl" }.Select(l => h.Label(Tournament + "/" + l)));
        // The 1.5 limit allows one tick of the countdown but not two. At 1 the unit label turns
        // singular, "SEC".
        Assert.True(h.RunUntil(() => h.Label(Tournament + "/MinLabel") == "01", 1.5f), "a second later");
        Assert.Equal("SEC", h.Label(Tournament + "/MinLbl"));
        Assert.Equal("tr2", GameManager.Instance.TpTournaments.id);
        Assert.True(h.RunUntil(() => Scene.Find(Tournament) == null, 1.5f), "gone at zero");
        // At zero both the popup and the stored tournament id are gone.
        Assert.Null(GameManager.Instance.TpTournaments.id);
    }

    [Fact]
    public void WithTheServerGoneTheLobbyShowsTheNetworkErrorAndOkChecksAgain()
    {
        using var h = new Harness();
        LobbyLoginTests.ToLobby(h);
        var gm = GameManager.Instance;
        // With the server stopped, the connection watch fails. The limit of 40 leaves it room to
        // notice.
        h.Server.Stop();
        Assert.True(h.RunUntil(() => h.Active(Panel + "/NetErrorMsgPopup"), 40), "network error popup");
        Assert.False(gm._netStatus);

        // The server is back before OK is pressed, so the check that OK starts can succeed.
        h.Server.Start();
        h.Click(Panel + "/NetErrorMsgPopup/OkTexture", "NetErrorMsgCtrl");
        Assert.False(h.Active(Panel + "/NetErrorMsgPopup"));
        Assert.True(h.RunUntil(() => gm._netStatus, 5), "checked again");
        Assert.Contains(h.Server.State.RequestLog(), r => r.Host == "status.example" && r.Path == "/version/s");
        // A further second with the popup still closed shows that the successful check does not
        // reopen it.
        h.RunUntil(() => false, 1);
        Assert.False(h.Active(Panel + "/NetErrorMsgPopup"));
        Assert.True(LobbyLoginTests.InLobby(h));
    }

    [Fact]
    public void PickingAModeShowsTheServersBootsAndAnEnabledBootJoinsThatTable()
    {
        using var h = new Harness();
        LobbyLoginTests.ToLobby(h);

        // The carousel's centred item (Classic): its boots, those the chips don't cover dimmed.
        Assert.True(h.RunUntil(() => h.Active("CarouselContainer/Carousel Root (2D)/Classic/Texture")), "carousel");
        // Clicking the centred item sets BOOT_MODE and asks the server for that variation's boots.
        h.Click("CarouselContainer/Carousel Root (2D)/Classic", "CarouselData");
        Assert.True(h.RunUntil(() => h.Label(Boots + "/BootAmount6") != null), "boot panel");
        Assert.Equal("Classic", GameManager.Instance.BOOT_MODE);
        Assert.Contains(h.Server.State.RequestLog(), r => r.Path == "/games/boots" && r.Query.Contains("variation=Classic"));
        // The six labels follow the server's BootLadder in order.
        Assert.Equal(StandInServer.BootLadder.Select(b => b.ToString()), Enumerable.Range(1, 6).Select(i => h.Label(Boots + "/BootAmount" + i)));
        Assert.Equal(0.5f, Alpha(Boots + "/5"));            // 50000
        Assert.NotEqual(0.5f, Alpha(Boots + "/0"));         // 100
        // Counts the joins made so far, so the check below can show that the dimmed boot added
        // none.
        int joins = h.Requests.Count(p => p.StartsWith("/games/new"));
        h.Click(Boots + "/5", "BootSelectionPanelCtrl");
        h.RunUntil(() => false, 1);
        // The dimmed boot sends no join request, and the panel stays open.
        Assert.Equal(joins, h.Requests.Count(p => p.StartsWith("/games/new")));
        Assert.True(Scene.Find(Boots) != null);
        h.Click(Boots + "/CloseTexture", "BootSelectionPanelCtrl");
        Assert.True(h.RunUntil(() => Scene.Find(Boots) == null), "boot panel closed");

        // The lobby's Joker button: Joker's boots; the 100 boot joins a Joker table of that boot.
        OpenBoots(h, "JokerMode");
        Assert.Contains(h.Server.State.RequestLog(), r => r.Path == "/games/boots" && r.Query.Contains("variation=Joker"));
        // Boot "0" is the 100 boot and is enabled, so it joins through /games/new/Joker at that
        // boot.
        h.Click(Boots + "/0", "BootSelectionPanelCtrl");
        Assert.True(h.RunUntil(AtTable), "table");
        var table = GameManager.Instance.table;
        Assert.Equal("Joker", table.variation);
        Assert.Equal(100, table.bootAmount);
        Assert.True(h.Requested("/games/new/Joker"));
        // Once seated, the lobby screen is destroyed and the carousel is hidden.
        Assert.True(h.RunUntil(() => GameObject.Find("LobbyScreen(Clone)") == null), "lobby gone");
        Assert.False(h.Active("CarouselContainer/Carousel Root (2D)"));
    }

    [Fact]
    public void ABootTheChipsNoLongerCoverBustsAndVipJoinsDirectly()
    {
        using var h = new Harness();
        LobbyLoginTests.ToLobby(h);
        var gm = GameManager.Instance;
        OpenBoots(h, "MuflisMode");
        // The client still holds the old list, so it shows the 500 boot as enabled. The join goes
        // out anyway, and the 300 chips on the server make the player busted.
        lock (h.Server.State) h.Server.State.ById(gm.player.tpId).Chips = 300;   // spent since the list came
        h.Click(Boots + "/1", "BootSelectionPanelCtrl");                          // 500, shown enabled
        // Busting opens the store's first-purchase offer headed "Out of chips?" and shows the
        // video button and its label.
        Assert.True(h.RunUntil(() => h.Label(Lobby + "/Store/FirstPurchaseOffer/SpecialOfferLabel") != null), "busted offer");
        Assert.True(gm.player.IsBusted);
        Assert.True(h.Active(Lobby + "/RightAnchor/VideoPlayBtn"));
        Assert.True(h.Active(Lobby + "/RightAnchor/Videolabel"));
        Assert.True(h.Requested("/games/new/Muflis", "/store/busted"));
        Assert.Equal("Out of chips?", h.Label(Lobby + "/Store/FirstPurchaseOffer/SpecialOfferLabel"));
        Assert.False(AtTable());

        // VIP takes no boot panel: straight to a VIP table with a boot the server picks.
        h.Click(Lobby + "/CenterAnchor/VipMode", "GameModeCtrl");
        Assert.True(h.RunUntil(AtTable), "VIP table");
        Assert.Equal("VIP", gm.table.variation);
        Assert.Equal(100, gm.table.bootAmount);
        // The VIP join's query ends in an empty "boot=", and the server seats the player at 100.
        Assert.Contains(h.Server.State.RequestLog(), r => r.Path == "/games/new/VIP" && r.Query.EndsWith("boot="));
    }

    [Fact]
    public void ABustedPlayerWatchesAVideoForTheServersReward()
    {
        using var h = new Harness();
        // 150 chips leave the guest busted when the lobby opens, which is why the video button
        // shows.
        string id = h.ReturningGuestToLobby(me => me.Chips = 150);
        var gm = GameManager.Instance;
        Assert.True(h.Active(Lobby + "/RightAnchor/VideoPlayBtn"));
        int before = gm.player.chipsBal;

        h.Click(Lobby + "/RightAnchor/VideoPlayBtn", "GameModeCtrl");
        Assert.True(h.RunUntil(() => h.Active(Panel + "/ErrorMsgPopup")), "reward message");
        Assert.True(h.Requested("/store/reward"));
        // The reward is derived from the server's count. For example, 150 before and 1150 on the
        // server give a reward of 1000, and the message then reads "SURPRISED! YOU GOT 1000 CHIPS.
        // KEEP PLAYING AND EARN MORE."
        int reward = AccountOf(h, id).Chips - before;
        Assert.True(reward > 0);
        Assert.Equal(gm.GetFormatedChips(before + reward), h.Label(Lobby + "/CenterAnchor/ChipsLabel"));
        Assert.Equal(("SURPRISED! You got " + reward + " chips. Keep playing and earn more.").ToUpper(), h.Label(Panel + "/ErrorMsgPopup/ErrorMsgLabel"));
        // With the reward added the player is no longer busted, so the video button hides.
        Assert.False(gm.player.IsBusted);
        Assert.False(h.Active(Lobby + "/RightAnchor/VideoPlayBtn"));
    }

    [Fact]
    public void OnlyAFacebookPlayerCreatesAPrivateTableWithTheChosenVariationAndBoot()
    {
        // The Facebook id is set, but the player is still a guest, so private mode is refused with
        // a message until the upgrade.
        Environment.SetEnvironmentVariable("FB_USER_ID", "70005");
        using var h = new Harness(settings: new ServerSettings { PrivateMaxBoot = 100 });
        // 2,000,000,000 chips is close to int.MaxValue (2,147,483,647), which puts the slider's
        // top boot near that limit.
        h.ReturningGuestToLobby(me => me.Chips = 2000000000);
        h.Click(Lobby + "/CenterAnchor/PrivateMode", "GameModeCtrl");
        Assert.True(h.Active(Panel + "/ErrorMsgPopup"));
        Assert.Equal("PLEASE LOGIN WITH FB IN ORDER TO ACCESS PRIVATE TABLE!", h.Label(Panel + "/ErrorMsgPopup/ErrorMsgLabel"));
        Assert.True(Scene.Find(Lobby + "/PrivateTable(Clone)") == null);

        // The upgrade links the guest to Facebook, and after that private mode opens its panel.
        LobbyLoginTests.UpgradeFromSettings(h);
        const string pt = Lobby + "/PrivateTable(Clone)/CreateTableCont";
        h.Click(Lobby + "/CenterAnchor/PrivateMode", "GameModeCtrl");
        Assert.True(h.RunUntil(() => h.Label(pt + "/SetAmountCont/BootAmountVal") == "100"), "private panel");
        // Only one variation is on at a time: choosing Joker turns Classic's on state off.
        h.Click(pt + "/VariationCont/JokerBtn", "PrivateOptCtrl");
        Assert.True(h.Active(pt + "/VariationCont/JokerBtn/OnState"));
        Assert.False(h.Active(pt + "/VariationCont/ClassicBtn/OnState"));
        var slider = Scene.Find(pt + "/SetAmountCont/BootSlider").GetComponent<UISlider>();
        // A step below the slider's end, near all of the 2,000,000,000 chips: written out in digits.
        slider.sliderValue = 1 - 1f / (slider.numberOfSteps - 1);
        uint top = uint.Parse(h.Label(pt + "/SetAmountCont/BootAmountVal"));
        Assert.InRange(top, 1999000000u, 2000000000u);
        // The controller's BootAmount is the same number the label shows.
        Assert.Equal(top, Scene.Find(Lobby + "/PrivateTable(Clone)").GetComponent<PrivateTableCtrl>().BootAmount);
        // The max bet is 128 times the boot. Near 2,000,000,000 that is about 2.56e11, far past
        // int, so the expected value is computed in long.
        Assert.Equal((top * 128L).ToString(), h.Label(pt + "/SetAmountCont/MaxBetVal"));
        // Two steps from the start gives a boot above 100, in multiples of 50, small enough for
        // int arithmetic.
        slider.sliderValue = 2f / (slider.numberOfSteps - 1);
        int boot = int.Parse(h.Label(pt + "/SetAmountCont/BootAmountVal"));
        Assert.True(boot > 100 && boot % 50 == 0, "boot " + boot);
        Assert.Equal((boot * 128).ToString(), h.Label(pt + "/SetAmountCont/MaxBetVal"));

        // Create uses the variation and boot chosen last.
        h.Click(pt + "/ActionCont/CreateBtn", "PrivateOptCtrl");
        Assert.True(h.RunUntil(AtTable), "private table");
        var table = GameManager.Instance.table;
        Assert.True(table.is_private_table);
        Assert.Equal("Joker", table.variation);
        Assert.Equal(boot, table.bootAmount);
        Assert.True(h.Requested("/games/private"));
    }

    [Fact]
    public void AKickShowsTheKickPanelAndAcceptRejoinsTheLastMode()
    {
        using var h = new Harness();
        LobbyLoginTests.ToLobby(h);
        var gm = GameManager.Instance;
        h.Click(Lobby + "/CenterAnchor/VipMode", "GameModeCtrl");
        Assert.True(h.RunUntil(AtTable), "table");

        // The kick is sent while the player is seated at the VIP table.
        Assert.True(h.Server.Kick(gm.player.tpId));
        Assert.True(h.RunUntil(() => Scene.Find(Lobby + "/KickMsgPanel(Clone)") != null && !AtTable()), "kick panel");
        Assert.True(gm.player.IsKicked);
        h.RunUntil(() => false, 1);   // the lobby's start leaves the panel open
        Assert.True(Scene.Find(Lobby + "/KickMsgPanel(Clone)") != null);

        // Accept asks for a table of the last mode again, with no boot (the server picks it), and sits there.
        int vipJoins = h.Requests.Count(p => p == "/games/new/VIP");
        h.Click(Lobby + "/KickMsgPanel(Clone)/AcceptBtn", "KickMsgPanelCtrl");
        Assert.True(h.RunUntil(() => h.Requests.Count(p => p == "/games/new/VIP") == vipJoins + 1), "rejoin asked");
        // The rejoin's query ends in an empty "boot=", like the first VIP join.
        Assert.EndsWith("boot=", h.Server.State.RequestLog().Last(r => r.Path == "/games/new/VIP").Query);
        Assert.True(h.RunUntil(AtTable), "back at a table");
        Assert.Equal("VIP", gm.table.variation);
    }
}
