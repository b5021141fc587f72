// Stand-in for the game's TCP table server (protocol.md §2-3): line-framed JSON on 127.0.0.1:TcpPort, tables with
// server-side opponents (bots), rounds through the TableStates numbers the client uses, winner by the higher card sum.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Runs the table server over TCP: AcceptLoop greets each connection with -1 and starts a
	/// ReadLoop thread, which parses each line as JSON and hands it to OnPacket under the State
	/// lock; replies are queued per connection and are held back during the quiet time that follows
	/// a join. A table moves through Countdown, CollectBoot, Deal, turns and EndRound, and each
	/// timed step is stored by At as the table's single Step and Due, so a newly scheduled step
	/// replaces the pending one until the ticker runs it. Bots play through BotPlay, and the higher
	/// card sum wins.
	/// </summary>
	public class GameSeat
	{
		public Account Acc;
		public Connection Conn;   // null for bots
		public int Index;         // 1..5
		public string State = "Idle";
		public bool Seen;
		public int LastBet, RoundBet, Turns;
		public List<string> Cards = new List<string>();
		public string Gift = "0";
	}

	public class GameTable
	{
		// TableStates numbering (protocol.md §2.4)
		public const int Idle = 0, WaitingForPlayers = 1, RoundCountDownStart = 2, BootCollectionStart = 3, BootCollectionEnd = 4,
			CardDealingStart = 5, CardDealingEnd = 6, TurnInProgress = 7, GameOver = 8;
		public string Id, Variation, Dealer = "1", LastWinner = "null", Hukam = "null";
		public int Boot, State, Pot, StartsIn, Round, Stake, TurnsTaken;
		public bool Private, Fast;
		public List<GameSeat> Seats = new List<GameSeat>();
		public GameSeat Turn, SsFrom, SsTo;
		internal DateTime Due;
		internal Action Step;
		public int PotLimit { get { return Boot * 1024; } }
		public int ChaalLimit { get { return Boot * 128; } }
		public GameSeat SeatOf(string playerId) { return Seats.FirstOrDefault(s => s.Acc.Id == playerId); }
		public List<GameSeat> Active { get { return Seats.Where(s => s.State == "Active").OrderBy(s => s.Index).ToList(); } }
	}

	public class Connection
	{
		internal TcpClient Client;
		internal DateTime QuietUntil;
		private readonly Queue<string> pending = new Queue<string>();
		public Account Acc;
		internal void Enqueue(string line) { lock (pending) pending.Enqueue(line); Flush(); }
		// Writes queued lines unless the connection is in its quiet time after a -2.
		internal void Flush()
		{
			lock (pending)
				try
				{
					while (pending.Count > 0 && DateTime.UtcNow >= QuietUntil)
					{
						byte[] b = Encoding.UTF8.GetBytes(pending.Dequeue());
						Client.GetStream().Write(b, 0, b.Length);
					}
				}
				catch (Exception) { pending.Clear(); }
		}
	}

	public partial class StandInServer
	{
		private TcpListener listener;
		private readonly List<Connection> conns = new List<Connection>();

		private void StartTcp()
		{
			listener = new TcpListener(IPAddress.Parse(Settings.TableIp), Settings.TcpPort);   // the address games/new hands out
			listener.Start();
			new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" }.Start();
		}

		private void StopTcp()
		{
			listener.Stop();
			lock (State) { foreach (Connection c in conns) c.Client.Close(); conns.Clear(); }
		}

		private List<Connection> Connections() { return conns.ToList(); }
		private Connection ConnectionOf(string playerId) { return State.TableOf(playerId)?.SeatOf(playerId)?.Conn; }

		private void AcceptLoop()
		{
			while (running)
			{
				TcpClient cl;
				try { cl = listener.AcceptTcpClient(); } catch (Exception) { return; }
				Connection c = new Connection { Client = cl };
				lock (State) { conns.Add(c); Send(c, Obj("c", "-1")); }
				new Thread(() => ReadLoop(c)) { IsBackground = true, Name = "GameServer conn" }.Start();
			}
		}

		private void ReadLoop(Connection c)
		{
			try
			{
				StreamReader r = new StreamReader(c.Client.GetStream(), Encoding.UTF8);
				string line;
				while ((line = r.ReadLine()) != null)
				{
					if (line.Trim().Length == 0) continue;
					lock (State)
					{
						State.Packets.Add(new TcpRecord { Incoming = true, PlayerId = c.Acc?.Id, Text = line });
						try { OnPacket(c, Parse(line)); } catch (Exception e) { Console.Error.WriteLine("packet " + line + ": " + e); }
					}
				}
			}
			catch (Exception) { }
			lock (State)
			{
				conns.Remove(c);
				GameSeat s = c.Acc == null ? null : State.TableOf(c.Acc.Id)?.SeatOf(c.Acc.Id);
				if (s != null && s.Conn == c) RemoveSeat(State.TableOf(c.Acc.Id), s);
			}
			c.Client.Close();
		}

		private void Send(Connection c, JsonObject o)
		{
			if (c == null) return;
			string text = o.Text(Settings.AsciiText);
			State.Packets.Add(new TcpRecord { Incoming = false, PlayerId = c.Acc?.Id, Text = text });
			c.Enqueue(text + "\n");
		}
		private void Broadcast(GameTable t, Func<GameSeat, JsonObject> msg) { foreach (GameSeat s in t.Seats.ToList()) if (s.Conn != null) Send(s.Conn, msg(s)); }
		private void Broadcast(GameTable t, JsonObject o) { Broadcast(t, s => (JsonObject)o.DeepClone()); }
		private void At(GameTable t, double seconds, Action a) { t.Due = DateTime.UtcNow.AddSeconds(seconds); t.Step = a; }

		private void OnPacket(Connection c, JsonNode p)
		{
			string cmd = Str(p, "c");
			if (cmd == "2") { Join(c, Str(p, "tid"), Str(p, "tok")); return; }
			GameTable t = c.Acc == null ? null : State.TableOf(c.Acc.Id);
			GameSeat s = t?.SeatOf(c.Acc.Id);
			if (s == null || s.Conn != c) { if (cmd == "3") Send(c, Obj("c", "-3")); return; }
			switch (cmd)
			{
				case "3": Send(c, Obj("c", "-3")); RemoveSeat(t, s); break;
				case "6":
					if (s.Acc.Chips < t.Boot) break;
					s.Acc.Chips -= t.Boot;
					Broadcast(t, Obj("c", "-6", "player_id", s.Acc.Id, "tip", t.Boot));
					break;
				case "7":
					{
						int d = ToInt(Str(p, "dealer_id"));
						if (d < 1 || d > 5 || s.Acc.Chips < DealerPrices[d - 1]) break;
						s.Acc.Chips -= DealerPrices[d - 1];
						t.Dealer = d.ToString();
						Broadcast(t, r => Obj("c", "-7", "player_chips", r.Acc.Chips, "dealer_id", t.Dealer, "changed_by", s.Acc.Id));
						break;
					}
				case "8":
					{
						int g = ToInt(Str(p, "gift_id"));
						GameSeat to = t.SeatOf(Str(p, "send_to"));
						if (g < 1 || g > 12 || to == null || s.Acc.Chips < GiftPrices[g - 1]) break;
						s.Acc.Chips -= GiftPrices[g - 1];
						to.Gift = g.ToString();
						Broadcast(t, Obj("c", "-8", "gift_id", to.Gift, "from", s.Acc.Id, "to", to.Acc.Id, "chips", s.Acc.Chips));
						break;
					}
				case "11": Bet(t, s, ToInt(Str(p, "chips"))); break;
				case "12": PackSeat(t, s, false); break;
				case "13": See(t, s); break;
				case "14": ShowOrSideShow(t, s, ToInt(Str(p, "chips"))); break;
				case "16": SideShowAnswer(t, s, true); break;
				case "17": SideShowAnswer(t, s, false); break;
				case "19": Broadcast(t, Obj("c", "-19", "from_player", s.Acc.Id, "message", Str(p, "message") ?? " ")); break;
				case "37": Send(c, Obj("c", "-37", "player_id", s.Acc.Id, "chips", s.Acc.Chips)); break;
			}
		}

		// ---- seating ----
		private void Join(Connection c, string tid, string tok)
		{
			Account a = State.ByToken(tok);
			GameTable t = State.TableById(tid);
			if (a == null || t == null || (t.Seats.Count >= 5 && t.SeatOf(a.Id) == null)) { Send(c, Obj("c", "-2", "result", "{}")); return; }
			GameTable old = State.TableOf(a.Id);
			if (old != null) RemoveSeat(old, old.SeatOf(a.Id));   // switch table (or a stale seat): no -3
			c.Acc = a;
			GameSeat s = new GameSeat { Acc = a, Conn = c, Index = Enumerable.Range(1, 5).First(i => t.Seats.All(x => x.Index != i)) };
			t.Seats.Add(s);
			if (t.State == GameTable.Idle) t.State = GameTable.WaitingForPlayers;
			Send(c, Obj("c", "-2", "result", JoinInfo(t).Text()));
			c.QuietUntil = DateTime.UtcNow.AddSeconds(Settings.JoinQuietSeconds);
			AnnounceSeat(t, s);
			if (Settings.AddBots && t.Seats.Count == 1) AddBot(t);
			MaybeStart(t);
		}

		private void AnnounceSeat(GameTable t, GameSeat s)
		{
			JsonObject pl = PlayerObj(s); pl.Remove("player_chips");
			string r = Obj("player", pl, "table_id", t.Id, "table_state", t.State, "table_current_pot", t.Pot, "table_round_starts_in", t.StartsIn).Text();
			foreach (GameSeat o in t.Seats) if (o != s && o.Conn != null) Send(o.Conn, Obj("c", "-4", "result", r));
		}

		/// <summary>Seats a server-side opponent at the table (sends -4); returns its player id, or null when full.</summary>
		public string AddBot(string tableId) { lock (State) { GameTable t = State.TableById(tableId); return t == null ? null : AddBot(t); } }
		private string AddBot(GameTable t)
		{
			if (t.Seats.Count >= 5) return null;
			GameSeat s = new GameSeat { Acc = NewAccount(true), Index = Enumerable.Range(1, 5).First(i => t.Seats.All(x => x.Index != i)) };
			t.Seats.Add(s);
			AnnounceSeat(t, s);
			MaybeStart(t);
			return s.Acc.Id;
		}

		/// <summary>Removes a bot (the given one, or the last seated) from the table (sends -5). False when there is none.</summary>
		public bool RemoveBot(string tableId, string botId = null)
		{
			lock (State)
			{
				GameTable t = State.TableById(tableId);
				GameSeat s = t?.Seats.LastOrDefault(x => x.Acc.IsBot && (botId == null || x.Acc.Id == botId));
				if (s == null) return false;
				RemoveSeat(t, s);
				return true;
			}
		}

		/// <summary>Kicks a seated player: sends -3 with kicked (protocol.md §3) and frees the seat. False when not seated.</summary>
		public bool Kick(string playerId)
		{
			lock (State)
			{
				GameTable t = State.TableOf(playerId);
				GameSeat s = t?.SeatOf(playerId);
				if (s == null || s.Conn == null) return false;
				Send(s.Conn, Obj("c", "-3", "kicked", true, "busted", false));
				RemoveSeat(t, s);
				return true;
			}
		}

		/// <summary>Unlocks an achievement card (e.g. "14H") for a player; sends -33 when seated.</summary>
		public void UnlockAchievement(string playerId, string card)
		{
			lock (State) { Account a = State.ById(playerId); if (a != null) Unlock(a, card); }
		}
		private void Unlock(Account a, string card)
		{
			if (!a.Unlocked.Add(card)) return;
			Send(ConnectionOf(a.Id), Obj("c", "-33", "result", Obj("id", "ach_" + card, "name", AchName(card), "card", card, "desc1", "Win a round",
				"desc2", "with the card", "desc3", card, "snap", "I unlocked " + AchName(card)).Text()));
		}

		private void RemoveSeat(GameTable t, GameSeat s)
		{
			bool wasActive = s.State == "Active";
			t.Seats.Remove(s);
			Broadcast(t, Obj("c", "-5", "player_id", s.Acc.Id));
			if (!t.Seats.Any(x => x.Conn != null))
			{
				t.Seats.Clear(); t.Step = null; t.Turn = t.SsFrom = t.SsTo = null; t.State = GameTable.Idle; t.Pot = 0;
				return;
			}
			if (t.SsFrom == s || t.SsTo == s) { t.SsFrom = t.SsTo = null; if (t.Turn != s) NextTurn(t, t.Turn, null, false); }
			if (wasActive && t.State >= GameTable.BootCollectionStart && t.State <= GameTable.TurnInProgress)
			{
				if (t.Active.Count == 1) EndRound(t, t.Active[0], "left", false);
				else if (t.Turn == s) NextTurn(t, s, null, false);
			}
			if (t.Seats.Count < 2 && t.State == GameTable.RoundCountDownStart) Wait(t);
		}

		// ---- rounds ----
		private void MaybeStart(GameTable t)
		{
			if (t.Seats.Count >= 2 && (t.State == GameTable.Idle || t.State == GameTable.WaitingForPlayers)) Countdown(t);
		}

		private void ResetSeats(GameTable t)
		{
			foreach (GameSeat s in t.Seats) { s.State = "Idle"; s.Seen = false; s.LastBet = s.RoundBet = s.Turns = 0; s.Cards.Clear(); }
			t.Pot = 0; t.Turn = t.SsFrom = t.SsTo = null;
		}

		private void Wait(GameTable t)
		{
			ResetSeats(t);
			t.State = GameTable.WaitingForPlayers; t.StartsIn = 0; t.Step = null;
			BroadcastState(t, null);
		}

		private void Countdown(GameTable t)
		{
			ResetSeats(t);
			t.State = GameTable.RoundCountDownStart;
			t.StartsIn = (int)Math.Ceiling(Settings.CountdownSeconds);
			BroadcastState(t, null);
			At(t, Settings.CountdownSeconds, () => CollectBoot(t));
		}

		private void CollectBoot(GameTable t)
		{
			foreach (GameSeat s in t.Seats.ToList())
			{
				if (s.Acc.IsBot && s.Acc.Chips < t.Boot * 200) s.Acc.Chips += Settings.BotChips;
				if (!s.Acc.IsBot && s.Acc.Chips < t.Boot) { Send(s.Conn, Obj("c", "-3", "busted", true, "kicked", false)); RemoveSeat(t, s); }
			}
			if (t.Seats.Count < 2) { if (t.Seats.Count > 0) Wait(t); return; }
			foreach (GameSeat s in t.Seats) { s.Acc.Chips -= t.Boot; s.LastBet = s.RoundBet = t.Boot; s.State = "Active"; }
			t.Pot = t.Boot * t.Seats.Count; t.Stake = t.Boot; t.TurnsTaken = 0; t.Round++;
			t.State = GameTable.BootCollectionStart;
			t.StartsIn = (int)Math.Ceiling(Settings.DealSeconds);
			BroadcastState(t, null);
			At(t, Settings.BootSeconds, () => Deal(t));
		}

		private void Deal(GameTable t)
		{
			List<string> deck = AchievementCards().OrderBy(c => rng.Next()).ToList();
			foreach (GameSeat s in t.Active) { s.Cards = deck.Take(3).ToList(); deck.RemoveRange(0, 3); }
			t.Hukam = t.Variation == "Hukam" ? rng.Next(2, 15).ToString() : "null";
			t.State = GameTable.CardDealingStart;
			BroadcastState(t, null);
			At(t, Settings.DealSeconds, () =>
			{
				t.State = GameTable.CardDealingEnd; BroadcastState(t, null);
				t.State = GameTable.TurnInProgress; BroadcastState(t, null);
				List<GameSeat> act = t.Active;
				t.Turn = act[t.Round % act.Count];
				SendTurn(t, null, null, false);
			});
		}

		private JsonObject StateInfo(GameTable t)
		{
			return Obj("table_id", t.Id, "table_state", t.State, "table_round_starts_in", t.StartsIn, "table_current_pot", t.Pot, "table_hukam_card", t.Hukam,
				"players", new JsonArray(t.Seats.Select(s => (JsonNode)Obj("player_id", s.Acc.Id, "player_state", s.State, "player_chips", s.Acc.Chips,
					"player_xp", s.Acc.Xp, "player_last_bet", s.LastBet, "player_current_gift", s.Gift)).ToArray()));
		}
		private void BroadcastState(GameTable t, JsonObject extra)
		{
			JsonObject o = Obj("c", "-9", "result", StateInfo(t).Text());
			if (extra != null) foreach (KeyValuePair<string, JsonNode> kv in extra) o[kv.Key] = kv.Value?.DeepClone();
			Broadcast(t, o);
		}

		private JsonObject PlayerObj(GameSeat s)
		{
			return Obj("player_id", s.Acc.Id, "player_seat_index", s.Index, "player_is_seen", s.Seen, "player_last_bet", s.LastBet, "player_chips", s.Acc.Chips,
				"player_current_gift", s.Gift, "player_state", s.State, "player_level", s.Acc.Level, "player_avatar", s.Acc.Avatar, "fb_id", s.Acc.FbId, "player_name", s.Acc.Name);
		}
		private JsonObject JoinInfo(GameTable t)
		{
			return Obj("table_id", t.Id, "game_id", t.Id + "-" + t.Round, "table_dealer", t.Dealer, "table_state", t.State, "table_boot", t.Boot,
				"table_variation", t.Variation, "table_current_crown", t.LastWinner, "table_round_starts_in", t.StartsIn, "table_pot_limit", t.PotLimit,
				"table_blind_limit", 4, "table_chaal_limit", t.ChaalLimit, "table_current_pot", t.Pot, "table_type", t.Private ? "private" : "public",
				"is_fast", t.Fast, "is_pvt", t.Private, "turn_time", (int)Settings.TurnSeconds, "ssturn_time", (int)Settings.SideShowSeconds,
				"players", new JsonArray(t.Seats.Select(s => (JsonNode)PlayerObj(s)).ToArray()));
		}

		// ---- turns ----
		private int MinBet(GameTable t, GameSeat s) { return Math.Min(s.Seen ? 2 * t.Stake : t.Stake, t.ChaalLimit); }
		private int MaxBet(GameTable t, GameSeat s) { return Math.Min(2 * MinBet(t, s), t.ChaalLimit); }
		private bool CanShow(GameTable t, GameSeat s) { return t.Active.Count == 2 && t.TurnsTaken >= 2; }
		private bool CanSideShow(GameTable t, GameSeat s) { return t.Active.Count > 2 && s.Seen && Neighbour(t, s, -1).Seen; }
		// Next (dir 1) or previous (dir -1) active seat around the table from seat s.
		private GameSeat Neighbour(GameTable t, GameSeat s, int dir)
		{
			List<GameSeat> act = t.Active;
			for (int k = 1; k <= 5; k++)
			{
				int idx = ((s.Index - 1 + dir * k) % 5 + 5) % 5 + 1;
				GameSeat n = act.FirstOrDefault(x => x.Index == idx);
				if (n != null) return n;
			}
			return act.FirstOrDefault();
		}

		private void NextTurn(GameTable t, GameSeat prev, string prevState, bool timedOut)
		{
			if (t.Active.Count <= 1) { if (t.Active.Count == 1) EndRound(t, t.Active[0], timedOut ? "timeout" : "pack", false); return; }
			t.Turn = Neighbour(t, prev, 1);
			SendTurn(t, t.Seats.Contains(prev) ? prev : null, prevState, timedOut);
		}

		private void SendTurn(GameTable t, GameSeat prev, string prevState, bool timedOut)
		{
			GameSeat s = t.Turn;
			JsonObject o = Obj("c", "-10", "turn_player", s.Acc.Id, "turn_seat", s.Index, "min", MinBet(t, s), "max", MaxBet(t, s), "can_show", CanShow(t, s),
				"can_side_show", CanSideShow(t, s), "last_bet", prev == null ? 0 : prev.LastBet, "last_bet_type", prev == null ? "boot" : prev.Seen ? "chaal" : "blind",
				"pot", t.Pot, "time", (int)Settings.TurnSeconds, "last_turn_timedout", timedOut);
			if (prev != null)
			{
				o["previous_turn"] = Obj("last_bet", prev.LastBet, "player_id", prev.Acc.Id, "player_state", prevState, "is_seen", prev.Seen);
				if (timedOut) o["last_turn_player_id"] = prev.Acc.Id;
			}
			Broadcast(t, o);
			if (s.Acc.IsBot) At(t, Settings.OpponentDelaySeconds, () => BotPlay(t, s));
			else At(t, Settings.TurnSeconds, () => { if (t.Turn == s && t.SsFrom == null) { s.Turns++; PackSeat(t, s, true); } });
		}

		// The bot sees its cards on its third turn and bets the minimum; it asks for a show once allowed after
		// BotShowAfterTurns own turns, and for a side show once allowed (BotAsksSideShow); it packs when out of chips.
		// It accepts a side show (BotAcceptsSideShow) or declines it.
		private void BotPlay(GameTable t, GameSeat s)
		{
			if (t.Turn != s || t.State != GameTable.TurnInProgress) return;
			if (!s.Seen && s.Turns >= 2) See(t, s);
			int min = MinBet(t, s);
			if (CanShow(t, s) && s.Turns >= Settings.BotShowAfterTurns && s.Acc.Chips >= min) ShowOrSideShow(t, s, min);
			else if (Settings.BotAsksSideShow && CanSideShow(t, s) && s.Acc.Chips >= min) ShowOrSideShow(t, s, min);
			else if (s.Acc.Chips < min) PackSeat(t, s, false);
			else Bet(t, s, min);
		}

		private bool Pay(GameTable t, GameSeat s, int chips)
		{
			if (t.State != GameTable.TurnInProgress || t.Turn != s || t.SsFrom != null) return false;
			int amt = chips == MaxBet(t, s) ? chips : MinBet(t, s);
			amt = Math.Min(amt, s.Acc.Chips);
			s.Acc.Chips -= amt; t.Pot += amt; s.LastBet = amt; s.RoundBet += amt; s.Turns++; t.TurnsTaken++;
			t.Stake = Math.Max(t.Stake, s.Seen ? amt / 2 : amt);
			Send(s.Conn, Obj("c", "-11", "chips", s.Acc.Chips, "pot", t.Pot));
			return true;
		}

		private void Bet(GameTable t, GameSeat s, int chips)
		{
			if (!Pay(t, s, chips)) return;
			// pot limit reached, or the bettor is all in: every active hand is shown
			if (t.Pot >= t.PotLimit || s.Acc.Chips == 0) EndRound(t, t.Active.Aggregate((a, b) => Better(a, b)), "show", true);
			else NextTurn(t, s, "Active", false);
		}

		private void PackSeat(GameTable t, GameSeat s, bool timedOut)
		{
			if (s.State != "Active" || t.State < GameTable.BootCollectionStart || t.State > GameTable.TurnInProgress) return;
			s.State = "Packed";
			if (!timedOut) Broadcast(t, Obj("c", "-12", "player_id", s.Acc.Id));
			if (t.SsFrom == s || t.SsTo == s) { t.SsFrom = t.SsTo = null; if (t.Turn != s) { NextTurn(t, t.Turn, null, false); return; } }
			if (t.Active.Count == 1) EndRound(t, t.Active[0], timedOut ? "timeout" : "pack", false);
			else if (t.Turn == s) NextTurn(t, s, "Packed", timedOut);
		}

		private void See(GameTable t, GameSeat s)
		{
			if (t.State != GameTable.TurnInProgress || s.State != "Active" || s.Seen) return;
			s.Seen = true;
			GameSeat turn = t.Turn ?? s;
			Broadcast(t, r =>
			{
				JsonObject o = Obj("c", "-13", "player_id", s.Acc.Id, "player_state", "Active", "max_bet", MaxBet(t, turn), "min_bet", MinBet(t, turn),
					"can_side_show", CanSideShow(t, turn), "can_show", CanShow(t, turn));
				if (r == s) o["cards"] = Arr(s.Cards).Text();
				return o;
			});
		}

		private void ShowOrSideShow(GameTable t, GameSeat s, int chips)
		{
			bool show = CanShow(t, s), side = !show && CanSideShow(t, s);
			if ((!show && !side) || !Pay(t, s, chips)) return;
			if (show) { EndRound(t, Better(s, t.Active.First(x => x != s)), "show", true); return; }
			GameSeat to = Neighbour(t, s, -1);
			t.SsFrom = s; t.SsTo = to;
			Broadcast(t, Obj("c", "-14", "requested_by", s.Acc.Id, "requested_to", to.Acc.Id, "time_remain", (int)Settings.SideShowSeconds));
			if (to.Acc.IsBot) At(t, Settings.OpponentDelaySeconds, () => SideShowAnswer(t, to, Settings.BotAcceptsSideShow));
			else At(t, Settings.SideShowSeconds, () => SideShowAnswer(t, to, false));
		}

		private void SideShowAnswer(GameTable t, GameSeat s, bool accept)
		{
			if (t.SsTo != s || t.SsFrom == null) return;
			GameSeat from = t.SsFrom;
			t.SsFrom = t.SsTo = null;
			if (accept)
			{
				GameSeat winner = Better(from, s);
				(winner == from ? s : from).State = "Packed";
				Broadcast(t, Obj("c", "-16", "requested_by", from.Acc.Id, "requested_to", s.Acc.Id, "winner", winner.Acc.Id));
			}
			else Broadcast(t, Obj("c", "-17", "requested_by", from.Acc.Id, "requested_to", s.Acc.Id));
			NextTurn(t, from, from.State, false);
		}

		// Plain rule: the higher sum of card values wins; a tie goes to the first (the requester).
		private static int Score(GameSeat s) { return s.Cards.Sum(c => int.Parse(c.Substring(0, c.Length - 1))); }
		private static GameSeat Better(GameSeat a, GameSeat b) { return Score(b) > Score(a) ? b : a; }

		private void EndRound(GameTable t, GameSeat winner, string reason, bool reveal)
		{
			int pot = t.Pot;
			winner.Acc.Chips += pot;
			List<Account> levelled = new List<Account>();
			foreach (GameSeat s in t.Seats.Where(x => x.State != "Idle"))
			{
				s.Acc.GamesPlayed++;
				if (s.Acc.AddXp(10 + s.RoundBet / t.Boot + (s == winner ? 10 : 0))) levelled.Add(s.Acc);
			}
			winner.Acc.GamesWon++;
			if (pot > winner.Acc.BestPot) { winner.Acc.BestPot = pot; winner.Acc.BestHand = string.Join(",", winner.Cards); }
			t.State = GameTable.GameOver; t.Turn = t.SsFrom = t.SsTo = null;
			JsonObject extra = Obj("last_round_winner", t.LastWinner, "hukum_card_value", t.Hukam, "pot_value", pot, "winner_id", winner.Acc.Id,
				"game_over_reason", reason, "winner_hand_type", "high_card", "variation", t.Variation,
				"govr_players", new JsonArray(t.Seats.Select(s => (JsonNode)Obj("player_id", s.Acc.Id, "chips_balance", s.Acc.Chips, "player_level", s.Acc.Level,
					"level_up_in", s.Acc.LevelUpIn, "player_state", s.State, "player_xp", s.Acc.Xp,
					"player_hand", ((reveal && s.State == "Active") || (Settings.PackedHands && s.State == "Packed") ? Arr(s.Cards) : new JsonArray()).Text())).ToArray()));
			BroadcastState(t, extra);
			foreach (Account a in levelled) Send(ConnectionOf(a.Id), Obj("c", "-22", "level", a.Level, "xp", a.Xp, "level_up_in", a.LevelUpIn));
			// Achievement rule: a win unlocks the achievement of the winner's highest card.
			if (!winner.Acc.IsBot && winner.Cards.Count > 0) Unlock(winner.Acc, winner.Cards.OrderBy(c => int.Parse(c.Substring(0, c.Length - 1))).Last());
			t.LastWinner = winner.Acc.Id;
			At(t, Settings.GameOverSeconds, () => { if (t.Seats.Count >= 2) Countdown(t); else if (t.Seats.Count > 0) Wait(t); });
		}
	}
}
