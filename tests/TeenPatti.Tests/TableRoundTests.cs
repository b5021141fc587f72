// The table: seating, a round from countdown to the winner, and the player's own moves at the table,
// against the server stand-in's bots.
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class TableRoundTests
{
    const string G = Harness.Panel + "/GameplayScreen(Clone)";
    const string Control = G + "/GameControl/";
    static GameManager Gm => GameManager.Instance;
    static Table T => GameManager.Instance.table;

    // Short server steps, and turns long enough for a test to act in.
    static ServerSettings Quick() => new ServerSettings { CountdownSeconds = 1, DealSeconds = 1, OpponentDelaySeconds = 1, TurnSeconds = 30 };

    // Server steps run in real time, the client in faster simulated time: waits are bounded by real seconds.
    static void Wait(Harness h, Func<bool> condition, string what) => Assert.True(h.RunUntil(condition, 3000, 30), what);

    // The first start of a new guest, seated at a Classic table.
    static Harness Open(ServerSettings settings)
    {
        var h = new Harness(settings: settings);
        h.Start();
        Wait(h, () => GameObject.Find("GameplayScreen(Clone)") != null && Seat(3).PlayerData != null, "table screen");
        return h;
    }

    static PlayerCtrl Seat(int n) => Scene.Find(G + "/Table/Player" + n).GetComponent<PlayerCtrl>();
    static PlayerCtrl SeatOf(string id) => Enumerable.Range(1, 5).Select(Seat).FirstOrDefault(s => s.PlayerData != null && s.PlayerData.tpId == id);
    static GameObject Part(PlayerCtrl seat, string path) => seat.transform.Find(path).gameObject;
    // The seat another player's table seat index shows on, seen from the player's own index: own + 1 -> Player4, ...
    static string SeatName(int mine, int other) => "Player" + new[] { 3, 4, 5, 1, 2 }[(other - mine + 5) % 5];

    static bool MyTurn(Harness h) => T.state == TableStates.TurnInProgress && T.turnData.turn_player_id == Gm.player.tpId && h.Active(Control.TrimEnd('/'));
    static bool Said(Harness h, string text) => h.Output.Any(l => l.Contains("DealerChatLabel") && l.Contains(text.ToUpper()));
    static string Pot(Harness h) => h.Label(G + "/Table/PotValue");

    static GameSeat ServerSeat(Harness h, string id) { lock (h.Server.State) return h.Server.State.TableOf(id)?.SeatOf(id); }
    static string Opponent() => T.players.First(p => p.tpId != Gm.player.tpId).tpId;
    // The bets the player sent, from the server's packet log.
    static int[] MyBets(Harness h) => h.Server.State.PacketLog().Where(p => p.Incoming && p.PlayerId == Gm.player.tpId)
        .Select(p => StandInServer.Parse(p.Text)).Where(p => StandInServer.Str(p, "c") == "11").Select(p => int.Parse(StandInServer.Str(p, "chips"))).ToArray();

    [Fact]
    public void ThePlayerSitsAsPlayer3AndOthersTakeAndFreeTheSeatsAround()
    {
        using var h = new Harness(settings: new ServerSettings { AddBots = false });
        h.Start();
        // Three opponents sit at the table before the player's socket joins it, so the player gets seat index 4.
        string tableId = null;
        Wait(h, () => { lock (h.Server.State) tableId = h.Server.State.Tables.FirstOrDefault()?.Id; return tableId != null; }, "table made");
        var bots = Enumerable.Range(0, 3).Select(_ => h.Server.AddBot(tableId)).ToList();
        Wait(h, () => GameObject.Find("GameplayScreen(Clone)") != null && Seat(3).PlayerData != null, "table screen");
        Assert.Equal(4, T.players.Count);

        Assert.Equal(4, Gm.player.seatIndex);
        Assert.Same(Gm.player, Seat(3).PlayerData);
        Assert.Equal(Gm.player.name.ToUpper(), h.Label(G + "/Table/Player3/PlayingState/BlindState/PlayerName"));
        void AssertSeated(string id)
        {
            var s = ServerSeat(h, id);
            var seat = Scene.Find(G + "/Table/" + SeatName(4, s.Index)).GetComponent<PlayerCtrl>();
            Assert.Equal(id, seat.PlayerData?.tpId);
            Assert.Equal(s.Acc.Name.ToUpper(), Part(seat, "PlayingState/BlindState/PlayerName").GetComponent<UILabel>().text);
            Assert.False(Part(seat, "EmptyState").activeSelf);
            Assert.True(Part(seat, "PlayingState").activeSelf);
        }
        bots.ForEach(AssertSeated);   // indexes 1, 2, 3 on Player5, Player1, Player2
        Assert.Null(Seat(4).PlayerData);

        // One more joins mid-game (index 5, the next seat round: Player4); one leaves (index 2, Player1).
        string joined = h.Server.AddBot(tableId);
        Wait(h, () => Seat(4).PlayerData != null, "joined player seated");
        AssertSeated(joined);
        Assert.True(h.Server.RemoveBot(tableId, bots[1]));
        Wait(h, () => Seat(1).PlayerData == null, "seat freed");
        Assert.True(Part(Seat(1), "EmptyState").activeSelf);
        Assert.False(Part(Seat(1), "PlayingState").activeSelf);
        Assert.DoesNotContain(T.players, p => p.tpId == bots[1]);
        Assert.Equal(4, T.players.Count);
        Assert.Same(Gm.player, Seat(3).PlayerData);
    }

    [Fact]
    public void ARoundRunsFromCountdownToThePackAndTheWinnerIsPaid()
    {
        var settings = Quick();
        settings.PackedHands = true;   // the packed player's hand comes with the game over; it must stay face down
        using var h = Open(settings);
        Wait(h, () => T.players.Count == 2, "opponent");
        string bot = Opponent();
        PlayerCtrl mine = Seat(3), theirs = SeatOf(bot);

        Wait(h, () => T.state == TableStates.RoundCountDownStart, "countdown");
        Wait(h, () => Said(h, "Game starting in"), "countdown chat");

        // Boot: both boots show in the pot while the boot is collected.
        int boot = T.bootAmount;
        Wait(h, () => T.state == TableStates.BootCollectionStart, "boot collection");
        Wait(h, () => Pot(h) == Gm.GetFormatedChips(2 * boot), "collected boot in the pot");
        Assert.Equal(TableStates.BootCollectionStart, T.state);
        Assert.Equal(Gm.GetFormatedChips(boot), Part(mine, "PlayingState/ProfileDetail/ChipsVal").GetComponent<UILabel>().text);

        // Dealing: both seats get their cards face down.
        Wait(h, () => Part(mine, "PlayingState/ProfileDetail/PlayingCard/StaticCardCont").activeInHierarchy
            && Part(theirs, "PlayingState/ProfileDetail/PlayingCard/StaticCardCont").activeInHierarchy, "cards dealt");

        // Turns: the timer runs on the seat whose turn it is, and the player's controls come with their own turn.
        Wait(h, () => T.state == TableStates.TurnInProgress && T.turnData.turn_player_id == bot, "opponent's turn");
        Assert.True(Part(theirs, "PlayingState/BlindState/TimerSprite").activeSelf);
        Assert.False(Part(mine, "PlayingState/BlindState/TimerSprite").activeSelf);
        int botChips = theirs.PlayerData.chipsBal;
        Wait(h, () => MyTurn(h), "own turn");
        Assert.True(Part(mine, "PlayingState/BlindState/TimerSprite").activeSelf);
        Assert.False(Part(theirs, "PlayingState/BlindState/TimerSprite").activeSelf);
        Assert.True(h.Active(Control + "BlindBtn"));
        Assert.True(h.Active(G + "/Table/Player3/PlayingState/BlindState/SeeCardBtn"));

        // Pack: the seat shows PACK, the controls go, and the opponent wins the round.
        h.Click(Control + "PackBtn", "GameplayActionCtrl");
        Assert.False(h.Active(Control.TrimEnd('/')));
        Wait(h, () => T.state == TableStates.GameOver, "game over");
        Assert.Equal("Packed", Gm.player.state);
        Assert.True(Part(mine, "PlayingState/PackState").activeSelf);
        Assert.Equal(bot, T.gameOverData.winner_id);
        Assert.Equal("pack", T.gameOverData.game_over_reason);

        // The pot goes into the winner's chips: what the bot had at its turn, less its bet after the boot, plus the pot.
        var seat = ServerSeat(h, bot);
        Assert.Equal(seat.Acc.Chips, theirs.PlayerData.chipsBal);
        Assert.Equal(botChips - (seat.RoundBet - boot) + T.gameOverData.pot_value, theirs.PlayerData.chipsBal);
        Assert.True(theirs.PlayerData.IsRoundWinner);

        // The winner gets the win animation and the crown; the packed player's cards stay face down.
        Wait(h, () => theirs.transform.Find("WinAnimation") != null && Part(theirs, "PlayingState/BlindState/Crown").activeSelf, "winner shown");
        Assert.True(h.Active(G + "/CrownSprite"));
        Assert.False(Part(mine, "PlayingState/PackState/Crown").activeSelf);
        Assert.Equal(3, Gm.player.cards.Count);
        Assert.False(Part(mine, "PlayingState/ProfileDetail/PlayingCard/FrontCardCont").activeSelf);
        Assert.False(Part(mine, "PlayingState/ProfileDetail/PlayingCard/BackCardCont").activeSelf);
        Assert.Equal(1, Gm.player.handsPlayed);
    }

    [Fact]
    public void BlindAndChaalBetTheChosenValueSeeShowsOwnCardsAndShowEndsTheRound()
    {
        using var h = Open(Quick());
        Wait(h, () => T.players.Count == 2, "opponent");
        string bot = Opponent();
        PlayerCtrl mine = Seat(3), theirs = SeatOf(bot);
        string chipsVal = G + "/Table/Player3/PlayingState/ProfileDetail/ChipsVal";
        var slider = Scene.Find(Control + "ChaalSlider").GetComponent<UISlider>();

        // Blind: increase to the maximum, decrease to the minimum, increase again and bet it.
        Wait(h, () => MyTurn(h), "own turn");
        int min = T.turnData.min_bet, max = T.turnData.max_bet, pot = T.currentPot;
        Assert.True(max > min);
        h.Click(Control + "IncreaseBtn", "GameplayActionCtrl");
        Assert.Equal(max, T.currentBetVal);
        Assert.Equal(Gm.GetFormatedChips(max), h.Label(chipsVal));
        Assert.Equal(0.95f, slider.sliderValue);
        h.Click(Control + "DecreaseBtn", "GameplayActionCtrl");
        Assert.Equal(min, T.currentBetVal);
        Assert.Equal(Gm.GetFormatedChips(min), h.Label(chipsVal));
        Assert.Equal(0f, slider.sliderValue);
        h.Click(Control + "IncreaseBtn", "GameplayActionCtrl");
        int chips = Gm.player.chipsBal;
        h.Click(Control + "BlindBtn", "GameplayActionCtrl");
        Assert.False(h.Active(Control.TrimEnd('/')));
        Wait(h, () => Gm.player.chipsBal == chips - max, "chips taken");
        Assert.Equal(new[] { max }, MyBets(h));
        Wait(h, () => Pot(h) == Gm.GetFormatedChips(pot + max), "pot grown by the bet");

        // See: the player's own three cards, face up, and the seat turns from blind to seen.
        h.Click(G + "/Table/Player3/PlayingState/BlindState/SeeCardBtn", "GameplayActionCtrl");
        Wait(h, () => Gm.player.isSeen, "cards seen");
        var cards = ServerSeat(h, Gm.player.tpId).Cards;
        Assert.Equal(cards, Gm.player.cards);
        for (int i = 0; i < 3; i++)
            Assert.Equal(cards[i], Part(mine, "PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite" + (i + 1)).GetComponent<UISprite>().spriteName);
        Assert.True(Part(mine, "PlayingState/ProfileDetail/PlayingCard/FrontCardCont").activeInHierarchy);
        Assert.True(Part(mine, "PlayingState/SeenState").activeSelf);
        Assert.False(Part(mine, "PlayingState/BlindState").activeSelf);

        // Chaal: on the next turn the Chaal button replaces Blind; the minimum is bet.
        Wait(h, () => MyTurn(h), "second turn");
        Assert.True(h.Active(Control + "ChaalBtn"));
        Assert.False(h.Active(Control + "BlindBtn"));
        min = T.turnData.min_bet; pot = T.currentPot; chips = Gm.player.chipsBal;
        h.Click(Control + "DecreaseBtn", "GameplayActionCtrl");
        h.Click(Control + "ChaalBtn", "GameplayActionCtrl");
        Wait(h, () => Gm.player.chipsBal == chips - min, "chaal taken");
        Assert.Equal(new[] { max, min }, MyBets(h));
        Wait(h, () => Pot(h) == Gm.GetFormatedChips(pot + min), "pot grown by the chaal");

        // Show: offered once two turns are taken with two players left; it ends the round and shows both hands.
        Wait(h, () => MyTurn(h), "third turn");
        Assert.True(T.turnData.can_show);
        Assert.True(h.Active(Control + "ShowBtn"));
        h.Click(Control + "ShowBtn", "GameplayActionCtrl");
        Wait(h, () => T.state == TableStates.GameOver, "game over");
        Assert.Equal("show", T.gameOverData.game_over_reason);
        var botCards = ServerSeat(h, bot).Cards;
        Assert.Equal(botCards, theirs.PlayerData.cards);
        Assert.True(Part(theirs, "PlayingState/ProfileDetail/PlayingCard/FrontCardCont").activeSelf);
        Assert.Equal(botCards[0], Part(theirs, "PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite1").GetComponent<UISprite>().spriteName);
        Assert.True(Part(mine, "PlayingState/ProfileDetail/PlayingCard/FrontCardCont").activeSelf);
    }

    [Fact]
    public void SideShowIsAskedOfTheSeenNeighbourAndDeclinedOrAcceptedByThePlayer()
    {
        var settings = Quick();
        settings.BotAcceptsSideShow = false;   // the bots decline, and ask once allowed
        settings.BotAsksSideShow = true;
        settings.CountdownSeconds = 3;         // time for the third player to join before the boot
        using var h = Open(settings);
        Wait(h, () => T.players.Count == 2, "opponent");
        // A third player for the round: a side show needs more than two in the hand.
        Assert.NotNull(h.Server.AddBot(T.id));
        Wait(h, () => T.players.Count == 3, "third player");
        string me = Gm.player.tpId;
        int ownIndex = ServerSeat(h, me).Index;
        int Round(string id, int dir) => (dir * (ServerSeat(h, id).Index - ownIndex) + 5) % 5;
        // The player asks the previous active seat round the table; the next one asks the player.
        string asked = T.players.Where(p => p.tpId != me).OrderBy(p => Round(p.tpId, -1)).First().tpId;
        string asker = T.players.Where(p => p.tpId != me).OrderBy(p => Round(p.tpId, 1)).First().tpId;
        string askedName = T.players.First(p => p.tpId == asked).name;
        const string panel = G + "/SideshowPanel(Clone)";

        // First turn: see and chaal. Second turn: the asked player has not seen, so the greyed button sends nothing.
        Wait(h, () => MyTurn(h), "own turn");
        h.Click(G + "/Table/Player3/PlayingState/BlindState/SeeCardBtn", "GameplayActionCtrl");
        Wait(h, () => Gm.player.isSeen, "seen");
        h.Click(Control + "ChaalBtn", "GameplayActionCtrl");
        Wait(h, () => MyTurn(h), "second turn");
        Assert.False(T.turnData.can_side_show);
        Assert.Equal(Color.gray, Scene.Find(Control + "SideShowBtn/Background").GetComponent<UISprite>().color);
        int packets = h.Server.State.PacketLog().Count(p => p.Incoming);
        h.Click(Control + "SideShowBtn", "GameplayActionCtrl");
        h.RunUntil(() => false, 1);
        Assert.Equal(packets, h.Server.State.PacketLog().Count(p => p.Incoming));
        Assert.True(h.Active(Control.TrimEnd('/')));
        h.Click(Control + "ChaalBtn", "GameplayActionCtrl");

        // The next player has seen (the bots see on their third turn) and asks the player, who declines.
        Wait(h, () => h.Active(panel + "/CancelBtn"), "side show asked of the player");
        Assert.Equal(asker, Scene.Find(panel).GetComponent<SideShowCtrl>().requested_by);
        h.Click(panel + "/CancelBtn", "SideShowCtrl");
        Wait(h, () => Said(h, Gm.DealerChatMessages.SideshowReqDecline.Replace("%NAME1", Gm.player.name)), "declined by the player");
        Wait(h, () => Scene.Find(panel) == null, "panel closed");
        Assert.All(T.players, p => Assert.Equal("Active", p.state));

        // Third turn: the player asks the previous player, who has seen now, and is declined.
        Wait(h, () => MyTurn(h), "third turn");
        Assert.True(T.turnData.can_side_show);
        Assert.True(h.Active(Control + "SideShowBtn"));
        h.Click(Control + "SideShowBtn", "GameplayActionCtrl");
        Assert.False(h.Active(Control.TrimEnd('/')));
        Wait(h, () => Part(SeatOf(asked), "PlayingState/SeenState/SideShowEffect").activeSelf, "side show asked");
        Assert.True(Part(Seat(3), "PlayingState/SeenState/SideShowEffect").activeSelf);
        Wait(h, () => Said(h, Gm.DealerChatMessages.SideshowReqDeclineReqByMe.Replace("%NAME1", askedName)), "declined");
        Assert.False(Part(Seat(3), "PlayingState/SeenState/SideShowEffect").activeSelf);
        Assert.False(Part(SeatOf(asked), "PlayingState/SeenState/SideShowEffect").activeSelf);
        Assert.All(T.players, p => Assert.Equal("Active", p.state));

        // Asked again, the player accepts: the loser packs, the winner gets the side-show win animation.
        Wait(h, () => h.Active(panel + "/AcceptBtn"), "asked again");
        h.Click(panel + "/AcceptBtn", "SideShowCtrl");
        Wait(h, () => T.players.Any(p => p.state == "Packed"), "side show accepted");
        var loser = T.players.Single(p => p.state == "Packed");
        Assert.Contains(loser.tpId, new[] { me, asker });
        string winner = loser.tpId == me ? asker : me;
        Assert.Equal("Packed", ServerSeat(h, loser.tpId).State);
        Assert.True(Part(SeatOf(loser.tpId), "PlayingState/PackState").activeSelf);
        Assert.NotNull(SeatOf(winner).transform.Find("SideShowWinAnimation"));
    }
}
