// Lobby panels a returning guest opens: store (packs, paid purchase, free bonus), first-purchase offer, leaderboard,
// achievements, own profile and avatar change.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

public class LobbyPanelTests
{
    const string Lobby = Harness.Panel + "/LobbyScreen(Clone)";
    /// <summary>
    /// The loading overlay, checked hidden after each purchase attempt so that neither a failure
    /// nor a success leaves it on screen.
    /// </summary>
    internal const string Preloader = "Camera/Anchor/PreloaderPanel/Preloader";

    // First start registers a guest; atServer runs on the server's account before the second start logs it in to the lobby.
    // It returns once the lobby's bonus check is answered (a new guest's bonus is ready): a store opened before that
    // counts that answer as its own and fills its rows before the packs arrive.
    static string OpenLobby(Harness h, Action<Account> atServer = null)
    {
        string id = h.ReturningGuestToLobby(atServer);
        Assert.True(h.RunUntil(() => h.Active(Lobby + "/BonusAnimSprite")), "bonus checked");
        return id;
    }

    /// <summary>
    /// Takes the same state lock as the server, so the client balance can be compared with the
    /// server's stored count.
    /// </summary>
    static int ServerChips(Harness h, string id) { lock (h.Server.State) return h.Server.State.ById(id).Chips; }

    // A Google Play receipt as Unibill gives it: the purchase data as JSON text under "json".
    static string Receipt(string sku) => $$"""{"json":"{\"orderId\":\"GPA.0001\",\"productId\":\"{{sku}}\"}","signature":"test"}""";

    /// <summary>
    /// Sends OnClick straight to the tile's GameObject, then steps the host with 0 so the handler's
    /// work runs before the next assertion.
    /// </summary>
    static void Tap(Transform t) { t.gameObject.SendMessage("OnClick"); Host.Step(0); }

    [Fact]
    public void StoreListsThePacksAndTheFreeRowAndOnlyAPaidPurchaseCreditsChips()
    {
        using var h = new Harness();
        string id = OpenLobby(h);
        var gm = GameManager.Instance;
        h.Click(Lobby + "/RightAnchor/StoreBtn", "GameModeCtrl");
        // Rows item0 onward hold one pack each. The row numbered Packs.Length is the free bonus
        // row.
        const string row = Lobby + "/Store/StoreScroller/item";
        var packs = StandInServer.Packs;
        // Waits for the free row's button label, which is the last row to be filled.
        Assert.True(h.RunUntil(() => h.Label(row + packs.Length + "/ChipsBtn/Label") != null), "store rows");
        for (int i = 0; i < packs.Length; i++)
        {
            // Chips use thousands separators ("n0"), and prices are shown after "$ ".
            Assert.Equal(string.Format("{0:n0}", packs[i].Chips), h.Label(row + i + "/ChipsLbl"));
            Assert.Equal("$ " + packs[i].Price, h.Label(row + i + "/ChipsBtn/Label"));
        }
        // The free row shows the server's configured bonus amount.
        Assert.Equal(string.Format("{0:n0}", h.Server.Settings.BonusChips), h.Label(row + packs.Length + "/ChipsLbl"));
        Assert.Equal("FREE", h.Label(row + packs.Length + "/ChipsBtn/Label"));
        Assert.False(h.Active(Lobby + "/Store/PreloaderTexture"));

        // The billing stand-in answers unpaid: nothing is bought.
        int chips = gm.player.chipsBal;
        string label = h.Label(Lobby + "/CenterAnchor/ChipsLabel");
        h.Click(row + "1/ChipsBtn", "StoreOptCtrl");
        h.RunUntil(() => false, 2);
        // The failed purchase is only written to the output with its sku. No buy request is sent,
        // and no balance changes.
        Assert.Contains(h.Output, l => l.Contains("purchase of " + packs[1].Sku + " failed"));
        Assert.DoesNotContain(h.Requests, p => p.EndsWith("/store/buy"));
        Assert.False(h.Active(Preloader));
        Assert.Equal(chips, gm.player.chipsBal);
        Assert.Equal(chips, ServerChips(h, id));
        Assert.Equal(label, h.Label(Lobby + "/CenterAnchor/ChipsLabel"));

        // Paid (test store only): the receipt goes to store/buy and the pack's chips are credited.
        Unibiller.TestStore = item => Receipt(item.Id);
        try
        {
            h.Click(row + "1/ChipsBtn", "StoreOptCtrl");
            Assert.True(h.RunUntil(() => gm.player.chipsBal == chips + packs[1].Chips), "credited");
        }
        finally { Unibiller.TestStore = null; }
        // Exactly one store/buy request went out: only the paid attempt reached the server.
        Assert.Single(h.Requests, p => p.EndsWith("/store/buy"));
        Assert.Equal(chips + packs[1].Chips, ServerChips(h, id));
        Assert.Equal(gm.GetFormatedChips(chips + packs[1].Chips), h.Label(Lobby + "/CenterAnchor/ChipsLabel"));
        Assert.False(h.Active(Preloader));
    }

    [Fact]
    public void FirstPurchaseOfferOpensFromTheBonusCheckAndItsBuyButtonGoesToBilling()
    {
        using var h = new Harness();
        // The offer is queued on the server before login, so the lobby's bonus check brings it.
        string id = OpenLobby(h, _ => h.Server.State.PendingOffer = StandInServer.Obj("chips", 60000, "price", "4.99", "sku", "chips_60k",
            "time_remain", 3600, "cap", "FIRST BUY", "cta", "BUY NOW", "sub", "Hurry"));
        var gm = GameManager.Instance;
        const string offer = Lobby + "/Store/FirstPurchaseOffer";
        Assert.True(h.RunUntil(() => h.Active(offer)), "offer");
        // While the offer shows, OpenStoreForAll is false and the pack list is hidden. After a
        // purchase the flag turns true.
        Assert.False(gm.OpenStoreForAll);
        Assert.False(h.Active(Lobby + "/Store/StoreScroller"));
        // The price label joins the chip count and the price: 60000 and 4.99 read "60000 FOR ONLY
        // $ 4.99".
        Assert.Equal("60000 FOR ONLY $ 4.99", h.Label(offer + "/PriceLabel"));
        Assert.Equal("FIRST BUY", h.Label(offer + "/SpecialOfferLabel"));
        // A time_remain of 3600 seconds reads 00:59:59 after one tick.
        Assert.True(h.RunUntil(() => h.Label(offer + "/TimeLabel") == "00:59:59"), "countdown");

        int chips = gm.player.chipsBal;
        string bought = null;
        // Records the item billing is asked for, so the test can show it is the offer's sku.
        Unibiller.TestStore = item => { bought = item.Id; return Receipt(item.Id); };
        try
        {
            h.Click(offer + "/BuyBtnTexture", "SpecialOfferCtrl");
            // Waits for both the credit and the store closing.
            Assert.True(h.RunUntil(() => gm.player.chipsBal == chips + 60000 && !h.Active(Lobby + "/Store")), "bought, offer closed");
        }
        finally { Unibiller.TestStore = null; }
        Assert.Equal("chips_60k", bought);
        Assert.Equal(chips + 60000, ServerChips(h, id));
        Assert.True(gm.OpenStoreForAll);
    }

    [Fact]
    public void FreeBonusIsClaimedCountsDownAndCanBeClaimedAgain()
    {
        using var h = new Harness();
        // A 3-second interval lets the second claim happen within the test's run.
        h.Server.Settings.BonusIntervalSeconds = 3;
        string id = OpenLobby(h);
        var gm = GameManager.Instance;
        int bonus = h.Server.Settings.BonusChips;
        h.Click(Lobby + "/BonusChipsBtn", "GameModeCtrl");
        // With the packs in rows 0 to 3, item4 is the free row, the same one the store test finds
        // at Packs.Length.
        const string free = Lobby + "/Store/StoreScroller/item4";
        Assert.True(h.RunUntil(() => h.Label(free + "/ChipsBtn/Label") == "FREE"), "free row");

        int chips = gm.player.chipsBal;
        h.Click(free + "/ChipsBtn", "StoreOptCtrl");
        Assert.True(h.RunUntil(() => gm.player.chipsBal == chips + bonus), "claimed");
        Assert.Equal(chips + bonus, ServerChips(h, id));
        // After a claim the row's caption reads FREE CHIPS and the lobby's bonus animation is
        // hidden.
        Assert.Equal("FREE CHIPS", h.Label(free + "/ChipsLbl"));
        Assert.False(h.Active(Lobby + "/BonusAnimSprite"));
        // The countdown starts from the server's 3 seconds, so it reads between 00:00:00 and
        // 00:00:03.
        Assert.True(h.RunUntil(() => Regex.IsMatch(h.Label(free + "/ChipsBtn/Label"), @"^00:00:0[0-3]$")), "countdown");
        Assert.True(h.RunUntil(() => h.Label(Lobby + "/CenterAnchor/ChipsLabel") == gm.GetFormatedChips(chips + bonus)), "lobby chips");

        // A tap during the countdown claims nothing (two claims in all, below).
        h.Click(free + "/ChipsBtn", "StoreOptCtrl");

        // The countdown ends: the row reads FREE again and, once the server's interval has passed, claims again.
        DateTime next; lock (h.Server.State) next = h.Server.State.ById(id).NextBonusAt;
        Assert.True(h.RunUntil(() => h.Label(free + "/ChipsBtn/Label") == "FREE" && DateTime.UtcNow > next), "claimable again");
        h.Click(free + "/ChipsBtn", "StoreOptCtrl");
        Assert.True(h.RunUntil(() => gm.player.chipsBal == chips + 2 * bonus), "claimed again");
        Assert.Equal(chips + 2 * bonus, ServerChips(h, id));
        // Exactly two claim requests means the tap during the countdown sent nothing.
        Assert.Equal(2, h.Requests.Count(p => p.EndsWith("/bonus/claim")));
    }

    [Fact]
    public void LeaderboardShowsTheServersGlobalAndFriendsRows()
    {
        using var h = new Harness();
        Account rich = null, friend = null;
        string id = OpenLobby(h, me =>
        {
            // Both accounts are created before login. The rich one at 90000 ranks above the guest
            // and the friend at 5000 below. The friend's FbId is what puts it in the friends list.
            rich = h.Server.NewAccount(false); rich.Chips = 90000; rich.Avatar = "1500";
            friend = h.Server.NewAccount(false); friend.Chips = 5000; friend.FbId = "77001"; friend.Avatar = "3";
        });
        const string lb = Lobby + "/Leaderboard";
        h.Click(Lobby + "/RightAnchor/LeaderboardBtn", "GameModeCtrl");
        const string global = lb + "/GlobalDetailCont/InTop100/GlobalScroller/";
        // The global path ends in "/" so row numbers can be appended directly. The friends path
        // does not, so "/" is added at each use.
        const string friends = lb + "/FriendDetailCont/InTop100/GlobalScroller";
        Assert.True(h.RunUntil(() => h.Label(global + "2/PlayerName") != null && Scene.Find(friends + "/1") != null), "rows");
        string me = GameManager.Instance.player.name;
        // Names are shown in upper case in chip order: rich, player, friend, ranked 1 to 3.
        Assert.Equal(new[] { rich.Name, me, friend.Name }.Select(n => n.ToUpper()), Enumerable.Range(0, 3).Select(i => h.Label(global + i + "/PlayerName")));
        Assert.Equal(new[] { "1", "2", "3" }, Enumerable.Range(0, 3).Select(i => h.Label(global + i + "/Rank")));
        Assert.Equal("90000", h.Label(global + "0/ChipsWon"));
        // The rich account's avatar "1500" is fetched as an uploaded picture.
        Assert.True(h.Requested("/img/prof/1500.jpg"));
        Assert.False(h.Active(lb + "/GlobalDetailCont/NotInTop100"));
        Assert.False(h.Active(lb + "/PreloaderTexture"));

        // Friends: the player and the Facebook friend, padded to seven with invite tiles.
        var list = Scene.Find(friends);
        // Two player rows plus five invite tiles make seven.
        Assert.Equal(7, list.childCount);
        Assert.Equal(new[] { me.ToUpper(), friend.Name.ToUpper() }, new[] { "0", "1" }.Select(n => h.Label(friends + "/" + n + "/PlayerName")));
        Assert.Equal(5, Enumerable.Range(0, 7).Count(i => list.GetChild(i).GetComponent<LbInviteFriendCtrl>() != null));

        // The two tabs toggle: only one detail container is active at a time.
        h.Click(lb + "/FriendBtn", "LeaderboardOptCtrl");
        Assert.True(h.Active(lb + "/FriendDetailCont"));
        Assert.False(h.Active(lb + "/GlobalDetailCont"));
        h.Click(lb + "/GlobalBtn", "LeaderboardOptCtrl");
        Assert.True(h.Active(lb + "/GlobalDetailCont"));
        Assert.False(h.Active(lb + "/FriendDetailCont"));
    }

    [Fact]
    public void AchievementsMarkReadOnceShowTheDetailAndShare()
    {
        using var h = new Harness();
        string id = OpenLobby(h, me => { h.Server.UnlockAchievement(me.Id, "14H"); h.Server.UnlockAchievement(me.Id, "9C"); });
        var gm = GameManager.Instance;
        Assert.True(h.RunUntil(() => h.Active(Lobby + "/RightAnchor/AchievementBtn")), "unread button");
        Assert.Equal("2", h.Label(Lobby + "/RightAnchor/AchievementBtn/UnreadLabel"));
        h.Click(Lobby + "/RightAnchor/AchievementBtn", "GameModeCtrl");
        const string panel = Lobby + "/AchievementPanel";
        // The grid holds 52 tiles, one per card, and the wait lasts until all of them exist.
        Assert.True(h.RunUntil(() => Scene.Find(panel + "/AchievementScroller") is Transform s && s != null && s.childCount == 52), "grid");
        // Only unlocked tiles carry AchieUnlockedStateCtrl. That gives the two unlocked cards,
        // whose values sort ordinally as "9" then "A".
        var tiles = Scene.Find(panel + "/AchievementScroller").Cast<Transform>().Where(t => t.GetComponent<AchieUnlockedStateCtrl>() != null).ToList();
        Assert.Equal(new[] { "9", "A" }, tiles.Select(t => t.Find("CardValue").GetComponent<UILabel>().text).OrderBy(v => v));
        var ace = tiles.Single(t => t.Find("CardValue").GetComponent<UILabel>().text == "A");
        var nine = tiles.Single(t => t != ace);

        // The ace twice (marked once), then the nine: the count drops by exactly two.
        Tap(ace);
        Assert.True(h.RunUntil(() => gm.player.UnreadAchievements == 1), "ace marked");
        Tap(ace);
        Tap(nine);
        Assert.True(h.RunUntil(() => gm.player.UnreadAchievements == 0), "nine marked");
        h.RunUntil(() => false, 1);
        Assert.Equal(0, gm.player.UnreadAchievements);
        // Mark bodies are kept in request order, so the ace's card comes first and the nine's
        // second.
        var marks = h.Server.State.RequestLog().Where(r => r.Path == "/achievements/mark").Select(r => r.Body).ToList();
        Assert.Equal(2, marks.Count);
        Assert.Contains("14H", marks[0]);
        Assert.Contains("9C", marks[1]);
        lock (h.Server.State) Assert.Equal(new[] { "14H", "9C" }, h.Server.State.ById(id).Notified.OrderBy(c => c));

        // Each of the three taps left a detail panel, in tap order, so the first is the ace of
        // hearts.
        var details = Scene.Find(panel).Cast<Transform>().Where(t => t.GetComponent<AchievementDetailCtrl>() != null).ToList();
        Assert.Equal(3, details.Count);
        Assert.Equal("ACE OF HEARTS", details[0].Find("AchievementContain/AchievementName").GetComponent<UILabel>().text);

        // Share buttons of the last detail (nine of clubs): invite link with cue "achievement", then the platform.
        string detail = panel + "/" + details[2].name;
        // The last detail's path was built from its name first. Renaming the two earlier details
        // keeps Scene.Find on that path from landing on one of them.
        details[0].name = details[1].name = "Closed";
        string[] shown = { "Facebook: feed share http://g.cardclub.example/i/", "whatsapp://send?text=", "OpenURL: https://twitter.com/share?text=" };
        string[] buttons = { "FbBtn", "WhatsAppBtn", "TwitterBtn" };
        for (int i = 0; i < 3; i++)
        {
            h.Click(detail + "/AchievementContain/" + buttons[i], "AchievementDetailOtpCtrl");
            // Each share button writes an output line with its platform's prefix and the card's 9.
            Assert.True(h.RunUntil(() => h.Output.Any(l => l.Contains(shown[i]) && l.Contains("9"))), buttons[i]);
        }
        var invites = h.Server.State.RequestLog().Where(r => r.Host == "g.cardclub.example" && r.Path == "/games/invite").ToList();
        // One invite request per button, each carrying the cue "achievement".
        Assert.Equal(3, invites.Count);
        Assert.All(invites, r => Assert.Contains("\"cue\":\"achievement\"", r.Body));
        // The feed share text names the card and ends with that achievement's image under the app
        // URL.
        Assert.Contains(h.Output, l => l.Contains("feed share") && l.Contains("I unlocked 9 of Clubs in Teen Patti") && l.EndsWith(" " + StandInServer.AppUrl + "/img/ach/9C.png"));

        h.Click(detail + "/AchievementContain/CloseBtn", "AchievementDetailOtpCtrl");
        h.Click(panel + "/CloseBtnTexture", "AchievementOptCtrl");
        Assert.True(h.RunUntil(() => !h.Active(panel)), "panel closed");
        // After both achievements are read and the panel closes, the unread button hides.
        Assert.False(h.Active(Lobby + "/RightAnchor/AchievementBtn"));
    }

    [Fact]
    public void OwnProfileLoadsTheUploadedAvatarAndAnAvatarChangeShowsInIt()
    {
        using var h = new Harness();
        string id = OpenLobby(h);
        var gm = GameManager.Instance;
        // These values are set after the lobby opens but before the profile is asked for, so the
        // profile shows them. 2 won of 8 played is 25%.
        Account acc; lock (h.Server.State) { acc = h.Server.State.ById(id); acc.Avatar = "2001"; acc.GamesPlayed = 8; acc.GamesWon = 2; }
        h.Click(Lobby + "/LeftAnchor/PlayerInfo", "GameModeCtrl");
        const string profile = Lobby + "/ProfilePanel(Clone)";
        string s3 = StandInServer.AppUrl + "/img/prof/2001.jpg";
        UITexture Picture() => Scene.Find(profile + "/ProfileInfo/ProfileTexture").GetComponent<UITexture>();
        // The uploaded avatar's texture is named after its full URL under the app URL.
        Assert.True(h.RunUntil(() => h.Label(profile + "/ProfileInfo/NameVAL") != null && Picture().mainTexture?.name == s3), "profile with S3 avatar");
        Assert.Contains(h.Server.State.RequestLog(), r => r.Host == "api.teenpatti.example" && r.Path == "/img/prof/2001.jpg");
        Assert.Equal(gm.player.name.ToUpper(), h.Label(profile + "/ProfileInfo/NameVAL"));
        Assert.Equal(string.Format("{0:n0}", acc.Chips), h.Label(profile + "/ProfileInfo/BalanceVal"));
        Assert.Equal("8", h.Label(profile + "/PlayerGameInfo/HandPlayedValLabel"));
        Assert.Equal("2", h.Label(profile + "/PlayerGameInfo/HandWonValLabel"));
        Assert.Equal("25%", h.Label(profile + "/PlayerGameInfo/PercentValLabel"));
        // On the player's own profile the edit-avatar button shows and the actions container does
        // not.
        Assert.True(h.Active(profile + "/ProfileInfo/EditAvatarBtn"));
        Assert.False(h.Active(profile + "/ActionsContainer"));

        // Change avatar: the avatar panel lists the ten built-in ones; a tap saves it and reopens the profile with it.
        h.Click(profile + "/ProfileInfo/EditAvatarBtn", "ProfileActionCtrl");
        const string avatars = Lobby + "/AvatarPanel(Clone)/AvatarScrollPanel";
        Assert.True(h.RunUntil(() => Scene.Find(avatars + "/Avatar10") != null), "avatar panel");
        // The scroll panel holds exactly the ten built-in avatars.
        Assert.Equal(10, Scene.Find(avatars).childCount);
        h.Click(avatars + "/Avatar7", "SingleAvatarCtrl");
        // A built-in avatar's texture is named "Avatar/" followed by its number.
        Assert.True(h.RunUntil(() => h.Active(profile) && Picture().mainTexture?.name == "Avatar/7"), "profile with the new avatar");
        // The change is saved on the server's account and on the client's player.
        lock (h.Server.State) Assert.Equal("7", acc.Avatar);
        Assert.Equal("7", gm.player.avatarId);
        Assert.True(h.RunUntil(() => !h.Active(Lobby + "/AvatarPanel(Clone)")), "avatar panel closed");
    }
}
