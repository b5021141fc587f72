// Stand-in for the game's REST API (protocol.md §1): Kestrel on 127.0.0.1 acting as the client's HTTP proxy.
// Requests arrive in absolute form; they are routed by Host and path and answered from ServerState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
	/// <summary>
	/// Answers the client's HTTP requests in-process: StartHttp runs a Kestrel host on the loopback
	/// port, and Handle, under the State lock, logs each request into State.Requests, answers 503
	/// for a path listed in FailingPaths, returns the fixed PNG bytes for image requests and
	/// otherwise sends the JSON that Route gives, or a 404 NOT_FOUND when Route returns null. Route
	/// picks the endpoint by host and path and finds the caller from a token in the query string or
	/// body. Accounts, invites and tables are created or changed in ServerState, and NewGame reuses
	/// an open public table of the same mode and boot before it makes a new one.
	/// </summary>
	public class StorePack { public string Sku, Name, Price; public int Chips; }

	public partial class StandInServer
	{
		public const string ApiHost = "api.teenpatti.example", AppUrl = "http://api.teenpatti.example";
		public static readonly int[] BootLadder = { 100, 500, 1000, 5000, 10000, 50000 };
		public static readonly string[] Variations = { "Classic", "Joker", "Hukam", "Muflis", "Fast", "VIP" };
		public static readonly string[] GiftNames = { "Rose", "Tea", "Coffee", "Cake", "Beer", "Cocktail", "Chocolate", "Teddy", "Ring", "Watch", "Car", "Yacht" };
		public static readonly int[] GiftPrices = { 10, 20, 50, 100, 200, 300, 500, 1000, 2000, 5000, 10000, 50000 };
		public static readonly string[] DealerNames = { "Asha", "Bela", "Chitra", "Divya", "Esha" };
		public static readonly int[] DealerPrices = { 0, 500, 1000, 2000, 5000 };
		public static readonly int[] DealerLevels = { 1, 2, 3, 5, 8 };
		public static readonly StorePack[] Packs = {
			new StorePack { Sku = "chips_10k", Name = "Bag of chips", Price = "0.99", Chips = 10000 },
			new StorePack { Sku = "chips_60k", Name = "Box of chips", Price = "4.99", Chips = 60000 },
			new StorePack { Sku = "chips_150k", Name = "Chest of chips", Price = "9.99", Chips = 150000 },
			new StorePack { Sku = "chips_1m", Name = "Vault of chips", Price = "49.99", Chips = 1000000 } };
		private static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		private WebApplication app;

		private void StartHttp()
		{
			WebApplicationBuilder b = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new string[0] });
			b.Logging.ClearProviders();
			b.Services.AddSingleton<IHostLifetime, NoSignals>();   // the host process's signals are not the server's business
			b.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, Settings.HttpPort));
			app = b.Build();
			app.Run(Handle);
			app.StartAsync().GetAwaiter().GetResult();
		}

		private class NoSignals : IHostLifetime
		{
			public Task WaitForStartAsync(CancellationToken ct) { return Task.CompletedTask; }
			public Task StopAsync(CancellationToken ct) { return Task.CompletedTask; }
		}

		private void StopHttp()
		{
			if (app == null) return;
			app.StopAsync().GetAwaiter().GetResult();
			((IDisposable)app).Dispose();
			app = null;
		}

		private async Task Handle(HttpContext ctx)
		{
			string body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
			string host = ctx.Request.Host.Host.ToLowerInvariant(), path = ctx.Request.Path.Value ?? "/";
			Dictionary<string, string> q = ctx.Request.Query.ToDictionary(kv => kv.Key, kv => kv.Value.ToString());
			JsonNode answer; bool image;
			lock (State)
			{
				State.Requests.Add(new HttpRecord { Method = ctx.Request.Method, Host = host, Path = path, Query = ctx.Request.QueryString.Value, Body = body });
				if (State.FailingPaths.Contains(path)) { ctx.Response.StatusCode = 503; return; }
				// Requests to graph.facebook.com get the same fixed PNG for every path here,
				// unlike the real Graph API, which answers each request with its own data.
				image = host == "graph.facebook.com" || (IsOurHost(host) && (path.StartsWith("/img/") || Regex.IsMatch(path, @"\.(png|jpg|jpeg|gif)$")));
				answer = image ? null : Route(host, path, q, Parse(body));
			}
			if (image) { ctx.Response.ContentType = "image/png"; await ctx.Response.Body.WriteAsync(BlankPng); return; }
			if (answer == null) { ctx.Response.StatusCode = 404; answer = Obj("result", "error", "message", "NOT_FOUND"); }
			ctx.Response.ContentType = "application/json";
			await ctx.Response.WriteAsync(answer.Text());
		}

		private static bool IsOurHost(string h) { return h == ApiHost || h == "status.example" || h == "game.example" || h == "g.cardclub.example"; }

		// One endpoint of protocol.md §1; null = not found.
		private JsonNode Route(string host, string path, Dictionary<string, string> q, JsonNode body)
		{
			string tok; q.TryGetValue("token", out tok);
			Account me = State.ByToken(tok ?? Str(body, "token"));
			if (path == "/version/s" && (host == ApiHost || host == "status.example" || host == "game.example")) return Obj("version", Settings.Version);
			if (host == "g.cardclub.example")
			{
				if (path == "/games/invite") return MakeInvite(me, Str(body, "table_id"), Str(body, "type"), Str(body, "cue"));
				if (path == "/account/fb_invites") return Obj("result", "ok");
				return null;
			}
			if (host != ApiHost) return null;
			if (path == "/version/android") return Obj("version", Settings.Version, "config", Config());
			if (path == "/account/reg") return Register(body);
			if (path == "/account/auth")
			{
				Account a = State.Accounts.FirstOrDefault(x => !x.IsBot && x.Token == Str(body, "tp_token") && x.Id == Str(body, "tp_player_id"));
				if (a == null) return Obj("result", "error", "message", "INVALID_TOKEN");
				a.LoggedOut = false;
				return Profile(a, true);
			}
			if (path == "/account/invite/accept")
			{
				string[] keys = { Str(body, "invite_id"), Str(body, "invite_key"), Str(body, "request_id") };
				Invite inv = State.Invites.FirstOrDefault(i => keys.Contains(i.Id) || keys.Contains(i.Key));
				if (inv == null || State.TableById(inv.TableId) == null) return Obj("result", "error", "message", "INVITE_NOT_FOUND");
				return Obj("result", "ok", "table_id", inv.TableId);
			}
			if (path == "/account/fb_invites") return Obj("result", "ok");
			if (me == null) return Obj("result", "error", "message", "INVALID_TOKEN");
			switch (path)
			{
				case "/account/upg2fb":
					{
						Account other = State.Accounts.FirstOrDefault(x => !x.IsBot && x != me && x.FbId == Str(body, "fb_id"));
						if (other != null) { other.LoggedOut = false; JsonObject o = Profile(other, true); o["existing"] = "true"; return o; }
						me.RegType = 2; me.FbId = Str(body, "fb_id") ?? "null"; me.Name = Str(body, "name") ?? me.Name; me.Email = Str(body, "email") ?? "";
						JsonObject r = Profile(me, true); r["existing"] = "false"; return r;
					}
				case "/account/auth/logout": me.LoggedOut = true; return Obj("result", "ok");
				case "/account/prefs":
					me.Music = Str(body, "music") == "1"; me.Sounds = Str(body, "sounds") == "1"; me.Vibration = Str(body, "vibration") == "1";
					me.FreeChips = Str(body, "free_chips") == "1"; me.Promos = Str(body, "promos") == "1"; me.Friends = Str(body, "friends") == "1";
					me.Invites = Str(body, "invites") == "1"; me.Language = Str(body, "language") ?? me.Language;
					return Obj("result", "ok");
				case "/account/tutorial": me.Tutorial = ToInt(Str(body, "state")); return Obj("result", "ok");
				case "/account/avatar": me.Avatar = Str(body, "avatar") ?? me.Avatar; return Obj("result", "ok", "avatar", me.Avatar);
				case "/gifts/list":
					return Obj("gifts", new JsonArray(Enumerable.Range(0, 12).Select(i => (JsonNode)Obj("pic", i + 1, "name", GiftNames[i], "price", GiftPrices[i])).ToArray()));
				case "/dealers/list":
					return Obj("dealers", new JsonArray(Enumerable.Range(0, 5).Select(i => (JsonNode)Obj("avatar", i + 1, "name", DealerNames[i], "price", DealerPrices[i], "level", DealerLevels[i])).ToArray()));
				case "/bonus/check":
					{
						JsonObject o = Obj("time", BonusWait(me), "acount", me.Unlocked.Count(c => !me.Notified.Contains(c)), "chips", Settings.BonusChips);
						if (State.PendingOffer != null) o["offer"] = State.PendingOffer.DeepClone();
						if (State.Ad) o["ad"] = "true";
						if (State.PendingNews != null) o["news"] = State.PendingNews.DeepClone();
						if (State.PendingTournament != null) o["tournament"] = State.PendingTournament.DeepClone();
						return o;
					}
				case "/bonus/claim":
					{
						int claimed = 0;
						if (BonusWait(me) <= 0) { claimed = Settings.BonusChips; me.Chips += claimed; me.NextBonusAt = DateTime.UtcNow.AddSeconds(Settings.BonusIntervalSeconds); }
						return Obj("time", BonusWait(me), "bonus_claimed", claimed, "next_bonus", Settings.BonusChips, "chips", me.Chips);
					}
				case "/store/list":
					return Obj("packs", new JsonArray(Packs.Select(p => (JsonNode)Obj("_id", p.Sku, "id", p.Sku, "sku", p.Sku, "name", p.Name, "chips", p.Chips,
						"beg_date", "2020-01-01", "end_date", "2099-12-31", "gp", true, "amz", true, "ios", true, "enabled", true, "price", p.Price)).ToArray()));
				case "/store/buy":
					{
						// the productId may sit escaped in the JSON text under the receipt's "json" (Google Play receipts)
						Match m = Regex.Match(Str(body, "receipt") ?? "", "\"?productId\\\\?\"?\\s*:\\s*\\\\?\"?([A-Za-z0-9_.]+)");
						StorePack p = m.Success ? Packs.FirstOrDefault(x => x.Sku == m.Groups[1].Value) : null;
						if (p == null) return Obj("result", "error", "message", "INVALID_RECEIPT");
						me.Chips += p.Chips;
						Connection c = ConnectionOf(me.Id);
						if (c != null) Send(c, Obj("c", "-21", "chips", me.Chips, "packAmount", (int)Math.Ceiling(double.Parse(p.Price, System.Globalization.CultureInfo.InvariantCulture))));
						return Obj("result", "ok", "bought", p.Chips, "chips", me.Chips);
					}
				case "/store/busted":
					return Obj("offer", Obj("chips", Packs[0].Chips, "price", Packs[0].Price, "sku", Packs[0].Sku, "time_remain", 3600, "cap", "Out of chips?", "cta", "BUY", "sub", "One time offer"));
				case "/store/reward": me.Chips += 500; return Obj("reward", 500, "chips", me.Chips);
				case "/achievements/list":
					return Obj("achievements", new JsonArray(AchievementCards().Select((c, i) => (JsonNode)Obj("id", "ach_" + c, "name", AchName(c), "card_value", c,
						"is_notified", me.Notified.Contains(c), "is_unlocked", me.Unlocked.Contains(c), "order", i + 1,
						"description", Obj("1", "Win a round", "2", "with the card", "3", c), "snap", "I unlocked " + AchName(c))).ToArray()));
				case "/achievements/mark": me.Notified.Add(Str(body, "card_value") ?? ""); return Obj("result", "ok");
				case "/leaderboard/data":
					{
						string type = q.ContainsKey("type") && q["type"] == "friends" ? "friends" : "global";
						IEnumerable<Account> list = State.Accounts.Where(a => !a.IsBot && (type == "global" || a == me || a.FbId != "null"));
						return Obj("type", type, "leaderboard", new JsonArray(list.OrderByDescending(a => a.Chips).Take(20).Select((a, i) => (JsonNode)Obj(
							"player_id", a.Id, "player_name", a.Name, "player_avatar_id", a.Avatar, "global_rank", i + 1, "player_reg_type", a.RegType, "chips_won", a.Chips, "player_fb_id", a.FbId)).ToArray()));
					}
				case "/games/boots":
					return Obj("boots", new JsonArray(BootLadder.Select(b => (JsonNode)Obj("boot", b, "enabled", me.Chips >= b)).ToArray()));
				case "/games/private":
					{
						int boot = ToInt(Str(body, "boot"));
						if (boot <= 0 || me.Chips < boot) return Obj("message", "NOT_ENOUGH_CHIPS");
						string v = Str(body, "variation") ?? "Classic";
						GameTable t = NewTable(v, boot, true, Str(body, "fast") == "true");
						return Obj("table_id", t.Id, "ip", Settings.TableIp);
					}
				case "/games/join":
					{
						GameTable t = State.TableById(Str(body, "invite_id"));
						if (t == null || t.Seats.Count >= 5) return Obj("message", "TABLE_NOT_FOUND");
						return Obj("table_id", t.Id, "ip", Settings.TableIp);
					}
				case "/games/invite": return MakeInvite(me, Str(body, "table_id"), "table", "table");
			}
			if (path.StartsWith("/account/profile/"))
			{
				Account a = State.ById(path.Substring("/account/profile/".Length));
				if (a == null) return Obj("result", "error", "message", "NOT_FOUND");
				return Obj("profile", Obj("id", a.Id, "name", a.Name, "chips", a.Chips, "best_hand", a.BestHand, "best_pot", a.BestPot, "games_played", a.GamesPlayed,
					"games_won", a.GamesWon, "xp", a.Xp, "level", a.Level, "avatar", a.Avatar, "fb_id", a.FbId));
			}
			if (path.StartsWith("/games/new/")) return NewGame(me, path.Substring("/games/new/".Length), q.ContainsKey("boot") ? q["boot"] : "");
			return null;
		}

		private JsonObject Config()
		{
			// ach_img and lvl_imgs/lvl_imga are paths: the client puts app_url before them
			return Obj("force_update", false, "owr_val_min", 1000, "owr_val_max", 5000, "owr_cmax", 0.2, "app_url", AppUrl, "app_tag", "#TeenPatti",
				"app_name", "Teen Patti", "app_img", AppUrl + "/img/app.png", "ach_img", "/img/ach/%CARD%.png", "lvl_imgs", "/img/lvl/s%LVL%.png",
				"lvl_imga", "/img/lvl/a%LVL%.png", "min_boot", BootLadder[0], "min_fact", 2, "max_bet_to_boot", 128, "max_pot_to_boot", 1024,
				"inv_tbl_pv", "Join my private Teen Patti table", "lvl_anim", Arr(new object[] { 2, 5, 10, 20 }), "inv_tbl_fb", "%PLAYER% invites you to a Teen Patti table",
				"inv_tbl_gn", "Come play Teen Patti at my table", "inv_game", "Come play Teen Patti with me", "brag_lvl", "I reached level %LEVEL% in Teen Patti",
				"brag_ach", "I unlocked %ACH_NAME% in Teen Patti", "pvt", Obj("max_boot", Settings.PrivateMaxBoot, "min_boot", BootLadder[0], "multiple", 100, "round", 100));
		}

		private JsonNode Register(JsonNode body)
		{
			bool fb = Str(body, "type") == "2";
			string fbId = Str(body, "fb_id");
			Account a = fb && !string.IsNullOrEmpty(fbId) ? State.Accounts.FirstOrDefault(x => !x.IsBot && x.FbId == fbId) : null;
			if (a == null)
			{
				a = NewAccount(false);
				if (fb) { a.RegType = 2; a.FbId = string.IsNullOrEmpty(fbId) ? "null" : fbId; a.Name = Str(body, "name") ?? a.Name; a.Email = Str(body, "email") ?? ""; a.Avatar = "-1"; }
			}
			a.LoggedOut = false;
			return Profile(a, false);
		}

		public Account NewAccount(bool bot)
		{
			int n = ++State.NextId;
			Account a = new Account { Id = (bot ? "b" : "") + n, Token = "tk" + n + "x" + rng.Next(100000, 999999), Name = (bot ? "Bot " : "Guest ") + n,
				IsBot = bot, Chips = bot ? Settings.BotChips : Settings.StartChips, Avatar = (1 + n % 10).ToString() };
			State.Accounts.Add(a);
			return a;
		}

		private JsonObject Profile(Account a, bool withFb)
		{
			JsonObject p = Obj("id", a.Id, "name", a.Name, "chips", a.Chips, "avatar", a.Avatar, "best_hand", a.BestHand, "best_pot", a.BestPot,
				"games_played", a.GamesPlayed, "games_won", a.GamesWon, "level", a.Level, "xp", a.Xp, "level_up_in", a.LevelUpIn, "reg_type", a.RegType, "fb_id", a.FbId);
			return Obj("token", a.Token, "profile", p, "settings", Obj("music", a.Music, "sounds", a.Sounds, "vibration", a.Vibration, "language", a.Language,
				"notifications", Obj("emails", a.Emails, "free_chips", a.FreeChips, "friends", a.Friends, "invites", a.Invites, "promos", a.Promos)));
		}

		private static int BonusWait(Account a) { return Math.Max(0, (int)Math.Ceiling((a.NextBonusAt - DateTime.UtcNow).TotalSeconds)); }

		public static IEnumerable<string> AchievementCards()
		{
			foreach (string suit in new[] { "C", "S", "H", "D" }) for (int v = 2; v <= 14; v++) yield return v + suit;
		}
		private static string AchName(string card)
		{
			string v = card.Substring(0, card.Length - 1);
			string[] names = { "Jack", "Queen", "King", "Ace" };
			string suit = new Dictionary<char, string> { { 'C', "Clubs" }, { 'S', "Spades" }, { 'H', "Hearts" }, { 'D', "Diamonds" } }[card[card.Length - 1]];
			int n = int.Parse(v);
			return (n >= 11 ? names[n - 11] : v) + " of " + suit;
		}

		private JsonNode MakeInvite(Account me, string tableId, string type, string cue)
		{
			if (me == null) return Obj("result", "error", "message", "INVALID_TOKEN");
			int n = ++State.NextId;
			Invite inv = new Invite { Id = "inv" + n, Key = "k" + n, TableId = string.IsNullOrEmpty(tableId) ? "null" : tableId, Type = type, Cue = cue, From = me.Id };
			State.Invites.Add(inv);
			string uri = "http://g.cardclub.example/i/" + inv.Key;
			return Obj("table_id", inv.TableId, "id", inv.Id, "expire", DateTime.UtcNow.AddDays(1).ToString("o"), "uri", uri, "pic", AppUrl + "/img/share.png", "key", inv.Key);
		}

		// games/new/<mode>: a boot covered by the chips, then a public table of that mode and boot (not the one the player sits at).
		private JsonNode NewGame(Account me, string mode, string bootText)
		{
			int boot = ToInt(bootText, -1);
			// empty boot: the biggest boot the chips cover AutoBootFactor times, else the smallest one they cover
			if (bootText == "") boot = BootLadder.Where(b => b * Settings.AutoBootFactor <= me.Chips).DefaultIfEmpty(BootLadder.Where(b => b <= me.Chips).DefaultIfEmpty(-1).Min()).Max();
			if (boot <= 0 || me.Chips < boot) return Obj("message", "NOT_ENOUGH_CHIPS");
			GameTable cur = State.TableOf(me.Id);
			GameTable t = State.Tables.FirstOrDefault(x => !x.Private && x.Variation == mode && x.Boot == boot && x != cur && x.Seats.Count(s => !s.Acc.IsBot) < 4 && x.Seats.Count < 5)
				?? NewTable(mode, boot, false, mode == "Fast");
			return Obj("table_id", t.Id, "ip", Settings.TableIp);
		}

		private GameTable NewTable(string variation, int boot, bool priv, bool fast)
		{
			GameTable t = new GameTable { Id = "t" + (++State.NextId), Variation = variation, Boot = boot, Private = priv, Fast = fast };
			State.Tables.Add(t);
			return t;
		}
	}
}
