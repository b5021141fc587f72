// Stand-in for the game's REST API and TCP table server (see ../shared/refs/protocol.md).
// HTTP: an HTTP proxy on 127.0.0.1:HttpPort answering the client's fixed host names (Rest.cs).
// TCP: the table server on 127.0.0.1:TcpPort with server-side opponents (TableServer.cs).
// Usable as a program (prints its ports, runs until killed) or in-process: new StandInServer(settings).Start().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class ServerSettings
	{
		public int HttpPort = 8080;
		public int TcpPort = 8007;
		public string TableIp = "127.0.0.1";
		public string Version = "1.0.24";
		public double CountdownSeconds = 2, BootSeconds = 1, DealSeconds = 2, TurnSeconds = 8, SideShowSeconds = 5;
		public double OpponentDelaySeconds = 1, GameOverSeconds = 4, JoinQuietSeconds = 0.3, PingSeconds = 20;
		public int StartChips = 10000, BotChips = 100000, BonusChips = 1000;
		public bool AsciiText = true;      // TCP messages escape non-ASCII text (protocol.md §2.1); false sends it as UTF-8
		public int PrivateMaxBoot = 10;   // config pvt max_boot: a private table's biggest boot, in percent of the player's chips
		public int AutoBootFactor = 20;   // games/new with an empty boot picks the biggest boot with boot*factor <= chips
		public double BonusIntervalSeconds = 3600;
		public bool AddBots = true;       // join seats a server-side opponent when the player would be alone
		public int BotShowAfterTurns = 3; // the bot asks for a show once allowed and after this many own turns
		public bool BotAcceptsSideShow = true; // a bot asked for a side show accepts it, else declines
		public bool BotAsksSideShow = false;   // a bot asks for a side show once allowed
		public bool PackedHands = false;  // game over also sends the hands of packed players (the client keeps them face down)
		public int Seed = 0;              // card shuffling; 0 = random
	}

	public class Account
	{
		public string Id, Token, Name, Avatar = "1", FbId = "null", Email = "", BestHand = "null", Language = "en";
		public int Chips, Level = 1, Xp, RegType = 1, BestPot, GamesPlayed, GamesWon, Tutorial;
		public bool IsBot, LoggedOut;
		public bool Music = true, Sounds = true, Vibration = true, Emails = true, FreeChips = true, Friends = true, Invites = true, Promos = true;
		public DateTime NextBonusAt = DateTime.UtcNow;
		public HashSet<string> Unlocked = new HashSet<string>(), Notified = new HashSet<string>();
		public int LevelUpIn { get { return Level * 100 - Xp; } }
		// Adds xp; returns true when the level went up (level n needs n*100 xp in total).
		public bool AddXp(int xp)
		{
			Xp += xp; bool up = false;
			while (Xp >= Level * 100) { Level++; up = true; }
			return up;
		}
	}

	public class Invite { public string Id, Key, TableId, Type, Cue, From; }
	public class HttpRecord { public string Method, Host, Path, Query, Body; public override string ToString() { return Method + " " + Host + Path + Query + " " + Body; } }
	public class TcpRecord { public bool Incoming; public string PlayerId, Text; public override string ToString() { return (Incoming ? "C> " : "S> ") + PlayerId + " " + Text; } }

	// In-memory state. Lock on the ServerState object itself while reading it from another thread.
	public class ServerState
	{
		public readonly List<Account> Accounts = new List<Account>();
		public readonly List<GameTable> Tables = new List<GameTable>();
		public readonly List<Invite> Invites = new List<Invite>();
		public readonly List<HttpRecord> Requests = new List<HttpRecord>();
		public readonly List<TcpRecord> Packets = new List<TcpRecord>();   // both directions
		// Optional bonus/check extras, sent only when a test sets them (JSON objects with the fields of protocol.md #15).
		public JsonObject PendingNews, PendingTournament, PendingOffer;
		public bool Ad;
		// Paths a test makes fail: answered 503, as when a request or a download does not get through.
		public readonly HashSet<string> FailingPaths = new HashSet<string>();
		internal int NextId = 1000;

		public Account ByToken(string token) { return token == null ? null : Accounts.FirstOrDefault(a => !a.IsBot && a.Token == token && !a.LoggedOut); }
		public Account ById(string id) { return Accounts.FirstOrDefault(a => a.Id == id); }
		public GameTable TableById(string id) { return Tables.FirstOrDefault(t => t.Id == id); }
		public GameTable TableOf(string playerId) { return Tables.FirstOrDefault(t => t.Seats.Any(s => s.Acc.Id == playerId)); }
		// Copies for tests.
		public List<HttpRecord> RequestLog() { lock (this) return Requests.ToList(); }
		public List<TcpRecord> PacketLog() { lock (this) return Packets.ToList(); }
	}

	public static class JsonText
	{
		// Compact JSON text, ASCII only (protocol.md §2.1): non-ASCII characters escaped as \uXXXX; with ascii false, as they are.
		public static string Text(this JsonNode n, bool ascii = true)
		{
			string s = n.ToJsonString(JsonOpts);
			if (!ascii) return s;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
			foreach (char ch in s) if (ch > '~') sb.Append("\\u").Append(((int)ch).ToString("x4")); else sb.Append(ch);
			return sb.ToString();
		}
		private static readonly System.Text.Json.JsonSerializerOptions JsonOpts = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	}

	public partial class StandInServer : IDisposable
	{
		public ServerSettings Settings { get; private set; }
		public ServerState State { get; private set; }
		private Thread ticker;
		private volatile bool running;
		private Random rng;

		public StandInServer(ServerSettings settings = null)
		{
			Settings = settings ?? new ServerSettings();
			State = new ServerState();
			rng = Settings.Seed != 0 ? new Random(Settings.Seed) : new Random();
		}

		public void Start()
		{
			if (running) return;
			running = true;
			StartHttp();
			StartTcp();
			ticker = new Thread(TickLoop) { IsBackground = true, Name = "GameServer ticker" };
			ticker.Start();
		}

		public void Stop()
		{
			if (!running) return;
			running = false;
			StopTcp();
			StopHttp();
			ticker?.Join(1000);
		}

		public void Dispose() { Stop(); }

		// Runs due table steps, flushes delayed sends and sends pings.
		private void TickLoop()
		{
			DateTime nextPing = DateTime.UtcNow.AddSeconds(Settings.PingSeconds);
			while (running)
			{
				Thread.Sleep(20);
				lock (State)
				{
					DateTime now = DateTime.UtcNow;
					foreach (GameTable t in State.Tables.ToList())
						if (t.Step != null && now >= t.Due) { Action a = t.Step; t.Step = null; try { a(); } catch (Exception e) { Console.Error.WriteLine("table " + t.Id + ": " + e); } }
					bool ping = now >= nextPing;
					if (ping) nextPing = now.AddSeconds(Settings.PingSeconds);
					foreach (Connection c in Connections())
					{
						if (ping) Send(c, Obj("c", "-26"));
						c.Flush();
					}
				}
			}
		}

		// ---- JSON helpers: every scalar is sent as a string (protocol.md §0) ----
		public static JsonObject Obj(params object[] kv)
		{
			JsonObject o = new JsonObject();
			for (int i = 0; i + 1 < kv.Length; i += 2) o[(string)kv[i]] = Val(kv[i + 1]);
			return o;
		}
		public static JsonNode Val(object v)
		{
			if (v == null) return JsonValue.Create("null");
			if (v is JsonNode n) return n;
			if (v is bool b) return JsonValue.Create(b ? "true" : "false");
			if (v is string s) return JsonValue.Create(s);
			return JsonValue.Create(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
		}
		public static JsonArray Arr(IEnumerable<object> items) { JsonArray a = new JsonArray(); foreach (object o in items) a.Add(Val(o)); return a; }
		// Field read from a parsed request body or packet; null when absent.
		public static string Str(JsonNode n, string key)
		{
			JsonNode v = (n as JsonObject)?[key];
			if (v == null) return null;
			return v is JsonValue ? v.ToString() : v.Text();
		}
		public static JsonNode Parse(string text)
		{
			try { return JsonNode.Parse(string.IsNullOrEmpty(text) ? "{}" : text); } catch (Exception) { return new JsonObject(); }
		}
		internal static int ToInt(string s, int dflt = 0) { int v; return int.TryParse(s, out v) ? v : dflt; }

		public static void Main(string[] args)
		{
			ServerSettings s = new ServerSettings();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--http") s.HttpPort = int.Parse(args[i + 1]);
				if (args[i] == "--tcp") s.TcpPort = int.Parse(args[i + 1]);
			}
			using (StandInServer server = new StandInServer(s))
			{
				server.Start();
				Console.WriteLine("GameServer stand-in: HTTP proxy on 127.0.0.1:" + s.HttpPort + ", TCP table server on 127.0.0.1:" + s.TcpPort);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
