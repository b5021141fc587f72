// The table's services: chat, gifts, the dealer, info, profiles, invites, leaving,
// switching, the store, level-up, achievements, the camera and the small services, each pressed as a player would.
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own seated harness, drives the client by clicking scene objects through it,
/// and then checks the client's GameManager and the server's account state, reading the server only
/// under its State lock. Disposing the harness at the end of each test ends that client and server.
/// </summary>
public class TableServiceTests
{
    /// <summary>
    /// Root path of the gameplay screen under the harness panel; nearly every scene path in these
    /// tests starts from it, so a rename of that clone breaks each lookup.
    /// </summary>
    const string G = Harness.Panel + "/GameplayScreen(Clone)";
    /// <summary>
    /// Read live on each use, so values always come from the client that the current test's harness
    /// started.
    /// </summary>
    static GameManager Gm => GameManager.Instance;

    // A first start: the new guest sits at a Classic table with the server's opponent. With a long countdown no
    // round starts, so chips change only by what the test does.
    static Harness Seated(Action<ServerSettings> settings = null, bool quiet = true)
    {
        // The quiet countdown is set first and the caller's action runs after it, so a caller that
        // sets CountdownSeconds wins; with quiet false and no action, the server's default
        // settings hold.
        var s = new ServerSettings(); if (quiet) s.CountdownSeconds = 600; settings?.Invoke(s);
        var h = new Harness(settings: s);
        h.Start();
        // Waits for both the screen and a filled opponent seat, since the screen can appear before
        // the opponent's data arrives.
        Assert.True(Until(h, () => GameObject.Find("GameplayScreen(Clone)") != null && Opponent() != null), "seated with an opponent");
        return h;
    }

    // Server and HTTP steps take real time, while simulated time runs ahead: bounds are generous in simulated time.
    static bool Until(Harness h, Func<bool> condition, float maxSimSeconds = 600) => h.RunUntil(condition, maxSimSeconds, 30);
    /// <summary>
    /// Returns null when the seat object is missing, so callers can filter without throwing.
    /// </summary>
    static PlayerCtrl Seat(int n) => Scene.Find(G + "/Table/Player" + n)?.GetComponent<PlayerCtrl>();
    /// <summary>
    /// Seat 3 is left out of the search, so only seats 1, 2, 4 and 5 are checked; the first one
    /// holding player data is returned, or null if none is filled yet.
    /// </summary>
    static PlayerCtrl Opponent() =>
        new[] { 1, 2, 4, 5 }.Select(Seat).FirstOrDefault(s => s != null && s.PlayerData != null);
    /// <summary>
    /// Looks the account up by the client's own id; Monitor locks are re-entrant, so ServerChips
    /// can call this while already holding the same lock.
    /// </summary>
    static Account Me(Harness h) { lock (h.Server.State) return h.Server.State.ById(Gm.player.tpId); }
    static int ServerChips(Harness h) { lock (h.Server.State) return Me(h).Chips; }
    // Packets with command c that the client sent.
    static int Sent(Harness h, string c) =>
        h.Server.State.PacketLog().Count(p => p.Incoming && p.Text.Contains("\"c\":\"" + c + "\""));
    /// <summary>
    /// True when the path no longer resolves, which is how closed panels are detected.
    /// </summary>
    static bool Gone(string path) => Scene.Find(path) == null;
    /// <summary>
    /// Compared against GetFormatedChips, so it checks the display format as well as the amount.
    /// </summary>
    static string TopBarChips => Scene.Label(G + "/TopBarCont/CenterAnchor/ChipsDetail/Balance");

    [Fact]
    public void ChatQuickAndTypedReachTheBubbleAndTheHistory()
    {
        using var h = Seated(s => s.AsciiText = false);   // text goes as UTF-8, more than one byte for a character
        string me = Gm.player.tpId;
        using var other = new OtherPlayer(h, "p77", "Ravi");
        // Three players are expected: this client, the server's opponent and p77.
        Assert.True(Until(h, () => Gm.table.players.Count == 3), "the other player seated (-4)");
        h.Click(G + "/TopBarCont/RightAnchor/ChatBtn", "GameplayActionCtrl");
        const string chat = G + "/ChatPanel(Clone)";
        Assert.False(Gone(chat));
        h.Click(chat + "/QuickChatScroller/Good Game/QuickChatDynamicBtn", "QuickChatActionCtrl");

        // The list only grows when the -19 echo comes back from the server, so the count proves
        // the round trip rather than a local append.
        Assert.True(Until(h, () => Gm.ChatList.Count == 1), "chat -19");
        Assert.Equal("GOOD GAME", Gm.ChatList[0].msg);
        Assert.Equal(Gm.player.name, Gm.ChatList[0].playerName);
        // The bubble shows the message uppercased, while the chat list keeps the original case.
        Assert.Equal("GOOD GAME", h.Label(G + "/" + me + "/Label"));   // the bubble at my seat, named by my id
        Assert.True(Until(h, () => Gone(chat)), "chat panel closed");

        // Typed: the input's label carries the caret, which is cut off; the message becomes a recent quick chat.
        h.Click(G + "/TopBarCont/RightAnchor/ChatBtn", "GameplayActionCtrl");
        var input = Scene.Find(chat + "/ChatInput").gameObject;
        // The component is added at runtime so that SendMessage("OnSubmit") finds a receiver on
        // the input object.
        input.AddComponent<OnChatInput>();
        // The trailing caret is cut off before sending: "Well done you|" becomes "Well done you".
        input.transform.Find("Label").GetComponent<UILabel>().text = "Well done you|";
        input.SendMessage("OnSubmit");
        Assert.True(Until(h, () => Gm.ChatList.Count == 2), "typed chat -19");
        Assert.Equal("Well done you", Gm.ChatList[1].msg);
        Assert.Equal("WELL DONE YOU", h.Label(G + "/" + me + "/Label"));
        // The recent message is stored uppercased under a key made of the player id followed by
        // recent_msg1.
        Assert.Equal("WELL DONE YOU", PlayerPrefs.GetString(me + "recent_msg1"));
        Assert.True(Until(h, () => Gone(chat)), "chat panel closed");

        // Every seat gets the messages: the other player's socket got both, and its own message comes to its seat.
        Assert.Equal(new[] { "GOOD GAME", "Well done you" }, other.ChatsFrom(me, 2));
        // The non-ASCII É checks that text travels as UTF-8 when AsciiText is off, both to the
        // client's list and to its uppercased bubble.
        other.Send("{\"c\":\"19\",\"message\":\"Namasté\"}");
        Assert.True(Until(h, () => Gm.ChatList.Count == 3), "the other player's chat");
        Assert.Equal("Ravi", Gm.ChatList[2].playerName);
        Assert.Equal("Namasté", Gm.ChatList[2].msg);
        Assert.Equal("NAMASTÉ", h.Label(G + "/p77/Label"));
        // p77 must have taken one of the searched seats for its bubble path to exist.
        Assert.Contains(new[] { 1, 2, 4, 5 }.Select(Seat), x => x.PlayerData?.tpId == "p77");

        // Opened again: the history holds the lines and the quick list starts with the recent message.
        h.Click(G + "/TopBarCont/RightAnchor/ChatBtn", "GameplayActionCtrl");
        // The condition is never true, so this only lets 0.1 simulated seconds pass while the
        // panel fills its lists; the result is ignored.
        Until(h, () => false, 0.1f);
        string history = h.Label(chat + "/ChatMessagesScroller/ChatMessages");
        string name = Gm.player.name.ToUpper();
        // Each history line is the sender's uppercased name, a colon, the [00FFFF] colour tag and
        // the uppercased message.
        Assert.Contains(name + ": [00FFFF]GOOD GAME", history);
        Assert.Contains(name + ": [00FFFF]WELL DONE YOU", history);
        Assert.Contains("RAVI: [00FFFF]NAMASTÉ", history);
        // The recent message becomes the first quick-chat button, and the button object is named
        // by its own text.
        Assert.Equal("WELL DONE YOU", h.Label(chat + "/QuickChatScroller/WELL DONE YOU/QuickChatDynamicBtn/Label"));
        h.Click(chat + "/CloseBtnTexture", "ChatOptCtrl");
        Assert.True(Until(h, () => Gone(chat)), "closed by its close button");
    }

    // A second player at the same table on a plain socket: an account on the server, then JOIN (2) to the table.
    sealed class OtherPlayer : IDisposable
    {
        /// <summary>
        /// Owned by this helper and closed in Dispose; the reader wraps the same stream.
        /// </summary>
        readonly System.Net.Sockets.TcpClient tcp;
        readonly StreamReader reader;
        public OtherPlayer(Harness h, string id, string name)
        {
            // The account is added before connecting so the token sent in JOIN matches a known
            // account.
            lock (h.Server.State) h.Server.State.Accounts.Add(new Account { Id = id, Token = "tok" + id, Name = name, Chips = 10000 });
            // Host comes from TEST_TABLE_IP or loopback, and the port from the server settings;
            // the 10 s receive timeout makes a read throw an IOException instead of blocking
            // forever when no chat arrives.
            tcp = new System.Net.Sockets.TcpClient(Environment.GetEnvironmentVariable("TEST_TABLE_IP") ?? "127.0.0.1", h.Server.Settings.TcpPort) { ReceiveTimeout = 10000 };
            reader = new StreamReader(tcp.GetStream());
            // Joins whatever table the client is seated at now, so the two players share it.
            Send("{\"c\":\"2\",\"tid\":\"" + Gm.table.id + "\",\"tok\":\"tok" + id + "\"}");
        }
        /// <summary>
        /// Each message is one UTF-8 line ending in a newline, matching the ReadLine framing used
        /// when reading.
        /// </summary>
        public void Send(string line) { var b = System.Text.Encoding.UTF8.GetBytes(line + "\n"); tcp.GetStream().Write(b, 0, b.Length); }
        // The next n chat messages (-19) from the given player that reached this socket.
        public string[] ChatsFrom(string playerId, int n)
        {
            var got = new System.Collections.Generic.List<string>();
            // Reads lines until n matching messages arrive; all other packets are read and
            // dropped, so they cannot be seen by a later call.
            while (got.Count < n)
            {
                var m = SimpleJSON.JSON.Parse(reader.ReadLine());
                // Only -19 packets whose from_player equals the given id count.
                if (m["c"].Value == "-19" && m["from_player"].Value == playerId) got.Add(m["message"].Value);
            }
            return got.ToArray();
        }
        public void Dispose() => tcp.Dispose();
    }

    [Fact]
    public void AGiftGoesToTheChosenPlayerAndCostsTheSender()
    {
        using var h = Seated();
        var opp = Opponent();
        int before = ServerChips(h);
        // The gift icon on the opponent's seat opens the gift panel already aimed at that
        // opponent.
        h.Click(G + "/Table/" + opp.name + "/PlayingState/BlindState/GiftIcon", "PlayerOptHandler");
        Assert.Equal(opp.PlayerData.tpId, Scene.Find(G + "/GiftPanel(Clone)").GetComponent<GiftPanelCtrl>().SendGiftTo);
        // Item3 gives gift "3", and its price is TpGiftsList[2], so the list index is one below
        // the item number.
        h.Click(G + "/GiftPanel(Clone)/GiftScroller/Grid/Item3", "OnGiftSelection");

        Assert.True(Until(h, () => opp.PlayerData.currentGift == "3"), "gift -8");
        int cost = int.Parse(Gm.TpGiftsList[2].cost);
        // Server and client must both drop by the same price: for example, 10,000 chips and a
        // 500-chip gift give 9,500 on each side.
        Assert.Equal(before - cost, ServerChips(h));
        Assert.Equal(before - cost, Gm.player.chipsBal);
        Assert.Equal(Gm.GetFormatedChips(before - cost), TopBarChips);
        Assert.True(Until(h, () => Gone(G + "/GiftPanel(Clone)")), "gift panel closed for the sender");
        // The gift flies to the receiver's seat and shows there.
        Assert.True(Until(h, () => opp.transform.Find("PlayingState/BlindState/GiftSprite").gameObject.activeSelf), "gift at the seat");
        Assert.Equal("3", opp.transform.Find("PlayingState/BlindState/GiftSprite").GetComponent<UISprite>().spriteName);
        // The sender's own gift slot stays at "0"; only the receiver's seat shows the gift.
        Assert.Equal("0", Gm.player.currentGift);

        // A gift (-8) to a player no longer seated flies to the table's middle and goes.
        Scene.Find(G).GetComponent<GameplayManager>().SendGiftToPlayer("4", opp.PlayerData.tpId, "p-gone");
        // The flying object, named after the sender's seat with TO appended, exists right after
        // the call and is removed later.
        Assert.False(Gone(G + "/" + opp.name + "TO"));
        Assert.True(Until(h, () => Gone(G + "/" + opp.name + "TO")), "gift gone");
    }

    [Fact]
    public void TippingCostsTheBootAndChangingTheDealerChangesItsPicture()
    {
        // A one-second countdown starts a round, and the 600 s turn keeps it in the turns phase,
        // where the tip button shows.
        using var h = Seated(s => { s.CountdownSeconds = 1; s.TurnSeconds = 600; }, quiet: false);
        // The tip button shows while turns are played; the long turn keeps the round there.
        Assert.True(Until(h, () => h.Active(G + "/TipBtn")), "turns in progress");
        // Read before the tip so later checks can subtract exact amounts.
        int before = ServerChips(h), boot = Gm.table.bootAmount;
        Assert.Equal(before, Gm.player.chipsBal);
        h.Click(G + "/TipBtn", "OnDealerSelection");
        // A tip costs exactly the boot: for example, 10,000 chips and a boot of 100 leave 9,900.
        Assert.True(Until(h, () => Gm.player.chipsBal == before - boot), "tip -6");
        Assert.Equal(before - boot, ServerChips(h));
        Assert.Equal(Gm.GetFormatedChips(before - boot), TopBarChips);
        // The popup must match one of the OnDealerTip lines with %NAME replaced by the player's
        // name and uppercased.
        Assert.Contains(h.Label(G + "/MsgPopup(Clone)/Label"), Gm.DealerChatMessages.OnDealerTip.Select(m => m.Replace("%NAME", Gm.player.name).ToUpper()));

        // Dealer panel from the dealer; the dealer already at the table is not bought again.
        h.Click(G + "/DealerTexture", "OnDealerSelection");
        const string dealers = G + "/DealerPanel(Clone)/DealerScrollPanel/";
        // One child per dealer in the list.
        Assert.Equal(Gm.TpDealersList.Count, Scene.Find(dealers.TrimEnd('/')).childCount);
        h.Click(dealers + "Dealer" + Gm.table.dealerId, "SingleDealerCtrl");
        // Choosing the dealer already at the table sends no command 7 and leaves the panel open.
        Assert.Equal(0, Sent(h, "7"));
        Assert.False(Gone(G + "/DealerPanel(Clone)"));

        h.Click(dealers + "Dealer3", "SingleDealerCtrl");
        Assert.True(Until(h, () => Gm.table.dealerId == "3"), "dealer -7");
        // Dealer3 is priced from TpDealersList[2], one below the dealer number, the same offset as
        // the gifts.
        int cost = int.Parse(Gm.TpDealersList[2].cost);
        // Costs add up: tip, then dealer.
        Assert.Equal(before - boot - cost, ServerChips(h));
        Assert.Equal(before - boot - cost, Gm.player.chipsBal);
        // The picture is loaded by the name Dealer/ followed by the dealer id.
        Assert.Equal("Dealer/3", Scene.Find(G + "/DealerTexture").GetComponent<UITexture>().mainTexture.name);
        Assert.True(Until(h, () => Gone(G + "/DealerPanel(Clone)")), "dealer panel closed");
    }

    [Fact]
    public void TheInfoPanelShowsBootLimitsAndTableId()
    {
        using var h = Seated();
        const string info = G + "/InfoPanel(Clone)";
        // A 10 s bound is enough for the start-up panel, which leaves after 5 s.
        Assert.True(Until(h, () => Gone(info), 10), "the panel shown at the start goes after 5 s");
        h.Click(G + "/TopBarCont/RightAnchor/InfoBtn", "GameplayActionCtrl");
        Until(h, () => false, 0.1f);
        var t = Gm.table;
        Assert.Equal(t.bootAmount.ToString("n0"), h.Label(info + "/TableInfoCont/BootValLabel"));
        // The blind limit is shown as a fixed 4, while the other limits scale with the boot.
        Assert.Equal("4", h.Label(info + "/TableInfoCont/BlindValLabel"));
        // Chaal limit is boot × 128 and pot limit boot × 1024: a boot of 100 shows 12,800 and
        // 102,400, with the current culture's group separators.
        Assert.Equal((t.bootAmount * 128).ToString("n0"), h.Label(info + "/TableInfoCont/ChaalValLabel"));
        Assert.Equal((t.bootAmount * 1024).ToString("n0"), h.Label(info + "/TableInfoCont/PotValLabel"));
        Assert.Equal("TABLE ID " + t.id, h.Label(info + "/TableIdForTesting"));

        // The hand-ranking button swaps the visible container instead of opening a new panel.
        h.Click(info + "/HandRankingBtn", "InfoActionCtrl");
        Assert.True(h.Active(info + "/HandRankingCont"));
        Assert.False(h.Active(info + "/TableInfoCont"));
        h.Click(info + "/CloseBtnTexture", "InfoOptCtrl");
        Assert.True(Until(h, () => Gone(info)), "closed");
    }

    [Fact]
    public void ASeatedPlayersProfileAndAnEmptySeatsInvite()
    {
        using var h = Seated();
        var opp = Opponent();
        h.Click(G + "/Table/" + opp.name, "PlayerCtrl");
        const string profile = G + "/ProfilePanel(Clone)";
        // The name is filled in only after the profile request answers, so the wait covers that
        // HTTP step.
        Assert.True(Until(h, () => h.Label(profile + "/ProfileInfo/NameVAL") == opp.PlayerData.name.ToUpper()), "profile shown");
        // The profile is requested by the opponent's id.
        Assert.Contains(h.Requests, p => p.EndsWith("/account/profile/" + opp.PlayerData.tpId));
        Assert.Equal(opp.PlayerData.chipsBal.ToString("n0"), h.Label(profile + "/ProfileInfo/BalanceVal"));
        Assert.Equal(opp.PlayerData.level.ToString("n0"), h.Label(profile + "/ProfileInfo/LevelVal"));
        // From another player's profile, a gift to them.
        Assert.True(h.Active(profile + "/ActionsContainer/GiftBtn"));
        h.Click(profile + "/ActionsContainer/GiftBtn", "ProfileActionCtrl");
        // A gift from the profile targets the profile's player, just as the seat's gift icon does.
        Assert.Equal(opp.PlayerData.tpId, Scene.Find(G + "/GiftPanel(Clone)").GetComponent<GiftPanelCtrl>().SendGiftTo);
        Assert.True(Until(h, () => Gone(profile)), "the profile closed for the gift panel");

        // An empty seat asks for an invite to this table and opens the invite panel.
        var empty = new[] { 1, 2, 4, 5 }.Select(Seat).First(s => s.PlayerData == null);
        // Tapping a seat with no player data opens an invite instead of a profile.
        h.Click(G + "/Table/" + empty.name, "PlayerCtrl");
        // table_id is filled from the invite reply, so this waits for the games/invite round trip.
        Assert.True(Until(h, () => Gm.GameInviteVal.table_id == Gm.table.id), "games/invite");
        Assert.True(h.Requested("/games/invite"));
        Assert.False(Gone(G + "/InvitePanel(Clone)"));
        Assert.True(Until(h, () => Gone(G + "/GiftPanel(Clone)")), "the gift panel closed for the invite");
        // Its Twitter button shares an invite link to this table.
        h.Click(G + "/InvitePanel(Clone)/TwitterBtn", "InviteOptCtrl");
        Assert.True(Until(h, () => h.Output.Any(l => l.Contains("twitter.com/share"))), "twitter opened");
        // The share sends a games/invite request whose body names Twitter and this table's id.
        Assert.Contains(h.Server.State.RequestLog(), r => r.Path.EndsWith("/games/invite") && r.Body.Contains("Twitter") && r.Body.Contains(Gm.table.id));
    }

    [Fact]
    public void LeavingByTheBackMenuReturnsToTheLobbyAndFreesTheSeat()
    {
        using var h = Seated();
        string tableId = Gm.table.id;
        h.Click(G + "/TopBarCont/LeftAnchor/BackBtn", "GameplayActionCtrl");
        // The exit button sits in the back menu, which the back button opens first.
        h.Click(G + "/GameBackMenu(Clone)/ExitTableBtn", "GameBackMenuCtrl");
        // The -3 reply makes the client drop its socket; a null myTcp shows it.
        Assert.True(Until(h, () => Gm.myTcp == null), "-3 closes the socket");
        Assert.NotNull(GameObject.Find("LobbyScreen(Clone)"));
        Assert.Null(GameObject.Find("GameplayScreen(Clone)"));
        // The server no longer seats the player anywhere.
        lock (h.Server.State) Assert.Null(h.Server.State.TableOf(Gm.player.tpId));
        Assert.False(Gm.player.IsBusted);
        // After a plain leave the lobby's video button stays hidden; the busted case shows it.
        Assert.False(h.Active(Harness.Panel + "/LobbyScreen(Clone)/RightAnchor/VideoPlayBtn"));
    }

    [Fact]
    public void ABustedLeaveReplyShowsTheBustedPanel()
    {
        // The server sends -3 busted when the player cannot pay the boot of the next round.
        using var h = Seated(s => s.CountdownSeconds = 3, quiet: false);
        // With zero chips the player cannot pay the boot when the three-second countdown ends.
        lock (h.Server.State) Me(h).Chips = 0;
        Assert.True(Until(h, () => GameObject.Find("LobbyScreen(Clone)") != null), "back in the lobby");
        Assert.True(Gm.player.IsBusted);
        Assert.True(Until(h, () => h.Active(Harness.Panel + "/LobbyScreen(Clone)/RightAnchor/VideoPlayBtn")), "busted video button");
        Assert.True(Until(h, () => h.Label(Harness.Panel + "/LobbyScreen(Clone)/Store/FirstPurchaseOffer/SpecialOfferLabel") == "Out of chips?"),
            "the busted offer panel");
        // The busted offer comes from a request to /store/busted.
        Assert.True(h.Requested("/store/busted"));
        Assert.Null(Gm.myTcp);
        Assert.Null(GameObject.Find("GameplayScreen(Clone)"));
    }

    [Fact]
    public void SwitchTableJoinsAnotherTableOfTheSameModeAndBootOnTheSameSocket()
    {
        using var h = Seated();
        string oldTable = Gm.table.id; int boot = Gm.table.bootAmount;
        // Kept so the switch can be shown to reuse this same socket object.
        var socket = Gm.myTcp;
        h.Click(G + "/TopBarCont/LeftAnchor/BackBtn", "GameplayActionCtrl");
        h.Click(G + "/GameBackMenu(Clone)/SwitchTableBtn", "GameBackMenuCtrl");
        // Waits for both a new table id and the screen, since the id can change before the screen
        // is rebuilt.
        Assert.True(Until(h, () => Gm.table.id != oldTable && GameObject.Find("GameplayScreen(Clone)") != null), "new table");
        Assert.Equal("Classic", Gm.table.variation);
        Assert.Equal(boot, Gm.table.bootAmount);
        Assert.Same(socket, Gm.myTcp);
        // The newest games/new request carries the mode in its path and the boot in its query.
        var join = h.Server.State.RequestLog().Last(r => r.Path.Contains("/games/new/"));
        Assert.EndsWith("/games/new/Classic", join.Path);
        Assert.Contains("boot=" + boot, join.Query);
        // Outgoing -1 packets are counted over the whole log, first seating included, and exactly
        // one must be found.
        Assert.Equal(1, h.Server.State.PacketLog().Count(p => !p.Incoming && p.Text.Contains("\"c\":\"-1\"")));
        lock (h.Server.State)
        {
            Assert.Equal(Gm.table.id, h.Server.State.TableOf(Gm.player.tpId).Id);
            // The player's seat on the old table is freed while the old table itself remains known
            // to the server.
            Assert.Null(h.Server.State.TableById(oldTable).SeatOf(Gm.player.tpId));
        }
        Assert.Null(GameObject.Find("LobbyScreen(Clone)"));
    }

    [Fact]
    public void TheStoreGivesTheBonusAndAPaidPurchasePushedByTheServerUpdatesTheChips()
    {
        using var h = Seated();
        h.Click(G + "/TopBarCont/RightAnchor/StoreBtn", "GameplayActionCtrl");
        const string store = G + "/Store";
        // Waits until the rows are filled; item4 is the free bonus row.
        Assert.True(Until(h, () => h.Label(store + "/StoreScroller/item4/ChipsBtn/Label") == "FREE"), "store rows");

        int before = ServerChips(h);
        h.Click(store + "/StoreScroller/item4/ChipsBtn", "StoreOptCtrl");
        // The bonus adds 1000 on both client and server.
        Assert.True(Until(h, () => Gm.player.chipsBal == before + 1000), "bonus claimed");
        Assert.Equal(before + 1000, ServerChips(h));
        Assert.Equal(Gm.GetFormatedChips(before + 1000), TopBarChips);

        // Unpaid (the billing stand-in's answer): nothing is bought.
        h.Click(store + "/StoreScroller/item0/ChipsBtn", "StoreOptCtrl");
        // With the default billing answer nothing is bought: no preloader, no /store/buy request
        // and an unchanged balance.
        Assert.False(Gm.Preloader.activeSelf);
        Assert.False(h.Requested("/store/buy"));
        Assert.Equal(before + 1000, Gm.player.chipsBal);

        // A paid purchase: the server credits the pack and pushes -21 (chips, packAmount) to the table.
        Unibiller.TestStore = item => "{\"orderId\":\"GPA.1\",\"productId\":\"" + item.Id + "\"}";
        // The finally block puts the static back, so a failure here cannot leave later tests with
        // paid purchases.
        try
        {
            h.Click(store + "/StoreScroller/item0/ChipsBtn", "StoreOptCtrl");
            // Waits both for the spend key written on -21 and for two command 37 packets from the
            // client.
            Assert.True(Until(h, () => PlayerPrefs.HasKey("user_spend_amount") && Sent(h, "37") >= 2), "-21 and the refresh");
        }
        finally { Unibiller.TestStore = null; }
        Assert.Equal(1, PlayerPrefs.GetInt("user_spend_amount"));   // the pack's price, from -21
        // The balance is the start plus the 1000 bonus plus the 10,000 pack: from 50,000 it
        // becomes 61,000.
        int after = before + 1000 + 10000;
        Assert.Equal(after, ServerChips(h));
        // The preloader shown for the purchase goes off once the update arrives.
        Assert.True(Until(h, () => !Gm.Preloader.activeSelf), "preloader off");
        Assert.Equal(after, Gm.player.chipsBal);
        Assert.Equal(Gm.GetFormatedChips(after), TopBarChips);

        h.Click(store + "/CloseBtnTexture", "StoreOptCtrl");
        Assert.True(Until(h, () => Gone(store)), "store closed");
    }

    [Fact]
    public void ALevelUpShowsTheCelebrationAndItsShareButtons()
    {
        // Short countdown and turns finish a round quickly, and the long game-over phase keeps the
        // celebration on screen.
        using var h = Seated(s => { s.CountdownSeconds = 1; s.TurnSeconds = 2; s.GameOverSeconds = 60; }, quiet: false);
        lock (h.Server.State) Me(h).Xp = 99;   // the next round's xp takes level 1 to 2
        const string fx = G + "/LevelUpEffect(Clone)";
        // Waits for the new level and for the label, whose lookup returns null while the effect is
        // missing.
        Assert.True(Until(h, () => Gm.player.level == 2 && h.Label(fx + "/SharingOptions/LevelupVal") != null), "-22 and the celebration");
        Assert.Equal("LEVEL 2", h.Label(fx + "/SharingOptions/LevelupVal"));
        Assert.Equal("2", h.Label(G + "/TopBarCont/LeftAnchor/LevelDetail/LevelVal"));
        Assert.True(h.Active(fx + "/BaseElements/SunnyDance2"));
        // The share buttons appear after the celebration starts, not with it.
        Assert.True(Until(h, () => h.Active(fx + "/SharingOptions")), "share buttons shown");
        // With the share buttons the dance fades out over time, not at once.
        var dance = Scene.Find(fx + "/BaseElements/SunnyDance2").GetComponent<SpriteRenderer>();
        Until(h, () => false, 0.2f);
        // After 0.2 s the alpha is only part of the way down, which shows a gradual fade.
        Assert.InRange(dance.color.a, 0.5f, 0.95f);
        Assert.True(Until(h, () => dance.color.a < 0.05f, 10), "faded");
        // The message is LevelUp[2], indexed by the new level, with %NAME replaced and uppercased.
        Assert.Equal(Gm.DealerChatMessages.LevelUp[2].Replace("%NAME", Gm.player.name).ToUpper(), h.Label(fx + "/SharingOptions/LevelupMsg"));

        h.Click(fx + "/SharingOptions/TwitterBtnTexture", "LevelupSharingCtrl");
        Assert.True(Until(h, () => h.Output.Any(l => l.Contains("twitter.com"))), "twitter share opened");
        h.Click(fx + "/SharingOptions/CloseBtnTexture", "LevelupSharingCtrl");
        // Close removes the whole effect at once, so no wait is needed.
        Assert.True(Gone(fx));
    }

    [Fact]
    public void AnAchievementUnlockedAtTheTableShowsItsPanel()
    {
        using var h = Seated();
        // The server pushes the unlock to the seated client.
        h.Server.UnlockAchievement(Gm.player.tpId, "14H");
        const string panel = G + "/AchievementDetail(Clone)";
        // The panel appears only once the -33 packet reaches the client.
        Assert.True(Until(h, () => !Gone(panel)), "-33 panel");
        Assert.Equal("A", h.Label(panel + "/AchievementContain/CardVal"));
        Assert.Equal("ACE OF HEARTS", h.Label(panel + "/AchievementContain/AchievementName"));
        // Its buttons: a Twitter share of the card, then close.
        h.Click(panel + "/AchievementContain/TwitterBtn", "AchievementDetailOtpCtrl");
        Assert.True(Until(h, () => h.Output.Any(l => l.Contains("twitter.com/share"))), "twitter opened");
        h.Click(panel + "/AchievementContain/CloseBtn", "AchievementDetailOtpCtrl");
        Assert.True(Gone(panel));
    }

    [Fact]
    public void TheCameraButtonWritesTheScreenshotAndHandsItToTheShare()
    {
        using var h = Seated();
        // The screenshot is written into the harness's prefs folder under this fixed file name.
        string file = Path.Combine(h.PrefsFolder, "SunnyRalnetro.png");
        h.Click(G + "/TopBarCont/RightAnchor/CameraBtn", "GameplayActionCtrl");
        // Checked right after the click with no wait, so the file is written before the click
        // returns.
        Assert.True(File.Exists(file));
        // The first four bytes must be the PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
        // There is no Android here: the share intent throws and the caller logs it.
        Assert.Contains(h.Output, l => l.Contains("error on share screen shot"));
    }

    [Fact]
    public void FirstGameTipsPingReplyAndTheBackgroundTapThatClosesAPanel()
    {
        // A one-second ping interval lets a ping and its reply happen quickly.
        using var h = Seated(s => s.PingSeconds = 1);
        // Shown 5 s after the table opens, for 3 s: the screen's output keeps it.
        Assert.True(Until(h, () => h.Output.Contains(G + "/TootTipPopup(Clone)/Label = THIS IS YOU")), "first tip");
        // The client's command 26 reply is counted, and the server's -26 ping is checked as sent.
        Assert.True(Until(h, () => Sent(h, "26") > 0), "ping answered");
        Assert.Contains(h.Server.State.PacketLog(), p => !p.Incoming && p.Text.Contains("\"c\":\"-26\""));

        h.Click(G + "/TopBarCont/RightAnchor/ChatBtn", "GameplayActionCtrl");
        Assert.False(Gone(G + "/ChatPanel(Clone)"));
        // A tap on the background texture closes the open panel.
        h.Click(G + "/BgContainer/BgTextureLeft", "GameplayActionCtrl");
        Assert.True(Until(h, () => Gone(G + "/ChatPanel(Clone)")), "a background tap closes the panel");
    }
}
