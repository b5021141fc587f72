// Getting into the lobby: a returning Facebook user, the login buttons after a refused login, a guest upgraded to
// Facebook from Settings, Facebook logout, and the app link that joins an invited table.
using System;
using System.Linq;
using Facebook.Unity;
using GameServer;
using UnityEngine;
using Xunit;

public class LobbyLoginTests : IDisposable
{
    internal const string Loading = Harness.Panel + "/LoadingScreen";
    internal const string Lobby = Harness.Panel + "/LobbyScreen(Clone)";
    const string LoginOptions = Loading + "/GameCont/LoginOptions";

    // The Facebook stand-in's session and settings are static: each test leaves them as it found them.
    public void Dispose() => ResetFacebook();
    internal static void ResetFacebook()
    {
        FB.LogOut();
        foreach (var v in new[] { "FB_USER_ID", "FB_USER_NAME", "FB_APP_LINK_URL" }) Environment.SetEnvironmentVariable(v, null);
    }

    internal static bool InLobby(Harness h) => h.Label(Lobby + "/CenterAnchor/ChipsLabel") != null;

    // A guest in the lobby: the first start registers them (and seats them), the second logs them in to the lobby.
    internal static void ToLobby(Harness h) => h.ReturningGuestToLobby();

    // Settings, then its Facebook button while it reads LOGIN: the guest becomes a Facebook player.
    internal static void UpgradeFromSettings(Harness h)
    {
        Assert.Equal("LOGIN", OpenSettings(h));
        h.Click(Lobby + "/SettingPanel(Clone)/FbBtn", "SettingOptCtrl");
        Assert.True(h.RunUntil(() => GameManager.Instance.player.regType == 2), "upgraded");
    }

    static string OpenSettings(Harness h)
    {
        h.Click(Lobby + "/LeftAnchor/SettingsBtn", "GameModeCtrl");
        Assert.True(h.RunUntil(() => h.Label(Lobby + "/SettingPanel(Clone)/FbBtn/Label") != null), "settings");
        return h.Label(Lobby + "/SettingPanel(Clone)/FbBtn/Label");
    }

    static Account AccountOf(Harness h, string id) { lock (h.Server.State) return h.Server.State.ById(id); }

    [Fact]
    public void AGuestUpgradedFromSettingsPlaysOnAsTheFacebookAccount()
    {
        Environment.SetEnvironmentVariable("FB_USER_ID", "70001");
        Environment.SetEnvironmentVariable("FB_USER_NAME", "Asha Fb");
        using var h = new Harness();
        ToLobby(h);
        var gm = GameManager.Instance;
        string id = gm.player.tpId;
        UpgradeFromSettings(h);

        // The same account, now a Facebook one, here and on the server; the guest keys are gone.
        Assert.Equal(id, gm.player.tpId);
        Assert.Equal("70001", gm.player.fbId);
        Assert.Equal("Asha Fb", gm.player.name);
        var account = AccountOf(h, id);
        Assert.Equal(2, account.RegType);
        Assert.Equal("70001", account.FbId);
        Assert.NotEmpty(PlayerPrefs.GetString("tp_player_fb_token"));
        Assert.False(PlayerPrefs.HasKey("guest_token"));
        Assert.Equal(gm.GetFormatedChips(account.Chips), h.Label(Lobby + "/CenterAnchor/ChipsLabel"));
        // The settings panel closes without sending its settings; the bonus is checked again.
        Assert.True(h.RunUntil(() => Scene.Find(Lobby + "/SettingPanel(Clone)") == null), "settings closed");
        Assert.DoesNotContain(h.Requests, p => p.EndsWith("/account/prefs"));
        Assert.Equal(2, h.Requests.Count(p => p.EndsWith("/bonus/check")));

        // The next start, Facebook still signed in, logs in as that account.
        h.Start();
        Assert.True(h.RunUntil(() => InLobby(h)), "lobby as Facebook");
        gm = GameManager.Instance;
        Assert.Equal(id, gm.player.tpId);
        Assert.Equal(2, gm.player.regType);
        Assert.Equal("70001", gm.player.fbId);
        Assert.Single(h.Requests, p => p.EndsWith("/account/reg"));
    }

    [Fact]
    public void AReturningFacebookUserSignsInAgainAndReachesTheLobby()
    {
        Environment.SetEnvironmentVariable("FB_USER_ID", "70002");
        using var h = new Harness();
        ToLobby(h);
        UpgradeFromSettings(h);
        string id = GameManager.Instance.player.tpId;

        // Facebook's session has ended and the sign-in is cancelled: the login buttons show, no one is logged in.
        FB.LogOut();
        Environment.SetEnvironmentVariable("FB_USER_ID", "");
        h.Start();
        Assert.True(h.RunUntil(() => h.Active(LoginOptions)), "login buttons");
        Assert.Null(GameManager.Instance.player);
        Assert.False(h.Active(Loading + "/GameCont/PreloaderTexture"));

        // Signed in again: /me, then a login with the stored player (no new registration).
        Environment.SetEnvironmentVariable("FB_USER_ID", "70002");
        int auths = h.Requests.Count(p => p.EndsWith("/account/auth"));
        h.Start();
        Assert.True(h.RunUntil(() => InLobby(h)), "lobby");
        var gm = GameManager.Instance;
        Assert.Equal(id, gm.player.tpId);
        Assert.Equal(2, gm.player.regType);
        Assert.Equal("70002", gm.player.fbId);
        Assert.Contains(h.Output, l => l.Contains("graph GET /me"));
        Assert.Equal(auths + 1, h.Requests.Count(p => p.EndsWith("/account/auth")));
        Assert.Single(h.Requests, p => p.EndsWith("/account/reg"));
        Assert.Null(GameObject.Find("LoadingScreen"));
    }

    [Fact]
    public void AFailedOrRefusedLoginShowsTheLoginButtonsWhereGuestAndFacebookLoginRegisterAnew()
    {
        using var h = new Harness();
        h.Start();
        Assert.True(h.RunUntil(() => PlayerPrefs.HasKey("guest_token")), "registered");
        string oldId = PlayerPrefs.GetString("tp_player_id");

        // A login that does not get through: the login buttons, the stored guest kept, and its button logs in again.
        lock (h.Server.State) h.Server.State.FailingPaths.Add("/account/auth");
        h.Start();
        Assert.True(h.RunUntil(() => h.Active(LoginOptions)), "login buttons after a failed login");
        Assert.True(h.Active(Harness.Panel + "/ErrorMsgPopup"));
        Assert.False(h.Active(Loading + "/GameCont/PreloaderTexture"));
        Assert.True(PlayerPrefs.HasKey("guest_token"));
        lock (h.Server.State) h.Server.State.FailingPaths.Clear();
        h.Click(LoginOptions + "/GuestLoginBtn", "LoginOptCtrl");
        Assert.True(h.RunUntil(() => InLobby(h)), "lobby after the failed login");
        Assert.Equal(oldId, GameManager.Instance.player.tpId);
        lock (h.Server.State) h.Server.State.ById(oldId).Token = "revoked";   // the stored token is no longer known

        h.Start();
        Assert.True(h.RunUntil(() => h.Active(LoginOptions)), "login buttons");
        Assert.True(h.Active(Harness.Panel + "/ErrorMsgPopup"));
        Assert.Equal("OOPS! SEEMS THE GATES ARE CLOSED AT THE MOMENT. PLEASE TRY AGAIN LATER.", h.Label(Harness.Panel + "/ErrorMsgPopup/ErrorMsgLabel"));
        Assert.False(h.Active(Loading + "/GameCont/PreloaderTexture"));
        Assert.False(PlayerPrefs.HasKey("guest_token"));
        Assert.Null(GameManager.Instance.player);

        h.Click(LoginOptions + "/GuestLoginBtn", "LoginOptCtrl");
        Assert.True(h.RunUntil(() => InLobby(h)), "lobby");
        var gm = GameManager.Instance;
        Assert.NotEqual(oldId, gm.player.tpId);
        Assert.Equal(1, gm.player.regType);
        Assert.Equal(gm.player.tpId, PlayerPrefs.GetString("guest_player_id"));
        Assert.Equal(2, h.Requests.Count(p => p.EndsWith("/account/reg")));
        Assert.Null(GameObject.Find("LoadingScreen"));

        // Refused again, the Facebook button registers a new Facebook player; the preloader it shows is hidden.
        lock (h.Server.State) h.Server.State.ById(gm.player.tpId).Token = "revoked";
        Environment.SetEnvironmentVariable("FB_USER_ID", "70006");
        h.Start();
        Assert.True(h.RunUntil(() => h.Active(LoginOptions)), "login buttons again");
        h.Click(LoginOptions + "/FLoginBtn", "LoginOptCtrl");
        Assert.True(h.RunUntil(() => InLobby(h)), "lobby as Facebook");
        Assert.Equal(2, GameManager.Instance.player.regType);
        Assert.Equal(3, h.Requests.Count(p => p.EndsWith("/account/reg")));
        Assert.True(h.RunUntil(() => !h.Active(LobbyPanelTests.Preloader)), "preloader hidden");
    }

    [Fact]
    public void FacebookLogoutReturnsToTheLoginButtons()
    {
        Environment.SetEnvironmentVariable("FB_USER_ID", "70003");
        using var h = new Harness();
        ToLobby(h);
        UpgradeFromSettings(h);
        string id = GameManager.Instance.player.tpId;
        Assert.True(h.RunUntil(() => Scene.Find(Lobby + "/SettingPanel(Clone)") == null), "settings closed");

        Assert.Equal("LOGOUT", OpenSettings(h));
        h.Click(Lobby + "/SettingPanel(Clone)/FbBtn", "SettingOptCtrl");
        Assert.True(h.RunUntil(() => h.Active(LoginOptions)), "login buttons");
        var gm = GameManager.Instance;
        Assert.False(FB.IsLoggedIn);
        Assert.Null(gm.player);
        Assert.True(h.RunUntil(() => GameObject.Find("LobbyScreen(Clone)") == null), "lobby gone");
        Assert.False(h.Active(Loading + "/GarrovanLogoTexture"));
        Assert.False(h.Active("CarouselContainer/Carousel Root (2D)"));
        Assert.False(PlayerPrefs.HasKey("tp_player_id"));
        Assert.False(PlayerPrefs.HasKey("tp_player_fb_token"));
        Assert.True(AccountOf(h, id).LoggedOut);
        Assert.DoesNotContain(h.Requests, p => p.EndsWith("/account/prefs"));

        // The Facebook button brings the same account back to the lobby.
        h.Click(LoginOptions + "/FLoginBtn", "LoginOptCtrl");
        Assert.True(h.RunUntil(() => InLobby(h)), "lobby again");
        Assert.Equal(id, gm.player.tpId);
        Assert.Equal(2, gm.player.regType);
        Assert.False(AccountOf(h, id).LoggedOut);
    }

    [Fact]
    public void AnAppLinkWithARequestIdJoinsTheInvitedTable()
    {
        Environment.SetEnvironmentVariable("FB_USER_ID", "70004");
        using var h = new Harness();
        ToLobby(h);
        UpgradeFromSettings(h);
        // A friend's private Hukam table and the request that invites this player to it.
        lock (h.Server.State)
        {
            h.Server.State.Tables.Add(new GameTable { Id = "t900", Variation = "Hukam", Boot = 100, Private = true });
            h.Server.State.Invites.Add(new Invite { Id = "inv900", Key = "k900", TableId = "t900", Type = "fb" });
        }
        h.Server.AddBot("t900");

        Environment.SetEnvironmentVariable("FB_APP_LINK_URL", "https://game.example/open?request_ids=inv900");
        h.Start();
        Assert.True(h.RunUntil(() => GameObject.Find("GameplayScreen(Clone)") != null), "invited table");
        var gm = GameManager.Instance;
        Assert.Equal("t900", gm.table.id);
        Assert.Equal("Hukam", gm.table.variation);
        Assert.True(gm.table.is_private_table);
        Assert.True(h.Requested("/account/auth", "/dealers/list", "/account/invite/accept", "/games/join"));
        Assert.Contains(h.Server.State.RequestLog(), r => r.Path == "/account/invite/accept" && r.Body.Contains("inv900") && r.Body.Contains("70004"));
        Assert.Null(GameObject.Find("LobbyScreen(Clone)"));
    }
}
