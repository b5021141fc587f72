// Stand-in for the Facebook SDK for Unity 7.x (namespace Facebook.Unity). One local user, from env FB_USER_ID,
// FB_USER_NAME, FB_USER_EMAIL (FB_USER_ID set to "" means no user: login answers cancelled); other profile
// fields from FB_USER_<FIELD> (e.g. FB_USER_GENDER), friends from FB_FRIENDS (a JSON array, default []), the app
// link from FB_APP_LINK_URL. Every call answers at once through its callback and is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// Login stores its token in AccessToken.CurrentAccessToken; API and the share calls read it,
	/// and LogOut clears it.
	/// </summary>
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IAppLinkResult : IResult { string TargetUrl { get; } }

	internal class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult, IAppLinkResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public AccessToken AccessToken { get; set; }
		public string TargetUrl { get; set; }
	}

	public class AccessToken
	{
		/// <summary>
		/// This token has no expiry time, unlike the SDK's AccessToken, which also carries
		/// ExpirationTime.
		/// </summary>
		public AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
		{
			TokenString = tokenString; UserId = userId; Permissions = permissions.ToList();
		}
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
	}

	public sealed class FB
	{
		private static int nextId = new System.Random().Next(100000, 900000);

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		private static void Say(string s) { Host.Output?.Invoke("Facebook: " + s); }
		private static string Env(string name, string fallback) { return Environment.GetEnvironmentVariable(name) ?? fallback; }
		private static string NewId() { return (nextId++).ToString(); }
		private static Result Answer(JSONClass json) { return new Result { RawResult = json.ToString() }; }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			// Initialisation finishes and onInitComplete runs before Init returns, while the SDK
			// completes it asynchronously.
			IsInitialized = true;
			Say("initialised");
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() { Say("app activated"); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			string id = Env("FB_USER_ID", "10001");
			Result r;
			if (id.Length == 0)
			{
				r = new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
				Say("login cancelled (no user)");
			}
			else
			{
				List<string> perms = permissions == null ? new List<string>() : permissions.ToList();
				AccessToken token = new AccessToken("EAA" + Guid.NewGuid().ToString("N"), id, perms);
				AccessToken.CurrentAccessToken = token;
				JSONClass json = new JSONClass();
				json["user_id"] = id;
				json["access_token"] = token.TokenString;
				json["permissions"] = string.Join(",", perms);
				r = Answer(json);
				r.AccessToken = token;
				Say("logged in as " + id + " (" + string.Join(",", perms) + ")");
			}
			if (callback != null) callback(r);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			Say("logged out");
		}

		// Answers "/me?fields=..." and "/me/friends" for the signed-in user.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			// Only /me and /me/friends get an answer here, and method and formData are ignored,
			// whereas the SDK sends any Graph query as given.
			Say("graph " + method + " " + query);
			string path = query, fields = "id,name";
			int q = query.IndexOf('?');
			if (q >= 0)
			{
				path = query.Substring(0, q);
				foreach (string p in query.Substring(q + 1).Split('&'))
					if (p.StartsWith("fields=")) fields = Uri.UnescapeDataString(p.Substring(7));
			}
			path = "/" + path.Trim('/');
			Result r;
			if (!IsLoggedIn)
				r = new Result { Error = "An active access token must be used to query information about the current user." };
			else if (path == "/me")
			{
				JSONClass json = new JSONClass();
				foreach (string f in fields.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
				{
					string v = f == "id" ? AccessToken.CurrentAccessToken.UserId
						: Env("FB_USER_" + f.ToUpperInvariant(), f == "name" ? "Local Player" : f == "email" ? "player@localhost" : "");
					if (v.Length > 0) json[f] = v;
				}
				r = Answer(json);
			}
			else if (path == "/me/friends")
			{
				JSONClass json = new JSONClass();
				json["data"] = JSON.Parse(Env("FB_FRIENDS", "[]")) as JSONArray ?? new JSONArray();
				r = Answer(json);
			}
			else
				r = new Result { Error = "Unknown path " + path };
			if (r.Error != null) r.RawResult = "{\"error\":{\"message\":" + JSONNode.Quote(r.Error) + "}}";
			if (callback != null) callback(r);
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
			Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			// No share dialog opens and toId and mediaSource are ignored; the SDK shows a dialog
			// and uses them.
			Say("feed share " + link + " \"" + linkName + "\" \"" + linkCaption + "\" \"" + linkDescription + "\" " + picture);
			Share(callback);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
			FacebookDelegate<IShareResult> callback = null)
		{
			Say("share link " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\" " + photoURL);
			Share(callback);
		}

		private static void Share(FacebookDelegate<IShareResult> callback)
		{
			JSONClass json = new JSONClass();
			json["id"] = (IsLoggedIn ? AccessToken.CurrentAccessToken.UserId + "_" : "") + NewId();
			if (callback != null) callback(Answer(json));
		}

		// The request goes to the given recipients, else to every friend (FB_FRIENDS).
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			// With no recipients the request goes straight to every friend, and filters,
			// excludeIds and maxRecipients are ignored, while the SDK opens a friend picker
			// honouring them.
			List<string> ids = to != null ? to.ToList() : new List<string>();
			if (to == null)
			{
				JSONNode friends = JSON.Parse(Env("FB_FRIENDS", "[]"));
				for (int i = 0; friends != null && i < friends.Count; i++) if (friends[i]["id"] != null) ids.Add(friends[i]["id"]);
			}
			JSONClass json = new JSONClass();
			json["request"] = NewId();
			json["to"] = string.Join(",", ids);
			Say("app request \"" + title + "\": " + message + " (data " + data + ") to [" + string.Join(",", ids) + "]");
			if (callback != null) callback(Answer(json));
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			string url = Env("FB_APP_LINK_URL", "");
			Say("app link " + (url.Length > 0 ? url : "(none)"));
			JSONClass json = new JSONClass();
			if (url.Length > 0) { json["url"] = url; json["target_url"] = url; }
			Result r = Answer(json);
			r.TargetUrl = url;
			if (callback != null) callback(r);
		}
	}
}
