// The start (example/Scene and the scripts it joins): first launch, returning guest, no network.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own harness and drives a start from the client's launch.
/// </summary>
public class StartTests
{
    const string Loading = Harness.Panel + "/LoadingScreen";

    static PlayerCtrl Seat(int n)
    {
        // Seats are named Player1 to Player5 under the table; the result is null while the
        // gameplay screen or that seat is missing.
        var t = Scene.Find(Harness.Panel + "/GameplayScreen(Clone)/Table/Player" + n);
        return t != null ? t.GetComponent<PlayerCtrl>() : null;
    }

    [Fact]
    public void FirstStartRegistersAGuestAndSeatsThemAtAClassicTable()
    {
        using var h = new Harness();
        // On a device whose locale writes decimals with a comma.
        var culture = CultureInfo.CurrentCulture;
        // The de-DE culture writes decimals with a comma; the finally block restores the previous
        // culture even when an assertion fails.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            h.Start();
            // The splash runs in order: the logo first, then the game splash, with the logo hidden
            // by then.
            Assert.True(h.RunUntil(() => h.Active(Loading + "/GarrovanLogoTexture")), "splash");
            Assert.True(h.RunUntil(() => h.Active(Loading + "/GameCont")), "game splash");
            Assert.False(h.Active(Loading + "/GarrovanLogoTexture"));
            Assert.True(h.RunUntil(() => GameObject.Find("GameplayScreen(Clone)") != null), "table screen");
        }
        finally { CultureInfo.CurrentCulture = culture; }

        var gm = GameManager.Instance;
        // Read during the start under the comma culture, the value must still come out as 0.2.
        Assert.Equal(0.2f, gm.config.owr_cmax);   // the server's decimal setting, read as written
        // On failure the message lists every logged request.
        Assert.True(h.Requested("/version/s", "/version/android", "/account/reg", "/gifts/list", "/dealers/list", "/games/new/Classic"),
            string.Join(" ", h.Requests));
        Assert.True(gm.IsNewUser);
        Assert.Equal(1, gm.player.regType);
        // The new id is saved under both preference keys.
        Assert.Equal(gm.player.tpId, PlayerPrefs.GetString("tp_player_id"));
        Assert.Equal(gm.player.tpId, PlayerPrefs.GetString("guest_player_id"));
        Assert.NotEmpty(gm.TpGiftsList);
        Assert.NotEmpty(gm.TpDealersList);
        Assert.Equal("Classic", gm.table.variation);
        // The first start goes straight to the table, with neither the loading screen nor the
        // lobby left.
        Assert.Null(GameObject.Find("LoadingScreen"));
        Assert.Null(GameObject.Find("LobbyScreen(Clone)"));

        // The player sits as Player3; the opponent the server adds sits in one of the other seats.
        int[] others = { 1, 2, 4, 5 };
        // Seat 3 is excluded because the player always sits there.
        Assert.True(h.RunUntil(() => others.Any(n => Seat(n).PlayerData != null)), "opponent seated");
        Assert.Same(gm.player, Seat(3).PlayerData);
        Assert.Equal(gm.player.name.ToUpper(), h.Label(Harness.Panel + "/GameplayScreen(Clone)/Table/Player3/PlayingState/BlindState/PlayerName"));
        var opponent = others.Select(Seat).First(s => s.PlayerData != null);
        Assert.NotEqual(gm.player.tpId, opponent.PlayerData.tpId);
        Assert.True(opponent.transform.Find("PlayingState").gameObject.activeSelf);
        Assert.Equal(opponent.PlayerData.name.ToUpper(), opponent.transform.Find("PlayingState/BlindState/PlayerName").GetComponent<UILabel>().text);
    }

    [Fact]
    public void SecondStartLogsInTheReturningGuestToTheLobby()
    {
        using var h = new Harness();
        string id = h.ReturningGuestToLobby();   // the second start uses the same preferences folder
        const string lobby = Harness.Panel + "/LobbyScreen(Clone)";
        var gm = GameManager.Instance;
        Assert.False(gm.IsNewUser);
        Assert.Equal(id, gm.player.tpId);
        // Registration happened only once across both starts; the second start authenticates
        // instead.
        Assert.Single(h.Requests, p => p.EndsWith("/account/reg"));
        Assert.True(h.Requested("/account/reg", "/version/android", "/account/auth"));
        Assert.Null(GameObject.Find("LoadingScreen"));
        Assert.Null(GameObject.Find("GameplayScreen(Clone)"));

        GameServer.Account account;
        lock (h.Server.State) account = h.Server.State.ById(id);
        Assert.Equal(gm.GetFormatedChips(account.Chips), h.Label(lobby + "/CenterAnchor/ChipsLabel"));
        // Level and XP are shown with "n0" grouping in the current culture.
        Assert.Equal(account.Level.ToString("n0"), h.Label(lobby + "/LeftAnchor/LevelDetail/LevelVal"));
        Assert.Equal(account.Xp.ToString("n0"), h.Label(lobby + "/LeftAnchor/LevelDetail/PointsLabel"));
    }

    [Fact]
    public void WithoutTheServerTheStartShowsTheNetworkError()
    {
        using var h = new Harness(withServer: false);
        h.Start();
        Assert.True(h.RunUntil(() => h.Active(Harness.Panel + "/NetErrorMsgPopup")), "network error popup");
        var gm = GameManager.Instance;
        Assert.False(gm._netStatus);

        // It goes no further: no version, no player, still on the loading screen.
        h.RunUntil(() => false, 5);
        Assert.Null(gm.player);
        Assert.Null(gm.config);
        Assert.False(PlayerPrefs.HasKey("tp_player_id"));
        Assert.NotNull(GameObject.Find("LoadingScreen"));
        Assert.Null(GameObject.Find("LobbyScreen(Clone)"));
        Assert.True(h.Active(Harness.Panel + "/NetErrorMsgPopup"));
    }
}
