// Lobby services: settings (toggles, language, links), invites, news, promo, tutorial, push notifications,
// the back key, the error popup, the loading tips and the carousel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

public class LobbyServiceTests
{
    /// <summary>
    /// Scene paths join object names with '/' under the harness's panel; "(Clone)" is the suffix
    /// Unity gives to instantiated prefabs, so these name the spawned lobby, settings and tutorial
    /// screens.
    /// </summary>
    const string Lobby = Harness.Panel + "/LobbyScreen(Clone)";
    const string Settings = Lobby + "/SettingPanel(Clone)";
    const string ErrorPopup = Harness.Panel + "/ErrorMsgPopup";
    const string Tutorial = Harness.Panel + "/TutorialScreen(Clone)";
    const string Nuf = Tutorial + "/NUF";
    /// <summary>
    /// Unlike the paths above, the carousel path is not under Harness.Panel and is looked up from
    /// the scene root.
    /// </summary>
    const string Carousel = "CarouselContainer/Carousel Root (2D)";

    // A returning guest in the lobby once its bonus check has gone out; atServer changes their account before the login.
    static GameManager ToLobby(Harness h, Action<Account> atServer = null)
    {
        h.ReturningGuestToLobby(atServer);
        // The lobby counts as reached only once WaitLobby also sees the bonus check request, so a
        // test that goes on from here does not race that request.
        Assert.True(WaitLobby(h), "lobby");
        return GameManager.Instance;
    }

    /// <summary>
    /// Both conditions must hold within RunUntil's default limit: the chips label exists and a
    /// /bonus/check request has been logged by the server.
    /// </summary>
    static bool WaitLobby(Harness h) => h.RunUntil(() => h.Label(Lobby + "/CenterAnchor/ChipsLabel") != null && h.Requested("/bonus/check"));
    static bool Open(string path) => Scene.Find(path) != null;
    /// <summary>
    /// Takes the body of the latest logged request to that path, so after repeated calls (such as
    /// /games/invite) it reads the newest one; Last throws if none was logged.
    /// </summary>
    static string Body(Harness h, string path) => h.Server.State.RequestLog().Last(r => r.Path == path).Body;
    /// <summary>
    /// A missing key gives null through the ?. operator; a number comes back as its JSON text, so a
    /// tutorial state of 0 reads as "0".
    /// </summary>
    static string Field(string body, string key) => JsonNode.Parse(body)[key]?.ToString();
    /// <summary>
    /// Holds the server state's lock while looking up the signed-in player's account, as every
    /// other read of that state here does.
    /// </summary>
    static Account Account(Harness h) { lock (h.Server.State) return h.Server.State.ById(GameManager.Instance.player.tpId); }
    /// <summary>
    /// An exact match against a whole output line, not a substring search within lines.
    /// </summary>
    static bool Said(Harness h, string line) => h.Output.Contains(line);

    static void OpenSettings(Harness h)
    {
        // The second argument of Click names the component that takes the click, as in every Click
        // call here; the panel counts as open once its player id label exists, within 2 seconds.
        h.Click(Lobby + "/RightAnchor/SettingsBtn", "GameModeCtrl");
        Assert.True(h.RunUntil(() => h.Label(Settings + "/PlayerIdVal") != null, 2), "settings panel");
    }

    static void WaitNufAt(Harness h, int page)
    {
        // w is one tutorial slide's width: slide n is shown when the NUF container sits at x = -n
        // * w, for example x ≈ -2w for the third slide, within 0.5.
        float w = Screen.width * GameObject.Find("Camera").GetComponent<Camera>().orthographicSize;
        Assert.True(h.RunUntil(() => Math.Abs(Scene.Find(Nuf).localPosition.x + page * w) < 0.5f, 3), "slide " + page);
    }

    [Fact]
    public void SettingsTogglesAndLanguageAreSavedToTheServerWhenThePanelCloses()
    {
        using var h = new Harness();
        var gm = ToLobby(h);
        OpenSettings(h);
        Assert.Equal("PLAYER ID: " + gm.player.tpId, h.Label(Settings + "/PlayerIdVal"));
        Assert.Equal("LOGIN", h.Label(Settings + "/FbBtn/Label"));

        // The toggles start from the player's settings (all on); music off stops the lobby's music at once.
        Assert.True(h.Active(Settings + "/MusicToogleBtn/OnSprite"));
        Assert.True(Scene.Find(Lobby).GetComponent<AudioSource>().isPlaying);
        // Each of the five toggles starts on, so one click apiece turns every one of them off.
        foreach (var t in new[] { "Music", "Sound", "Vibration", "Promos", "Friends" })
            h.Click(Settings + "/" + t + "ToogleBtn", "ToggleBtnCtrl");
        Assert.False(Scene.Find(Lobby).GetComponent<AudioSource>().isPlaying);
        Assert.True(h.Active(Settings + "/MusicToogleBtn/OffSprite"));
        Assert.False(h.Active(Settings + "/MusicToogleBtn/OnSprite"));
        // With music off the notch sits at x = -75, which the test takes as the off position.
        Assert.Equal(-75f, Scene.Find(Settings + "/MusicToogleBtn/NotchSprite").localPosition.x);
        Assert.False(gm.player.prefrences.soundOn);
        Assert.True(gm.player.prefrences.musicOn);   // the rest is kept when the panel closes

        // A language other than English is chosen (it says it is coming soon); English is no longer selected.
        h.Click(Settings + "/LangContainer/HindiToogleBtn", "LanguageOptCtrl");
        Assert.Equal("COMING SOON...", h.Label(ErrorPopup + "/ErrorMsgLabel"));
        Assert.True(h.Active(Settings + "/LangContainer/HindiToogleBtn/SelectedSprite"));
        Assert.True(h.Active(Settings + "/LangContainer/EngToogleBtn/DeselectedSprite"));

        // Closing is what sends the settings, so the wait needs both the panel gone and an
        // /account/prefs request, within 5 seconds.
        h.Click(Settings + "/CloseBtnTexture", "SettingOptCtrl");
        Assert.True(h.RunUntil(() => !Open(Settings) && h.Requested("/account/prefs"), 5), "panel closed, settings saved");
        var a = Account(h);
        // The five toggled flags are all saved off.
        Assert.False(a.Music || a.Sounds || a.Vibration || a.Promos || a.Friends);
        // FreeChips and Invites had no toggle clicked here and stay on.
        Assert.True(a.FreeChips && a.Invites);
        // Choosing Hindi is saved as the code "hi".
        Assert.Equal("hi", a.Language);
        Assert.False(gm.player.prefrences.musicOn);
        Assert.Equal("hi", gm.player.prefrences.lang);
    }

    [Fact]
    public void SettingsLinksOpenMoreGamesSupportFeedbackAndTheRatePrompt()
    {
        using var h = new Harness();
        var gm = ToLobby(h);
        OpenSettings(h);
        // All four links are clicked in one pass; their effects are checked afterwards as lines in
        // the harness output.
        foreach (var b in new[] { "MoreGamesBtn", "SupportBtn", "FeedbackBtn", "RateUsBtn" })
            h.Click(Settings + "/" + b, "SettingOptCtrl");

        Assert.True(Said(h, "OpenURL: market://search?q=pub:Garrovan"));
        // The subject carries the client version after an encoded space (%20).
        Assert.True(Said(h, "OpenURL: mailto:support@garrovan.com?subject=SLTP%20version%20" + gm.CLIENT_VERSION));
        // The feedback link carries the push user id that OneSignal handed over, the one registration sent.
        string did = Field(Body(h, "/account/reg"), "device_player_id");
        // The registration body must have carried a non-empty push id, and the client must still
        // hold the same one.
        Assert.False(string.IsNullOrEmpty(did));
        Assert.Equal(did, gm.PushNotiUserId);
        Assert.True(Said(h, "OpenURL: " + gm.config.app_url + "/feedback?pid=" + gm.player.tpId + "&did=" + did));
        // The prompt answers declined here, and the panel hears it.
        Assert.True(Said(h, "GoogleAnalytics: event SettingsPanel / RateUsActions / DeclinedToRate / 0"));

        // The Twitter button in settings only shows the coming-soon popup.
        h.Click(Settings + "/TwitterBtn", "SettingOptCtrl");
        Assert.True(h.Active(ErrorPopup));
        Assert.Equal("COMING SOON...", h.Label(ErrorPopup + "/ErrorMsgLabel"));
    }

    [Fact]
    public void LobbyInvitesGoByWhatsAppAndTwitterAndForAFacebookPlayerByFacebook()
    {
        using var h = new Harness();
        // The finally block calls FB.LogOut even when an assertion fails, so the Facebook login
        // made here does not carry over into the next test.
        try
        {
            var gm = ToLobby(h);
            h.Click(Lobby + "/RightAnchor/InviteFriendsBtn", "GameModeCtrl");
            // Open is checked without waiting, so the invite panel has to appear during the click
            // itself.
            Assert.True(Open(Lobby + "/Invite"));

            h.Click(Lobby + "/Invite/WhatsappBtn", "InviteOptCtrl");
            Assert.True(h.RunUntil(() => h.Output.Any(l => l.StartsWith("whatsapp://send?text=")), 3), "whatsapp message");
            // Each share sends a /games/invite request whose body names the channel and an
            // "invite" cue.
            Assert.Equal("WhatsApp", Field(Body(h, "/games/invite"), "type"));
            Assert.Equal("invite", Field(Body(h, "/games/invite"), "cue"));
            string uri;
            // The invite link is built from the key of the newest invite the server stored, read
            // under its lock.
            lock (h.Server.State) uri = "http://g.cardclub.example/i/" + h.Server.State.Invites.Last().Key;
            string msg = gm.config.inv_game + " " + uri + " " + gm.config.app_tag;
            Assert.True(Said(h, "whatsapp://send?text=" + WWW.EscapeURL(msg)));

            h.Click(Lobby + "/Invite/TwitterBtn", "InviteOptCtrl");
            Assert.True(h.RunUntil(() => h.Output.Any(l => l.StartsWith("OpenURL: https://twitter.com/share?text=")), 3), "tweet");
            // Each share stores a new invite, so the key is read again before the tweet is
            // checked.
            lock (h.Server.State) uri = "http://g.cardclub.example/i/" + h.Server.State.Invites.Last().Key;
            Assert.True(Said(h, "OpenURL: https://twitter.com/share?text=" + WWW.EscapeURL(gm.config.inv_game + " " + uri + " " + gm.config.app_tag)));

            // A guest is told to link Facebook first; once linked (Settings > FbBtn) Facebook sends an app request.
            h.Click(Lobby + "/Invite/FacebookBtn", "InviteOptCtrl");
            // A guest gets the link-first message, upper-cased in the popup.
            Assert.Equal("Link your Facebook account in settings to invite FB friends!".ToUpper(), h.Label(ErrorPopup + "/ErrorMsgLabel"));
            OpenSettings(h);
            h.Click(Settings + "/FbBtn", "SettingOptCtrl");
            // After the Facebook link regType reads 2 (a new guest has 1), and both the settings
            // and invite panels have closed, within 10 seconds.
            Assert.True(h.RunUntil(() => gm.player.regType == 2 && !Open(Settings) && !Open(Lobby + "/Invite"), 10), "upgraded to Facebook");
            h.Click(Lobby + "/RightAnchor/InviteFriendsBtn", "GameModeCtrl");
            h.Click(Lobby + "/Invite/FacebookBtn", "InviteOptCtrl");
            Assert.True(h.RunUntil(() => h.Output.Any(l => l.StartsWith("Facebook: app request")), 3), "app request");
            Assert.Equal("Facebook", Field(Body(h, "/games/invite"), "type"));
            // Only the start of the request line is matched: its title and the opening of its
            // message.
            Assert.Contains(h.Output, l => l.StartsWith("Facebook: app request \"Royal Card Club\": Come and play a hand of Indian Poker"));
        }
        finally { Facebook.Unity.FB.LogOut(); }
    }

    [Fact]
    public void NewsPanelShowsThePictureAndItsPlayActionStartsTheMode()
    {
        using var h = new Harness();
        var gm = ToLobby(h);
        // No news: the dealer's message shows in the error popup, which closes.
        h.Click(Lobby + "/RightAnchor/MsgBtn", "GameModeCtrl");
        Assert.True(h.Active(ErrorPopup));
        Assert.Equal(gm.DealerChatMessages.NoNewsInGame.ToUpper(), h.Label(ErrorPopup + "/ErrorMsgLabel"));
        // This popup offers no OK button; it closes only through its close texture.
        Assert.False(h.Active(ErrorPopup + "/OkTexture"));
        h.Click(ErrorPopup + "/CloseTexture", "ErrorMsgCtrl");
        Assert.False(h.Active(ErrorPopup));

        const string pic = "http://api.teenpatti.example/img/news/1.png";
        lock (h.Server.State)
            h.Server.State.PendingNews = StandInServer.Obj("_id", "n1", "action", "play_Joker", "enable_share", false, "resource_url", pic, "showInterstitial", false);
        h.Start();
        // The restart gives a new GameManager, which is why gm is read again below.
        Assert.True(WaitLobby(h) && h.RunUntil(() => GameManager.Instance.TpCurrentNews.id == "n1", 3), "lobby with news");
        gm = GameManager.Instance;
        Assert.False(Open(Lobby + "/InGameNewsPanel"));   // not an interstitial

        // A picture that does not come is neither shown nor kept: the spinner stays, and the next open asks again.
        const string news = Lobby + "/InGameNewsPanel";
        // With the path in FailingPaths the server fails every request for that picture.
        lock (h.Server.State) h.Server.State.FailingPaths.Add("/img/news/1.png");
        h.Click(Lobby + "/RightAnchor/MsgBtn", "GameModeCtrl");
        Assert.True(h.RunUntil(() => Open(news) && h.Requested("/img/news/1.png"), 3), "picture asked");
        // A condition that never holds just runs one second of frames.
        h.RunUntil(() => false, 1);
        Assert.Null(gm.TpCurrentNews.news_texture);
        Assert.True(h.Active(news + "/PreloaderTexture"));
        h.Click(news + "/CloseTexture", "InGameNewsCtrl");
        Assert.True(h.RunUntil(() => !Open(news), 1), "news closed");
        // Clearing the list lets the next opening load the picture.
        lock (h.Server.State) h.Server.State.FailingPaths.Clear();

        h.Click(Lobby + "/RightAnchor/MsgBtn", "GameModeCtrl");
        Assert.True(h.RunUntil(() => Open(news) && !h.Active(news + "/PreloaderTexture") && gm.TpCurrentNews.news_texture != null, 5), "picture");
        // The loaded texture is named after the URL it came from.
        Assert.Equal(pic, Scene.Find(news + "/NewsTexture").GetComponent<UITexture>().mainTexture.name);

        h.Click(news + "/NewsTexture", "InGameNewsCtrl");
        // Tapping the picture runs the "play_Joker" action: the news closes, boot selection opens
        // and the boots are requested, within 3 seconds.
        Assert.True(h.RunUntil(() => !Open(news) && Open(Lobby + "/BootSelectionPanel") && h.Requested("/games/boots"), 3), "boot selection");
        Assert.Equal("JokerMode", gm.CURRENT_GAME_MODE);
        Assert.Equal("Joker", gm.BOOT_MODE);
    }

    [Fact]
    public void AnAdSeenAtTheBonusCheckOpensThePromoPanelAtTheNextLobbyAndItCloses()
    {
        using var h = new Harness();
        // Before login the server's Ad flag is set and the next bonus is put an hour ahead, so the
        // bonus check carries the ad.
        var gm = ToLobby(h, me => { h.Server.State.Ad = true; me.NextBonusAt = DateTime.UtcNow.AddHours(1); });
        Assert.True(h.RunUntil(() => gm.showAdPanel, 3), "ad noted");
        // The ad is only noted: no promo panel opens in the lobby already showing.
        Assert.False(h.RunUntil(() => Open(Lobby + "/VideoPromoPanel(Clone)"), 3));

        // Back to the lobby through the tutorial's "don't want".
        OpenSettings(h);
        h.Click(Settings + "/TutorialBtn", "SettingOptCtrl");
        Assert.True(h.RunUntil(() => Open(Nuf), 2), "tutorial");
        h.Click(Nuf + "/NUF1/DontWantBtn", "TutorialCtrl");
        // The noted ad opens the promo panel when the lobby comes back.
        Assert.True(h.RunUntil(() => Open(Lobby + "/VideoPromoPanel(Clone)"), 4), "promo panel");
        // The panel counts as in place once its spring has brought it to y = -315.
        Assert.True(h.RunUntil(() => Scene.Find(Lobby + "/VideoPromoPanel(Clone)").localPosition.y == -315, 2), "sprung in");

        h.Click(Lobby + "/VideoPromoPanel(Clone)/CloseBtnTexture", "PromosOptCtrl");
        Assert.True(h.RunUntil(() => !Open(Lobby + "/VideoPromoPanel(Clone)"), 3), "promo closed");
        Assert.True(Open(Lobby));
    }

    [Fact]
    public void TutorialMovesThroughItsSlidesAndItsLastPlayButtonJoinsAClassicTable()
    {
        using var h = new Harness();
        var gm = ToLobby(h);
        OpenSettings(h);
        h.Click(Settings + "/TutorialBtn", "SettingOptCtrl");
        // The tutorial replaces the lobby rather than opening over it.
        Assert.True(h.RunUntil(() => Open(Nuf) && !Open(Lobby), 2), "tutorial instead of the lobby");
        float w = Screen.width * GameObject.Find("Camera").GetComponent<Camera>().orthographicSize;
        // The fourth slide sits three slide widths to the right, matching the spacing WaitNufAt
        // expects.
        Assert.Equal(3 * w, Scene.Find(Nuf + "/NUF4").localPosition.x);

        // "Don't want" records it and goes back to the lobby.
        h.Click(Nuf + "/NUF1/DontWantBtn", "TutorialCtrl");
        Assert.True(h.RunUntil(() => !Open(Tutorial) && Open(Lobby) && h.Requested("/account/tutorial"), 3), "lobby again");
        // Declining is recorded as state "0"; playing from the last slide records "1".
        Assert.Equal("0", Field(Body(h, "/account/tutorial"), "state"));

        // The back key on the second slide leaves too; the next opening starts again from the first slide.
        OpenSettings(h);
        h.Click(Settings + "/TutorialBtn", "SettingOptCtrl");
        Assert.True(h.RunUntil(() => Open(Nuf), 2), "tutorial again");
        h.Click(Nuf + "/NUF1/LetsPlayBtn", "TutorialCtrl"); WaitNufAt(h, 1);
        // On the second slide the back key leaves the tutorial.
        Host.PressBack();
        Assert.True(h.RunUntil(() => !Open(Tutorial) && Open(Lobby), 3), "lobby by the back key");

        OpenSettings(h);
        h.Click(Settings + "/TutorialBtn", "SettingOptCtrl");
        Assert.True(h.RunUntil(() => Open(Nuf), 2), "tutorial a third time");
        // Waiting for page 0 shows the new opening started from the first slide.
        WaitNufAt(h, 0);
        h.Click(Nuf + "/NUF1/LetsPlayBtn", "TutorialCtrl"); WaitNufAt(h, 1);
        h.Click(Nuf + "/NUF2/NUF2NextBtn", "TutorialCtrl"); WaitNufAt(h, 2);
        h.Click(Nuf + "/NUF3/NUF3NextBtn", "TutorialCtrl"); WaitNufAt(h, 3);
        // On the last slide the back key steps back one slide instead of leaving.
        Host.PressBack(); WaitNufAt(h, 2);
        h.Click(Nuf + "/NUF3/NUF3BackBtn", "TutorialCtrl"); WaitNufAt(h, 1);
        // A tap on the container itself advances one slide, here from the second slide to the
        // third.
        h.Click(Nuf, "TutorialCtrl"); WaitNufAt(h, 2);
        h.Click(Nuf + "/NUF3/NUF3NextBtn", "TutorialCtrl"); WaitNufAt(h, 3);
        h.Click(Nuf + "/NUF4/NUF4BackBtn", "TutorialCtrl"); WaitNufAt(h, 2);
        // A tap on the container while the move to the last slide runs lets that move finish.
        h.Click(Nuf + "/NUF3/NUF3NextBtn", "TutorialCtrl"); h.Click(Nuf, "TutorialCtrl"); WaitNufAt(h, 3);

        h.Click(Nuf + "/NUF4/NUF4PlayBtn", "TutorialCtrl");
        // Play on the last slide opens a Classic table, within 10 seconds.
        Assert.True(h.RunUntil(() => GameObject.Find("GameplayScreen(Clone)") != null && gm.table != null, 10), "table");
        Assert.False(Open(Tutorial));
        Assert.Equal("Classic", gm.table.variation);
        Assert.Equal("1", Field(Body(h, "/account/tutorial"), "state"));
        // Both the tutorial state and the new Classic game must have been requested.
        Assert.True(h.Requested("/account/tutorial", "/games/new/Classic"));
    }

    /// <summary>
    /// Pairs each "screen" value a notification can carry with the lobby child that it opens.
    /// </summary>
    static readonly (string screen, string panel)[] PnsPanels =
    {
        ("store", "Store"), ("leaderboard", "Leaderboard"), ("profile", "ProfilePanel(Clone)"),
        ("promo", "VideoPromoPanel(Clone)"), ("achievement", "AchievementPanel"),
    };

    /// <summary>
    /// Raises the opened event with a payload holding only the "screen" key.
    /// </summary>
    static void Notify(string screen) => OneSignal.RaiseNotificationOpened(new Dictionary<string, object> { { "screen", screen } });

    [Fact]
    public void APushNotificationOpensTheScreenItNamesInTheLobbyOrWhenTheLobbyStarts()
    {
        using var h = new Harness();
        var gm = ToLobby(h);
        foreach (var (screen, panel) in PnsPanels)
        {
            Notify(screen);
            Assert.True(h.RunUntil(() => Open(Lobby + "/" + panel), 2), screen);
            // Once a screen has opened, the stored screen name is cleared.
            Assert.Equal("", gm.PNS_screenName);
        }

        // Opened while the app is still loading: the lobby opens the screen when it starts.
        foreach (var (screen, panel) in PnsPanels)
        {
            // Each pass restarts the client and sends the notification while the loading screen is
            // up.
            h.Start();
            Assert.True(h.RunUntil(() => GameManager.Instance != null && GameObject.Find("LoadingScreen") != null, 1), "loading");
            Notify(screen);
            // During loading the name is only stored; the lobby opens that screen when it starts,
            // then clears it.
            Assert.Equal(screen, GameManager.Instance.PNS_screenName);
            Assert.True(WaitLobby(h) && h.RunUntil(() => Open(Lobby + "/" + panel), 2), screen + " at lobby start");
            Assert.Equal("", GameManager.Instance.PNS_screenName);
        }
    }

    [Fact]
    public void BackKeyClosesAPanelOrTheErrorPopupAndQuitsFromABareLobby()
    {
        using var h = new Harness();
        ToLobby(h);
        OpenSettings(h);
        // The back key first closes the open panel.
        Host.PressBack();
        Assert.True(h.RunUntil(() => !Open(Settings), 3), "settings closed");
        h.Click(Lobby + "/RightAnchor/MsgBtn", "GameModeCtrl");
        Assert.True(h.Active(ErrorPopup));
        Host.PressBack();
        Assert.True(h.RunUntil(() => !h.Active(ErrorPopup), 1), "popup closed");
        // Closing the popup must not also quit.
        Assert.DoesNotContain("Application.Quit", h.Output);

        // With nothing open, the back key quits, which the harness logs as "Application.Quit".
        Host.PressBack();
        Assert.True(h.RunUntil(() => Said(h, "Application.Quit"), 1), "quit");
    }

    [Fact]
    public void LoadingTipsCycleEachTimeTheTipFadesOut()
    {
        using var h = new Harness(withServer: false);   // stays on the loading screen
        h.Start();
        const string tip = Harness.Panel + "/LoadingScreen/GameCont/LoadingTxt";
        var seen = new List<string>();
        // Tips are collected whenever the label changes, skipping empty text and repeats of the
        // last tip; the loop stops at six entries or after 20 seconds.
        h.RunUntil(() =>
        {
            var t = h.Label(tip);
            if (!string.IsNullOrEmpty(t) && (seen.Count == 0 || seen[^1] != t)) seen.Add(t);
            return seen.Count == 6;
        }, 20);
        // Five different tips followed by the first again show the list wrapping around.
        Assert.Equal(new[] { "STACKING THE CHIPS", "SHUFFLING THE CARDS", "CALLING FRIENDS OVER", "BEST TEEN PATTI... ON THE INTERNET",
            "MIXING THE DRINKS", "STACKING THE CHIPS" }, seen);
    }

    [Fact]
    public void DraggingTheCarouselRecentresItAndATapOnASideItemBringsItToTheCentre()
    {
        using var h = new Harness();
        var gm = ToLobby(h);
        var carousel = Scene.Find(Carousel).GetComponent<CarouselController>();
        var panel = carousel.GetComponent<UIPanel>();
        // A clip width (z) above 0 shows the carousel has been laid out.
        Assert.True(h.RunUntil(() => panel.clipRange.z > 0, 1), "carousel laid out");
        // The clip is one cell (and a margin) high, about the panel's own centre.
        Assert.Equal(carousel.GridSize.y + 10, panel.clipRange.w);
        Assert.Equal(0, panel.clipRange.y);
        // Centred: chosen, the spring done, and nearer the clip centre than any other item (within a quarter cell).
        float Off(Transform t) => Math.Abs(t.localPosition.x - panel.clipRange.x);
        // Centred needs the carousel to have picked the item, its SpringPanel to have stopped, and
        // the item to be under a quarter cell from the centre and nearer than any other child.
        bool Centred(string item) => carousel.mCenteredObject.name == item && !carousel.GetComponent<SpringPanel>().enabled
            && Off(Scene.Find(Carousel + "/" + item)) < carousel.GridSize.x / 4
            && carousel.transform.Cast<Transform>().OrderBy(Off).First().name == item;

        // A drag that stops between Joker (200) and Hukam (400), nearer Joker.
        carousel.GetComponent<UIDraggablePanel>().Scroll(-5);
        Assert.True(h.RunUntil(() => Centred("Joker"), 2), "recentred on Joker");

        // The first tap on a side item only brings it to the centre; a second one opens it.
        h.Click(Carousel + "/Muflis", "CarouselData");
        Assert.True(h.RunUntil(() => Centred("Muflis"), 2), "Muflis centred");
        Assert.False(Open(Lobby + "/BootSelectionPanel"));
        h.Click(Carousel + "/Muflis", "CarouselData");
        // The second tap opens boot selection during the click itself, without a wait.
        Assert.True(Open(Lobby + "/BootSelectionPanel"));
        Assert.Equal("Muflis", gm.BOOT_MODE);

        // A click on the carousel background closes an open panel.
        OpenSettings(h);
        // A click on the carousel background closes the settings panel.
        h.Click("CarouselContainer/Carousel Root Bg (2D)", "CarouselBgCtrl");
        Assert.True(h.RunUntil(() => !Open(Settings), 3), "settings closed");
    }
}
