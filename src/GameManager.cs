/*
 * Central singleton MonoBehaviour that drives the client: it signs the player in over HTTP, keeps
 * the local Player and the current Table, and routes the socket traffic for a card table. Most
 * HTTP calls pair a WebApiHandler coroutine with a Success and a Fail callback. Table play uses
 * JSON packets whose "c" field holds a command code, which is sent positive and answered negated.
 * Joining runs in order: an HTTP room request yields a host and a table id, MakeConnection opens
 * the socket, the version reply triggers JoinTableReq, and the join reply builds the Table.
 * Screens are prefabs swapped by UpdateScreen, and most callbacks update whichever of the lobby or
 * gameplay screen currently exists.
 */
using Facebook.Unity;
using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Sent as client_version in both the auth body and the registration body.
	/// </summary>
	public string CLIENT_VERSION = "1.0.24";

	/// <summary>
	/// Overwritten with the "version" value by GetVersionSuccess.
	/// </summary>
	public string SERVER_VERSION = "1.0.0";

	public const string SERVER_ADDRESS = "https://api.teenpatti.example/";

	/// <summary>
	/// Chat messages received at the table, appended by OnChatMsgSuccess; the sender's name is
	/// resolved from table.players on arrival and stays empty when the sender is not seated.
	/// </summary>
	public List<ChatMessage> ChatList = new List<ChatMessage>();

	/// <summary>
	/// Filled by GetGiftListSuccess and kept sorted by the numeric value of each gift id.
	/// </summary>
	public List<TpGift> TpGiftsList = new List<TpGift>();

	/// <summary>
	/// Cleared and rebuilt by GetDealerListSuccess on each successful fetch.
	/// </summary>
	public List<TpDealer> TpDealersList = new List<TpDealer>();

	/// <summary>
	/// Guard against overlapping join attempts: the join requests clear it before starting, and the
	/// failure, leave and socket-error paths set it back. A second tap while a join is in flight is
	/// therefore ignored.
	/// </summary>
	public bool CanPlayerJoin = true;

	public bool OpenStoreForAll = true;

	/// <summary>
	/// Last store catalogue read by GetStoreItemsSuccess; HandleonUniPurchaseComplete looks up
	/// price and name here by sku for analytics.
	/// </summary>
	private List<TpStoreItem> StoreItems = new List<TpStoreItem>();

	public string LastPlayedMode = string.Empty;

	/// <summary>
	/// Table id from an accepted invite. It is non-empty only while an invite join is in progress,
	/// which lets RoomJoinReqSuccess choose the invite-specific error message.
	/// </summary>
	private string tableInviteId = string.Empty;

	/// <summary>
	/// Socket command codes. Outgoing packets put the positive code in "c"; replies arrive with the
	/// code negated and are dispatched in onSocketConnectionResponse.
	/// </summary>
	private const int VERSION_CMD = 1;

	private const int JOIN_CMD = 2;

	private const int LEAVE_CMD = 3;

	private const int PLAYER_JOINED = 4;

	private const int PLAYER_LEFT = 5;

	private const int TIP_DEALER_CMD = 6;

	private const int CHANGE_DEALER_CMD = 7;

	private const int GIFT_CMD = 8;

	private const int TABLE_STATE_CHANGED = 9;

	private const int TURN_CHANGE = 10;

	private const int BET_CMD = 11;

	private const int PACK_CMD = 12;

	private const int SEE_CARDS_CMD = 13;

	private const int SIDE_SHOW_CMD = 14;

	private const int SHOW_CMD = 15;

	private const int SIDE_SHOW_ACCEPT_CMD = 16;

	private const int SIDE_SHOW_DECLINE_CMD = 17;

	private const int PLAYER_STATE_CHANGED = 18;

	private const int CHAT_CMD = 19;

	private const int PURCHASE_CHIPS_CMD = 21;

	private const int LEVEL_UP = 22;

	private const int INVITE_CMD = 23;

	private const int FLOOD_FILTER = 24;

	private const int BUSTED = 25;

	private const int PING_CMD = 26;

	private const int ACHIEVEMENT_UNLOCK = 33;

	private const int REFRESH_PLAYER_CMD = 37;

	/// <summary>
	/// Socket client for the current table, null when not connected. RoomJoinReqSuccess takes it
	/// from the scene, and MakeConnection hooks its three events.
	/// </summary>
	public SocketClient myTcp;

	/// <summary>
	/// Values of player.regType as returned by the server; Registration passes the same numbers as
	/// strings ("1" guest, "2" Facebook).
	/// </summary>
	private const int LOGIN_TYPE_GUEST_USER = 1;

	private const int LOGIN_TYPE_FB_USER = 2;

	private const int LOGIN_TYPE_TP_TOKEN_USER = 0;

	/// <summary>
	/// Player state strings used in table packets; OnPackSuccess and OnTurnChange compare against
	/// the same literals.
	/// </summary>
	public const string PLAYER_STATE_EMPTY = "Empty";

	public const string PLAYER_STATE_IDLE = "Idle";

	public const string PLAYER_STATE_ACTIVE = "Active";

	public const string PLAYER_STATE_TIMED_OUT = "TimedOut";

	public const string PLAYER_STATE_PACKED = "Packed";

	/// <summary>
	/// Backing field for Instance; Awake assigns it directly.
	/// </summary>
	private static GameManager mInstance;

	private string _gameVersion;

	/// <summary>
	/// Set by CheckConnection; while it is false, ShowErrorMsg shows nothing.
	/// </summary>
	public bool _netStatus;

	public GameObject LoadingScreenPrefab;

	/// <summary>
	/// Screen instances created by UpdateScreen; callbacks tell which screen is showing by which of
	/// these is non-null.
	/// </summary>
	private GameObject LoadingScreen;

	public GameObject LobbyScreenPrefab;

	private GameObject LobbyScreen;

	public GameObject GameplayScreenPrefab;

	private GameObject GameplayScreen;

	public GameObject TutorialScreenPrefab;

	private GameObject TutorialScreen;

	public string CURRENT_GAME_MODE;

	public string BOOT_MODE;

	/// <summary>
	/// Lets CheckConnection start the game only once per loading screen;
	/// UpdateScreen("loadingScreen") resets it.
	/// </summary>
	private bool gameStarted;

	/// <summary>
	/// Local player, null until login or registration succeeds; LoginSuccess and
	/// RegistrationSuccess ignore replies while it is set.
	/// </summary>
	public Player player;

	/// <summary>
	/// Current table, rebuilt by JoinTableReqSuccess; the local player object itself is one of its
	/// players.
	/// </summary>
	public Table table;

	/// <summary>
	/// Facebook id, token and profile fields gathered by the login callbacks and sent by
	/// Registration and UpgradeGuestDetailsToFb.
	/// </summary>
	private FLoginDetails fLoginDetails;

	private bool IsFbReturningUser;

	public AudioClip DrawerOpenSound;

	public AudioClip DrawerCloseSound;

	public AudioClip Achievement_Popup_V1;

	/// <summary>
	/// When set, the next successful login or registration sends AddiNotiDataChips through
	/// AddPnsChips and clears the flag.
	/// </summary>
	public bool SendNotificationCall;

	public int AddiNotiDataChips;

	public bool ReturningFromTutorial;

	public GoogleAnalyticsV4 GoogleAnalytics;

	/// <summary>
	/// Registration type string kept for UpgradeToFBSuccess, which parses it into regType.
	/// </summary>
	private string PlayerType;

	public bool IsSocketConnectionReady;

	/// <summary>
	/// Socket host and table id from the last room join reply; MakeConnection and JoinTableReq read
	/// them.
	/// </summary>
	private string SocketServerId;

	private string TableId;

	/// <summary>
	/// Global busy overlay; its parent also holds the "PreloaderLayer" child that is shown during
	/// table joins.
	/// </summary>
	public GameObject Preloader;

	public GameObject ErrorMsgPopup;

	public GameObject NetErrorMsgPopup;

	/// <summary>
	/// Limits the first-purchase offer from CheckDailyLoginBonusSuccess to one showing per run.
	/// </summary>
	public bool FirstPurchaseOfferShow;

	public bool showAdPanel;

	public GameInviteUrlStr GameInviteVal;

	private SharingManager sm;

	public ConfigurationManager config;

	/// <summary>
	/// Socket connect failures since the last good connection; see onSocketEsatablishConnectFail.
	/// </summary>
	private int ConnectAttempt;

	/// <summary>
	/// Set by BuyIAP; tells HandleonUniPurchaseComplete to close the lobby's open panel.
	/// </summary>
	private bool CloseFirstPurchaseOffer;

	/// <summary>
	/// Set after a Facebook logout so that RegistrationSuccess treats the next registration as a
	/// returning user.
	/// </summary>
	public bool isUserLoggingAgain;

	/// <summary>
	/// When true, Start deletes all stored credentials.
	/// </summary>
	private bool IsLocalTest;

	/// <summary>
	/// Makes GetDealerListSuccess run the deep-link check only once; after that, OnApplicationPause
	/// calls CheckDeepLinkAction on resume.
	/// </summary>
	private bool isDeepLinksProcessed;

	/// <summary>
	/// New users skip the lobby after registration and are sent straight to a Classic table once
	/// the dealer list loads.
	/// </summary>
	public bool IsNewUser;

	public int PlayerGameCounter;

	public TpNews TpCurrentNews;

	public TpTournament TpTournaments;

	public bool IsTournamentOn;

	/// <summary>
	/// When set, the next room join reply reuses the open socket and sends JOIN_CMD instead of
	/// reconnecting.
	/// </summary>
	public bool SwitchReque;

	public bool IsJoinTableFail;

	private NativeExpressAdView nativeExpressAdView;

	private RewardBasedVideoAd rewardBasedVideo;

	public DealerChatMsg DealerChatMessages = new DealerChatMsg();

	/// <summary>
	/// Login type of the pending auth request; LoginSuccess uses it to choose which stored keys to
	/// delete when the reply has no token.
	/// </summary>
	private string currentLoginRequestType = "guest";

	public string PushNotiUserId = string.Empty;

	public string PushNotiToken = string.Empty;

	public int PT_SliderSteps = 11;

	/// <summary>
	/// Lobby panel to open after a push notification, consumed by OnPnsOpenScreen.
	/// </summary>
	public string PNS_screenName = string.Empty;

	public static STORE STORE_TYPE = STORE.GOOGLE;

	/// <summary>
	/// Raised after the matching HTTP calls succeed; the boot and store events receive the raw JSON
	/// array node.
	/// </summary>
	public event GET_VERSION_SUCCESS onGetVersionSuccess;

	public event GET_PROFILE_SUCCESS onGetProfileSuccess;

	public event GET_STORE_ITEMS_SUCCESS onGetStoreItemSuccess;

	public event MARK_ACHIEVEMENT_SUCCESS onMarkAchievementSuccess;

	public event GET_BOOT_LIST_SUCCESS onGetBootListSuccess;

	private string TakeScreenshot()
	{
		RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
		Camera camera = GameplayScreen.transform.parent.parent.parent.GetComponent<Camera>();
		camera.targetTexture = renderTexture;
		Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, mipChain: false);
		camera.Render();
		RenderTexture.active = renderTexture;
		texture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
		camera.targetTexture = null;
		RenderTexture.active = null;
		UnityEngine.Object.Destroy(renderTexture);
		byte[] bytes = texture.EncodeToPNG();
		string path = Application.persistentDataPath + "/SunnyRalnetro.png";
		File.WriteAllBytes(path, bytes);
		Debug.Log("*** File saved " + path);
		return "file://" + path;
	}

	/// <summary>
	/// Needs GameplayScreen to exist, because TakeScreenshot finds the camera through it.
	/// </summary>
	public void ShareScreenShot()
	{
		string filename = TakeScreenshot();
		Share(filename);
	}

	/// <summary>
	/// Builds an Android ACTION_SEND intent with a subject, a text and the PNG as EXTRA_STREAM,
	/// then starts it from the Unity activity. Any failure in the Java bridge is only logged.
	/// </summary>
	private void Share(string filename)
	{
		try
		{
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
			intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			AndroidJavaObject fileUri = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", filename);
			intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Playing SLTP");
			intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Hi lets take our in game selfie!");
			intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), fileUri);
			intent.Call<AndroidJavaObject>("setType", "image/*");
			AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity", intent);
		}
		catch (Exception ex)
		{
			Debug.Log("error on share screen shot:: " + ex.Message);
		}
	}

	/// <summary>
	/// Appends the invite link fetched by InGameInviteUrl; the text part is already
	/// percent-encoded, while the link is appended as it is.
	/// </summary>
	public void GameInviteForTwitter()
	{
		Application.OpenURL("http://twitter.com/share?text=I%20INVITE%20YOU%20TO%20PLAY%20THIS%20AWESOME%20TEEN%20PATTI%20GAME. " + GameInviteVal.uri);
	}

	public void GameInviteForWhatsApp()
	{
		string message = "I INVITE YOU TO PLAY THIS AWESOME TEEN PATTI GAME. " + GameInviteVal.uri;
		SharingOnWhatsapp(message);
	}

	/// <summary>
	/// Asks the server for an invite link to the current table; InGameInviteUrlSuccess stores it in
	/// GameInviteVal for the invite share methods.
	/// </summary>
	public void InGameInviteUrl()
	{
		JSONObject body = new JSONObject();
		body.AddField("token", player.tpToken);
		body.AddField("table_id", table.id);
		string url = "https://api.teenpatti.example/games/invite";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += InGameInviteUrlSuccess;
		request.onFail += InGameInviteUrlFail;
		StartCoroutine(request.ApiCall());
	}

	private void InGameInviteUrlSuccess(string resultData)
	{
		// A reply without table_id leaves the previous GameInviteVal in place and shows an error.
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["table_id"] != null)
		{
			GameInviteVal = default(GameInviteUrlStr);
			GameInviteVal.id = (string)json["id"];
			GameInviteVal.expire = (string)json["expire"];
			GameInviteVal.table_id = (string)json["table_id"];
			GameInviteVal.uri = (string)json["uri"];
		}
		else
		{
			ShowErrorMsg("Not able to invite");
		}
	}

	private void InGameInviteUrlFail(string resultData)
	{
	}

	/// <summary>
	/// Called when a rewarded video pays out; the gsid sent is the player id and the token joined
	/// by '|'.
	/// </summary>
	private void UpdateOnAdFinished()
	{
		string gsid = Instance.player.tpId + "|" + Instance.player.tpToken;
		JSONObject body = new JSONObject();
		body.AddField("token", player.tpToken);
		body.AddField("gsid", gsid);
		string url = "https://api.teenpatti.example/store/reward";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += UpdateOnAdFinishedSuccess;
		request.onFail += UpdateOnAdFinishedFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// chipsAfterReward adds the reward to the balance held before this update, while the stored
	/// balance takes the server's "chips" value. A player is busted at or below min_boot ×
	/// min_fact: with min_boot 100 and min_fact 5 the limit is 500, so 500 chips is busted and 501
	/// is not.
	/// </summary>
	private void UpdateOnAdFinishedSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		if (json != null)
		{
			int chipsAfterReward = player.chipsBal + int.Parse((string)json["reward"]);
			player.chipsBal = int.Parse((string)json["chips"]);
			int bustLimit = config.min_boot * config.min_fact;
			if (chipsAfterReward <= bustLimit)
			{
				player.IsBusted = true;
			}
			else
			{
				player.IsBusted = false;
			}
			// The lobby adds the reward to its counter and re-evaluates the busted video prompt;
			// outside the lobby only the stored balance changes.
			if (LobbyScreen != null)
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().IncrementChips(int.Parse((string)json["reward"]));
				LobbyScreen.GetComponent<LobbyScreenCtrl>().OnBustedShowVideo();
				Instance.ShowErrorMsg("SURPRISED! You got " + (string)json["reward"] + " chips. Keep playing and earn more.");
			}
		}
		else
		{
			ShowErrorMsg("Unable to credit chips at the moment. Please try again later.");
		}
	}

	private void UpdateOnAdFinishedFail(string resultData)
	{
	}

	/// <summary>
	/// Asks the table server to resend the player's data; the reply (code -37) is only logged.
	/// </summary>
	public void RefreshPlayerChips()
	{
		JSONClass packet = new JSONClass();
		packet["c"] = REFRESH_PLAYER_CMD.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	/// <summary>
	/// Sends the store receipt to the server for crediting; the store field is always the enum name
	/// GOOGLE.
	/// </summary>
	private void GetPurchaseSuccess(string productId, string receipt)
	{
		JSONObject body = new JSONObject();
		body.AddField("token", player.tpToken);
		body.AddField("sku", productId);
		body.AddField("receipt", receipt);
		body.AddField("store", STORE.GOOGLE.ToString());
		string url = "https://api.teenpatti.example/store/buy";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += AckGetPurchaseSuccess;
		request.onFail += AckGetPurchaseFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// A reply whose "result" is "error" credits nothing. Otherwise the balance comes from "chips",
	/// and the busted flag uses the old balance plus "bought". The lobby animates the increment,
	/// while at a table the socket is asked to refresh and the top bar is redrawn.
	/// </summary>
	private void AckGetPurchaseSuccess(string resultData)
	{
		if (Preloader.activeSelf)
		{
			Preloader.gameObject.SetActive(value: false);
		}
		JSONNode json = JSON.Parse(resultData);
		if (json["result"].Value.Equals("error"))
		{
			ShowErrorMsg("Unable to credit chips at the moment. Please contact our support.");
		}
		else
		{
			int chipsAfterPurchase = player.chipsBal + int.Parse((string)json["bought"]);
			player.chipsBal = int.Parse((string)json["chips"]);
			int bustLimit = config.min_boot * config.min_fact;
			if (chipsAfterPurchase <= bustLimit)
			{
				player.IsBusted = true;
			}
			else
			{
				player.IsBusted = false;
			}
			Instance.GoogleAnalytics.LogEvent("StorePanel", "StoreActions", "AckGetPurchaseSuccess", 0L);
			GameAnalytics.NewDesignEvent("StorePanel:StoreActions:AckGetPurchaseSuccess");
			if (LobbyScreen != null)
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().IncrementChips(int.Parse((string)json["bought"]));
				LobbyScreen.GetComponent<LobbyScreenCtrl>().OnBustedShowVideo();
			}
			else if (GameplayScreen != null)
			{
				RefreshPlayerChips();
				GameplayScreen.GetComponent<GameplayManager>().UpdateTopBarDetail();
			}
		}
	}

	private void AckGetPurchaseFail(string resultData)
	{
		if (Preloader.activeSelf)
		{
			Preloader.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Handles a socket achievement notice whose "result" is itself a JSON string, so it is parsed
	/// twice. The card string splits into its last character (card_type) and the rest (card_value):
	/// "12x" gives card_type "x" and card_value "12".
	/// </summary>
	private void OnNewAchievementUnlock(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		json = JSON.Parse((string)json["result"]);
		if (json != null)
		{
			TpAchievement achievement = new TpAchievement();
			achievement.id = (string)json["id"];
			achievement.name = (string)json["name"];
			achievement.card_type = json["card"].Value.Substring(json["card"].Value.Length - 1);
			achievement.card_value = json["card"].Value.Substring(0, json["card"].Value.Length - 1);
			achievement.ui_name1 = (string)json["desc1"];
			achievement.ui_name2 = (string)json["desc2"];
			achievement.ui_name3 = (string)json["desc3"];
			achievement.snap_msg = (string)json["snap"];
			if (GameplayScreen != null)
			{
				GameplayScreen.GetComponent<GameplayManager>().AddAchievementDetailedPanel(achievement);
			}
			Instance.GoogleAnalytics.LogEvent("System", "SystemActions", achievement.id + " Unlocked", 0L);
			GameAnalytics.NewDesignEvent("System:SystemActions:" + achievement.id + " Unlocked");
		}
	}

	/// <summary>
	/// Shows the shared error popup and hides the busy overlay, but only when the last connectivity
	/// check passed; with _netStatus false the message is dropped.
	/// </summary>
	public void ShowErrorMsg(string txt, bool showOkBtn = false)
	{
		if (Instance._netStatus)
		{
			if (Preloader.gameObject.activeSelf)
			{
				Preloader.gameObject.SetActive(value: false);
			}
			ErrorMsgPopup.gameObject.SetActive(value: true);
			ErrorMsgPopup.GetComponent<ErrorMsgCtrl>().UpdateErrorMsg(txt, showOkBtn);
		}
	}

	/// <summary>
	/// Saves the chosen avatar; on success the lobby's profile panel is shown again and its picture
	/// refreshed.
	/// </summary>
	public void ChangePlayerAvatar(string id)
	{
		JSONObject body = new JSONObject();
		body.AddField("token", player.tpToken);
		body.AddField("avatar", id);
		string url = "https://api.teenpatti.example/account/avatar";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += ChangeAvatarSuccess;
		request.onFail += ChangeAvatarFail;
		StartCoroutine(request.ApiCall());
	}

	private void ChangeAvatarSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		if (json != null)
		{
			if (LobbyScreen != null)
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().ShowPlayerProfilePanel(true);
				LobbyScreen.transform.Find("LeftAnchor/PlayerInfo").GetComponent<PlayerInfoCtrl>().UpdateProfilePic();
			}
		}
		else
		{
			ShowErrorMsg("Unable to change the avatar at the moment. Please try again later.");
		}
	}

	private void ChangeAvatarFail(string resultData)
	{
	}

	/// <summary>
	/// Reply to LEAVE_CMD. If a socket exists, the gameplay screen is replaced by the lobby and the
	/// socket is unhooked, closed and released, so a later join starts a new connection. The
	/// optional "kicked" and "busted" fields are parsed with bool.Parse; when true they show the
	/// kick notice, or the busted video and offer.
	/// </summary>
	private void OnLeaveTableSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		if (myTcp != null)
		{
			if (GameplayScreen != null)
			{
				Instance.UpdateScreen("lobbyScreen");
				UnityEngine.Object.Destroy(GameplayScreen);
			}
			// Removing the handlers before closing stops them piling up if MakeConnection later
			// hooks the same client again.
			myTcp.onSocketConnectFail -= onSocketEsatablishConnectFail;
			myTcp.onSocketResponseFail -= onSocketConnectionFail;
			myTcp.onSocketResponse -= onSocketConnectionResponse;
			myTcp.closeSocket();
			myTcp = null;
			CanPlayerJoin = true;
		}
		if (json != null && json["kicked"] != null)
		{
			player.IsKicked = bool.Parse((string)json["kicked"]);
			if (LobbyScreen != null && player.IsKicked)
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().ShowKickMsgPanel();
			}
		}
		if (json != null && json["busted"] != null)
		{
			player.IsBusted = bool.Parse((string)json["busted"]);
			if (LobbyScreen != null && player.IsBusted)
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().OnBustedShowVideo();
				GetBustedOffer();
			}
		}
	}

	/// <summary>
	/// Fetches the busted offer; GetBustedOfferSuccess shows it in the lobby with the offer fields
	/// chips, price, sku, time_remain, cap, cta and sub.
	/// </summary>
	private void GetBustedOffer()
	{
		string url = "https://api.teenpatti.example/store/busted?token=" + player.tpToken;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += GetBustedOfferSuccess;
		request.onFail += GetBustedOfferFail;
		StartCoroutine(request.ApiCall());
	}

	private void GetBustedOfferSuccess(string resultData)
	{
		Debug.Log("---- resultData " + resultData);
		JSONNode json = JSON.Parse(resultData);
		// Nothing is shown unless the lobby exists and the reply carries an "offer" object.
		if (LobbyScreen != null && json != null && json["offer"] != null)
		{
			string offerChips = (string)json["offer"]["chips"];
			string offerPrice = (string)json["offer"]["price"];
			string offerSku = (string)json["offer"]["sku"];
			string offerTime = (string)json["offer"]["time_remain"];
			string offerCap = (string)json["offer"]["cap"];
			string offerCta = (string)json["offer"]["cta"];
			string offerSub = (string)json["offer"]["sub"];
			Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("BustedOfferPanel"));
			GameAnalytics.NewDesignEvent("Panel:BustedOfferPanel");
			LobbyScreen.GetComponent<LobbyScreenCtrl>().ShowFirstPurchaseOffer(offerChips, offerPrice, offerSku, offerTime, offerCap, offerCta, offerSub);
		}
	}

	private void GetBustedOfferFail(string resultData)
	{
	}

	/// <summary>
	/// Reply to JOIN_CMD; "result" is a JSON string holding the table snapshot. Success needs a
	/// "players" array. The Table is rebuilt from the table_* fields, the local player's entry
	/// updates the existing player object, which is then added to the table, and every other entry
	/// becomes a new Player. Without players the join has failed: the socket is unhooked and
	/// closed, CanPlayerJoin is reset and the player is sent back to the lobby with an apology.
	/// </summary>
	private void JoinTableReqSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		JSONNode tableData = JSON.Parse((string)json["result"]);
		if (tableData != null && tableData["players"] != null)
		{
			IsJoinTableFail = false;
			table = new Table();
			table.id = (string)tableData["table_id"];
			table.gameId = (string)tableData["game_id"];
			table.dealerId = (string)tableData["table_dealer"];
			table.state = (TableStates)int.Parse((string)tableData["table_state"]);
			table.bootAmount = int.Parse((string)tableData["table_boot"]);
			table.variation = (string)tableData["table_variation"];
			table.currentCrownIndex = (string)tableData["table_current_crown"];
			table.roundStartsIn = int.Parse((string)tableData["table_round_starts_in"]);
			table.potLimit = int.Parse((string)tableData["table_pot_limit"]);
			table.blindLimit = int.Parse((string)tableData["table_blind_limit"]);
			table.chaalLimit = int.Parse((string)tableData["table_chaal_limit"]);
			table.currentPot = int.Parse((string)tableData["table_current_pot"]);
			table.type = (string)tableData["table_type"];
			table.is_fast = bool.Parse((string)tableData["is_fast"]);
			table.is_private_table = bool.Parse((string)tableData["is_pvt"]);
			table.turn_time = int.Parse((string)tableData["turn_time"]);
			table.ssturn_time = int.Parse((string)tableData["ssturn_time"]);
			for (int i = 0; i < tableData["players"].Count; i++)
			{
				// Matching on tpId keeps one Player object for the local user in both the lobby
				// and the table, so balance changes at the table also show on player.
				if (tableData["players"][i]["player_id"].Value.Equals(player.tpId))
				{
					player.seatIndex = int.Parse((string)tableData["players"][i]["player_seat_index"]);
					player.isSeen = bool.Parse((string)tableData["players"][i]["player_is_seen"]);
					player.lastBet = int.Parse((string)tableData["players"][i]["player_last_bet"]);
					player.chipsBal = int.Parse((string)tableData["players"][i]["player_chips"]);
					player.currentGift = (string)tableData["players"][i]["player_current_gift"];
					player.state = (string)tableData["players"][i]["player_state"];
					player.level = int.Parse((string)tableData["players"][i]["player_level"]);
					player.avatarId = (string)tableData["players"][i]["player_avatar"];
					player.fbId = (string)tableData["players"][i]["fb_id"];
					player.name = (string)tableData["players"][i]["player_name"];
					table.players.Add(player);
					continue;
				}
				Player otherPlayer = new Player();
				otherPlayer.tpId = (string)tableData["players"][i]["player_id"];
				otherPlayer.seatIndex = int.Parse((string)tableData["players"][i]["player_seat_index"]);
				otherPlayer.isSeen = bool.Parse((string)tableData["players"][i]["player_is_seen"]);
				otherPlayer.lastBet = int.Parse((string)tableData["players"][i]["player_last_bet"]);
				otherPlayer.chipsBal = int.Parse((string)tableData["players"][i]["player_chips"]);
				otherPlayer.currentGift = (string)tableData["players"][i]["player_current_gift"];
				otherPlayer.state = (string)tableData["players"][i]["player_state"];
				otherPlayer.level = int.Parse((string)tableData["players"][i]["player_level"]);
				otherPlayer.tpId = (string)tableData["players"][i]["player_id"];
				otherPlayer.name = (string)tableData["players"][i]["player_name"];
				otherPlayer.avatarId = (string)tableData["players"][i]["player_avatar"];
				otherPlayer.fbId = (string)tableData["players"][i]["fb_id"];
				table.players.Add(otherPlayer);
			}
			Preloader.transform.parent.Find("PreloaderLayer").gameObject.SetActive(value: false);
			// With a lobby, the lobby moves to the table itself. Without one (a new user's
			// automatic join from the loading screen), the loading screen is destroyed and the
			// gameplay screen is created here.
			if (LobbyScreen != null)
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().OnTableJoinSuccess();
			}
			else
			{
				Instance.GoogleAnalytics.LogEvent("LoadingScreen", "AutoRegistrationActions", "ClassicJoined", 0L);
				GameAnalytics.NewDesignEvent("LoadingScreen:AutoRegistrationActions:ClassicJoined");
				UnityEngine.Object.Destroy(GameObject.Find("LoadingScreen"));
				Instance.UpdateScreen("gameplayScreen");
			}
		}
		else
		{
			IsJoinTableFail = true;
			Preloader.transform.parent.Find("PreloaderLayer").gameObject.SetActive(value: false);
			CanPlayerJoin = true;
			myTcp.onSocketConnectFail -= onSocketEsatablishConnectFail;
			myTcp.onSocketResponseFail -= onSocketConnectionFail;
			myTcp.onSocketResponse -= onSocketConnectionResponse;
			myTcp.closeSocket();
			// The fallback depends on which screen exists: a loading screen or table goes back to
			// the lobby, an existing lobby only shows the message, and with no screen a lobby is
			// created.
			if (GameObject.Find("LoadingScreen") != null)
			{
				UnityEngine.Object.Destroy(GameObject.Find("LoadingScreen").gameObject);
				UpdateScreen("lobbyScreen");
			}
			else if (GameplayScreen != null)
			{
				UnityEngine.Object.Destroy(GameplayScreen.gameObject);
				UpdateScreen("lobbyScreen");
				ShowErrorMsg("Apologies for not getting a table for you! Please try again.");
			}
			else if (LobbyScreen != null)
			{
				ShowErrorMsg("Apologies for not getting a table for you! Please try again.");
			}
			else
			{
				UpdateScreen("lobbyScreen");
				ShowErrorMsg("Apologies for not getting a table for you! Please try again.");
			}
		}
	}

	/// <summary>
	/// Second step of a join, sent once the socket answers the version exchange, or directly on a
	/// table switch; it uses TableId from RoomJoinReqSuccess and the player's token.
	/// </summary>
	private void JoinTableReq()
	{
		JSONClass packet = new JSONClass();
		packet["c"] = JOIN_CMD.ToString();
		packet["tid"] = TableId;
		packet["tok"] = player.tpToken;
		myTcp.writeSocket(packet.ToString());
	}

	/// <summary>
	/// Creates a private table with the given variation, speed flag and boot, and shares
	/// RoomJoinReqSuccess with normal joins. It is ignored while another join is in progress.
	/// </summary>
	public void PrivateRoomJoinReq(string variation, bool fast, uint boot)
	{
		if (CanPlayerJoin)
		{
			LastPlayedMode = variation;
			CanPlayerJoin = false;
			Preloader.transform.parent.Find("PreloaderLayer").gameObject.SetActive(value: true);
			if (GameObject.Find("LoadingScreen") != null)
			{
				GameObject.Find("LoadingScreen").transform.Find("GameCont/PreloaderTexture").gameObject.SetActive(value: false);
			}
			JSONObject body = new JSONObject();
			body.AddField("variation", variation);
			body.AddField("fast", fast);
			body.AddField("boot", boot);
			string url = "https://api.teenpatti.example/games/private?token=" + player.tpToken;
			WebApiHandler request = new WebApiHandler(url, body.Print());
			request.onSuccess += RoomJoinReqSuccess;
			request.onFail += RoomJoinReqFail;
			StartCoroutine(request.ApiCall());
		}
	}

	/// <summary>
	/// Asks the server for a table in the given mode, with an optional boot amount (empty by
	/// default). It clears CanPlayerJoin and shows the join overlay; RoomJoinReqSuccess or
	/// RoomJoinReqFail restores them.
	/// </summary>
	public void RoomJoinReq(string mode, string boot = "")
	{
		Debug.Log("Room join request: " + mode + " can player join " + CanPlayerJoin + " boot amount " + boot);
		if (!CanPlayerJoin)
		{
			return;
		}
		LastPlayedMode = mode;
		CanPlayerJoin = false;
		Preloader.transform.parent.Find("PreloaderLayer").gameObject.SetActive(value: true);
		if (GameObject.Find("LoadingScreen") != null)
		{
			GameObject.Find("LoadingScreen").transform.Find("GameCont/PreloaderTexture").gameObject.SetActive(value: false);
		}
		string url = "https://api.teenpatti.example/games/new/" + mode + "?token=" + player.tpToken + "&boot=" + boot;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += RoomJoinReqSuccess;
		request.onFail += RoomJoinReqFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// A reply with table_id carries the socket host ("ip") and the table id. On a table switch the
	/// open socket just sends JOIN_CMD; otherwise any old socket is unhooked and closed and a fresh
	/// connection is made. Without table_id the join is abandoned: the overlay goes away, the
	/// player ends up on the lobby and the message depends on the reply.
	/// </summary>
	private void RoomJoinReqSuccess(string resultData)
	{
		Debug.Log("RoomJoinReqSuccess:: " + resultData);
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["table_id"] != null)
		{
			SocketServerId = (string)json["ip"];
			TableId = (string)json["table_id"];
			if (SwitchReque)
			{
				JoinTableReq();
				SwitchReque = false;
				return;
			}
			if (myTcp != null)
			{
				myTcp.onSocketConnectFail -= onSocketEsatablishConnectFail;
				myTcp.onSocketResponseFail -= onSocketConnectionFail;
				myTcp.onSocketResponse -= onSocketConnectionResponse;
				myTcp.closeSocket();
				myTcp = null;
			}
			// The SocketClient component sits three levels above the preloader.
			myTcp = Preloader.transform.parent.parent.parent.GetComponent<SocketClient>();
			MakeConnection();
			return;
		}
		CanPlayerJoin = true;
		if (Preloader.transform.parent.Find("PreloaderLayer").gameObject.activeSelf)
		{
			Preloader.transform.parent.Find("PreloaderLayer").gameObject.SetActive(value: false);
		}
		if (GameObject.Find("LoadingScreen") != null)
		{
			UnityEngine.Object.Destroy(GameObject.Find("LoadingScreen").gameObject);
			UpdateScreen("lobbyScreen");
		}
		else if (GameplayScreen != null)
		{
			UnityEngine.Object.Destroy(GameplayScreen.gameObject);
			UpdateScreen("lobbyScreen");
		}
		else if (LobbyScreen == null)
		{
			UpdateScreen("lobbyScreen");
		}
		// NOT_ENOUGH_CHIPS marks the player busted and fetches the busted offer; a pending invite
		// join gets its own message and clears tableInviteId.
		if (json["message"].Value.Equals("NOT_ENOUGH_CHIPS"))
		{
			if (Preloader.gameObject.activeSelf)
			{
				Preloader.gameObject.SetActive(value: false);
			}
			player.IsBusted = true;
			if (LobbyScreen != null)
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().OnBustedShowVideo();
			}
			GetBustedOffer();
		}
		else if (tableInviteId != null && tableInviteId != string.Empty)
		{
			tableInviteId = string.Empty;
			ShowErrorMsg("The table at which you was invited to is either full or not longer active.");
		}
		else
		{
			ShowErrorMsg("Apologies for not getting a table for you! Please try again later.");
		}
	}

	/// <summary>
	/// HTTP failure of a join request: re-enables joining, hides the overlay, unhooks and closes
	/// any socket, and returns to the lobby using the same screen checks as RoomJoinReqSuccess.
	/// </summary>
	private void RoomJoinReqFail(string resultData)
	{
		CanPlayerJoin = true;
		Preloader.transform.parent.Find("PreloaderLayer").gameObject.SetActive(value: false);
		CanPlayerJoin = true;
		if (myTcp != null)
		{
			myTcp.onSocketConnectFail -= onSocketEsatablishConnectFail;
			myTcp.onSocketResponseFail -= onSocketConnectionFail;
			myTcp.onSocketResponse -= onSocketConnectionResponse;
			myTcp.closeSocket();
		}
		if (GameObject.Find("LoadingScreen") != null)
		{
			UnityEngine.Object.Destroy(GameObject.Find("LoadingScreen").gameObject);
			UpdateScreen("lobbyScreen");
		}
		else if (GameplayScreen != null)
		{
			UnityEngine.Object.Destroy(GameplayScreen.gameObject);
			UpdateScreen("lobbyScreen");
		}
		else if (LobbyScreen == null)
		{
			UpdateScreen("lobbyScreen");
		}
	}

	/// <summary>
	/// Second step after login, requested by GetGiftListSuccess. Its success handler runs the first
	/// deep-link check and, for new users, the automatic Classic join.
	/// </summary>
	private void GetDealerList()
	{
		string url = "https://api.teenpatti.example/dealers/list?token=" + player.tpToken;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += GetDealerListSuccess;
		request.onFail += GetDealerListFail;
		StartCoroutine(request.ApiCall());
	}

	private void GetDealerListSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["dealers"] != null)
		{
			TpDealersList.Clear();
			for (int i = 0; i < json["dealers"].Count; i++)
			{
				TpDealer dealer = new TpDealer();
				dealer.id = (string)json["dealers"][i]["avatar"];
				dealer.name = (string)json["dealers"][i]["name"];
				dealer.cost = (string)json["dealers"][i]["price"];
				dealer.level = (string)json["dealers"][i]["level"];
				TpDealersList.Add(dealer);
			}
			// The first call hands the preloader to the deep-link chain, which hides it when done;
			// later calls hide it here.
			if (!isDeepLinksProcessed)
			{
				CheckDeepLinkAction();
			}
			else if (Preloader.activeSelf)
			{
				Preloader.SetActive(value: false);
			}
			if (Instance.IsNewUser)
			{
				Instance.GoogleAnalytics.LogEvent("LoadingScreen", "AutoRegistrationActions", "ClassicSelected", 0L);
				GameAnalytics.NewDesignEvent("LoadingScreen:AutoRegistrationActions:ClassicSelected");
				Instance.RoomJoinReq("Classic");
			}
		}
		else if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
	}

	private void GetDealerListFail(string resultData)
	{
	}

	/// <summary>
	/// First step of the post-login chain started by LoginSuccess and RegistrationSuccess.
	/// </summary>
	private void GetGiftList()
	{
		string url = "https://api.teenpatti.example/gifts/list?token=" + player.tpToken;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += GetGiftListSuccess;
		request.onFail += GetGiftListFail;
		StartCoroutine(request.ApiCall());
	}

	private void GetGiftListSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["gifts"] != null)
		{
			TpGiftsList.Clear();
			for (int i = 0; i < json["gifts"].Count; i++)
			{
				TpGift gift = new TpGift();
				gift.id = (string)json["gifts"][i]["pic"];
				gift.name = (string)json["gifts"][i]["name"];
				gift.cost = (string)json["gifts"][i]["price"];
				TpGiftsList.Add(gift);
			}
			// Sorts by the numeric value of id, so each gift "pic" must parse as an integer; "10"
			// then sorts after "9".
			TpGiftsList = (from x in TpGiftsList
				orderby int.Parse(x.id)
				select x).ToList();
			// The dealer list is requested only after the gifts load, so a failed gift fetch stops
			// the chain.
			GetDealerList();
		}
	}

	private void GetGiftListFail(string resultData)
	{
	}

	/// <summary>
	/// Marks deep links as handled, then uses the Facebook app link for logged-in
	/// Facebook-registered players, or the Android launch intent otherwise.
	/// </summary>
	private void CheckDeepLinkAction()
	{
		isDeepLinksProcessed = true;
		if (FB.IsLoggedIn && player != null && player.regType == LOGIN_TYPE_FB_USER)
		{
			FB.GetAppLink(DeepLinkCallback);
		}
		else if (player != null)
		{
			ParseDeepLink();
		}
		else if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
	}

	/// <summary>
	/// An app link carrying request_ids accepts those requests on the server; any other link, or
	/// none, falls back to ParseDeepLink. The URL is parsed only if it is neither empty nor the
	/// text "null".
	/// </summary>
	private void DeepLinkCallback(IAppLinkResult result)
	{
		if (!string.IsNullOrEmpty(result.TargetUrl) && result.TargetUrl != "null" && !result.TargetUrl.Equals("null"))
		{
			int requestIdsIndex = new Uri(result.TargetUrl).Query.IndexOf("request_ids");
			if (requestIdsIndex != -1)
			{
				Dictionary<string, string> queryParams = UrlParser(result.TargetUrl);
				if (queryParams.ContainsKey("request_ids"))
				{
					// Commas may still arrive encoded as %2C; they are restored so the server
					// receives a comma-separated list.
					string requestIds = queryParams["request_ids"].Replace("%2C", ",");
					AcceptFacebookAppLinkRequest(player.fbId, requestIds);
				}
			}
			else
			{
				ParseDeepLink();
			}
		}
		else
		{
			ParseDeepLink();
		}
	}

	/// <summary>
	/// Posts the request ids to the invite-accept endpoint with type "fb"; a reply with table_id
	/// joins that table.
	/// </summary>
	private void AcceptFacebookAppLinkRequest(string facebookId, string request_ids)
	{
		JSONObject body = new JSONObject();
		body.AddField("fb_id", facebookId);
		body.AddField("type", "fb");
		body.AddField("request_id", request_ids);
		body.AddField("token", player.tpToken);
		string url = "https://api.teenpatti.example/account/invite/accept";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += getAcceptFacebookAppLinkRequestSuccess;
		request.onFail += getAcceptFacebookAppLinkRequestFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// A table_id starts joinCustomTable; otherwise the invite id is cleared and the preloader
	/// hidden.
	/// </summary>
	private void getAcceptFacebookAppLinkRequestSuccess(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null && json["table_id"] != null)
		{
			tableInviteId = json["table_id"].Value;
			joinCustomTable();
			return;
		}
		tableInviteId = string.Empty;
		if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
	}

	private void getAcceptFacebookAppLinkRequestFail(string resultData)
	{
		if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
	}

	/// <summary>
	/// Reads the data URI of the Android launch intent and its query keys tr, tb and k. With
	/// neither tr nor k there is nothing to accept; a k without tr sends ref_by "sltp". Any
	/// exception, such as a launch with no data URI, just hides the preloader.
	/// </summary>
	private void ParseDeepLink()
	{
		try
		{
			AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject intent = activity.Call<AndroidJavaObject>("getIntent");
			AndroidJavaObject data = intent.Call<AndroidJavaObject>("getData");
			string link = data.Call<string>("toString");
			Dictionary<string, string> queryParams = UrlParser(link);
			string refBy = string.Empty;
			if (queryParams.ContainsKey("tr"))
			{
				refBy = queryParams["tr"];
			}
			string inviteId = string.Empty;
			string inviteKey = string.Empty;
			if (queryParams.ContainsKey("tb"))
			{
				inviteId = queryParams["tb"];
			}
			if (queryParams.ContainsKey("k"))
			{
				inviteKey = queryParams["k"];
			}
			if (string.IsNullOrEmpty(refBy) && string.IsNullOrEmpty(inviteKey))
			{
				if (Preloader.activeSelf)
				{
					Preloader.SetActive(value: false);
				}
				return;
			}
			if (string.IsNullOrEmpty(refBy))
			{
				refBy = "sltp";
			}
			AcceptSltpDeepLinkAppRequest(player.tpId, refBy, inviteId, inviteKey);
		}
		catch (Exception)
		{
			if (Preloader.activeSelf)
			{
				Preloader.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Invite accept with type "sltp"; its reply is handled like the Facebook variant.
	/// </summary>
	private void AcceptSltpDeepLinkAppRequest(string player_id, string ref_by, string invite_id = "", string inviteKey = "")
	{
		JSONObject body = new JSONObject();
		body.AddField("player_id", player_id);
		body.AddField("ref_by", ref_by);
		body.AddField("invite_id", invite_id);
		body.AddField("type", "sltp");
		body.AddField("invite_key", inviteKey);
		body.AddField("token", player.tpToken);
		string url = "https://api.teenpatti.example/account/invite/accept";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += getAcceptSltpDeepLinkAppRequestSuccess;
		request.onFail += getAcceptSltpDeepLinkAppRequestFail;
		StartCoroutine(request.ApiCall());
	}

	private void getAcceptSltpDeepLinkAppRequestSuccess(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null && json["table_id"] != null)
		{
			tableInviteId = json["table_id"].Value;
			joinCustomTable();
			return;
		}
		tableInviteId = string.Empty;
		if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
	}

	private void getAcceptSltpDeepLinkAppRequestFail(string resultData)
	{
		if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
	}

	/// <summary>
	/// Joins the table behind tableInviteId. The reply goes through the normal room-join handling,
	/// so success continues into the socket connection.
	/// </summary>
	private void joinCustomTable()
	{
		if (tableInviteId != null && tableInviteId != string.Empty)
		{
			Preloader.transform.parent.Find("PreloaderLayer").gameObject.SetActive(value: true);
			JSONObject body = new JSONObject();
			body.AddField("invite_id", tableInviteId);
			body.AddField("token", player.tpToken);
			string url = "https://api.teenpatti.example/games/join";
			WebApiHandler request = new WebApiHandler(url, body.Print());
			request.onSuccess += getCustomJoinTableSuccess;
			request.onFail += getCustomJoinTableFail;
			StartCoroutine(request.ApiCall());
		}
	}

	private void getCustomJoinTableSuccess(string result)
	{
		RoomJoinReqSuccess(result);
	}

	/// <summary>
	/// Clears the invite so later join errors use the generic message.
	/// </summary>
	private void getCustomJoinTableFail(string resultData)
	{
		if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
		tableInviteId = string.Empty;
		ShowErrorMsg("Oops! seems the table to which you was invited is full now!");
	}

	/// <summary>
	/// Requests leaderboard data by type; the reply is passed to the lobby's Leaderboard panel if
	/// it is open.
	/// </summary>
	public void GetLeaderBoardData(string type, string duration)
	{
		Debug.Log("**** GetLeaderBoardData");
		string url = "https://api.teenpatti.example/leaderboard/data?type=" + type + "&token=" + player.tpToken;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += GetLbDataSuccess;
		request.onFail += GetLbDataFail;
		StartCoroutine(request.ApiCall());
	}

	private void GetLbDataSuccess(string resultData)
	{
		Debug.Log("GetLbDataSuccess:: " + resultData);
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["leaderboard"] != null)
		{
			if (LobbyScreen != null && LobbyScreen.transform.Find("Leaderboard") != null)
			{
				LobbyScreen.transform.Find("Leaderboard").GetComponent<LeaderboardCtrl>().OnLbDataSuccess(json);
			}
		}
		else
		{
			ShowErrorMsg("Seems leaderboard is being updated! Please try again later.");
		}
	}

	private void GetLbDataFail(string resultData)
	{
		Debug.Log("GetLbDataFail:: " + resultData);
	}

	/// <summary>
	/// Records Facebook invite recipients from a raw request result; double quotes become single
	/// quotes so the result can sit inside a JSON string field.
	/// </summary>
	private void OnFbInvite(string response)
	{
		JSONObject body = new JSONObject();
		body.AddField("token", player.tpToken);
		body.AddField("to", response.Replace('"', '\''));
		string url = "https://api.teenpatti.example/account/fb_invites";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += OnFbInviteSuccess;
		request.onFail += OnFbInviteFail;
		StartCoroutine(request.ApiCall());
	}

	private void OnFbInviteSuccess(string resultData)
	{
	}

	private void OnFbInviteFail(string resultData)
	{
	}

	/// <summary>
	/// Saves preferences to the server as "1"/"0" flags and updates the local copy straight away,
	/// without waiting for the reply. It is ignored while the loading screen exists or before
	/// login.
	/// </summary>
	public void UpdatePlayerSettings(bool music, bool sound, bool vibration, bool freeChips, bool promos, bool friends, bool invite, string lang)
	{
		if (LoadingScreen != null || player == null)
		{
			return;
		}
		JSONObject body = new JSONObject();
		body.AddField("token", player.tpToken);
		body.AddField("music", music ? "1" : "0");
		body.AddField("sounds", sound ? "1" : "0");
		body.AddField("vibration", vibration ? "1" : "0");
		body.AddField("free_chips", freeChips ? "1" : "0");
		body.AddField("promos", promos ? "1" : "0");
		body.AddField("friends", friends ? "1" : "0");
		body.AddField("invites", invite ? "1" : "0");
		body.AddField("language", lang);
		string url = "https://api.teenpatti.example/account/prefs";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += UpdateSettingsSuccess;
		request.onFail += UpdateSettingsFail;
		StartCoroutine(request.ApiCall());
		player.prefrences.musicOn = music;
		player.prefrences.soundOn = sound;
		player.prefrences.vibrationOn = vibration;
		player.prefrences.notifyFreeChips = freeChips;
		player.prefrences.notifyFriends = friends;
		player.prefrences.notifyInvite = invite;
		player.prefrences.notifyPromos = promos;
		player.prefrences.lang = lang;
	}

	private void UpdateSettingsSuccess(string resultData)
	{
	}

	private void UpdateSettingsFail(string resultData)
	{
	}

	/// <summary>
	/// Stores tutorial progress; replies are ignored.
	/// </summary>
	public void MarkTutorial(string state)
	{
		JSONObject body = new JSONObject();
		body.AddField("token", player.tpToken);
		body.AddField("state", state);
		string url = "https://api.teenpatti.example/account/tutorial";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += MarkTutorialSuccess;
		request.onFail += MarkTutorialFail;
		StartCoroutine(request.ApiCall());
	}

	private void MarkTutorialSuccess(string resultData)
	{
	}

	private void MarkTutorialFail(string resultData)
	{
	}

	/// <summary>
	/// Fetches boot amounts for BOOT_MODE; subscribers of onGetBootListSuccess receive the "boots"
	/// node.
	/// </summary>
	public void GetBootList()
	{
		string url = "https://api.teenpatti.example/games/boots?token=" + player.tpToken + "&variation=" + Instance.BOOT_MODE;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += GetBootListSuccess;
		request.onFail += GetBootListFail;
		StartCoroutine(request.ApiCall());
	}

	private void GetBootListSuccess(string resultData)
	{
		Debug.Log("GetBootListSuccess:: " + resultData);
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["boots"] != null)
		{
			this.onGetBootListSuccess?.Invoke(json["boots"]);
		}
		else
		{
			ShowErrorMsg("Oops! Something went wrong. Try again shortly.");
		}
	}

	private void GetBootListFail(string resultData)
	{
		Debug.Log("GetBootListFail:: " + resultData);
	}

	public void GetStoreItems()
	{
		string url = "https://api.teenpatti.example/store/list?token=" + player.tpToken;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += GetStoreItemsSuccess;
		request.onFail += GetStoreItemsFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// Rebuilds StoreItems from "packs", parsing chips as int and the flags with bool.Parse. It
	/// raises onGetStoreItemSuccess with the raw node only when at least one pack was read.
	/// </summary>
	private void GetStoreItemsSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["packs"] != null)
		{
			StoreItems.Clear();
			for (int i = 0; i < json["packs"].Count; i++)
			{
				TpStoreItem storeItem = new TpStoreItem();
				storeItem.id = (string)json["packs"][i]["_id"];
				storeItem.sku = (string)json["packs"][i]["sku"];
				storeItem.name = (string)json["packs"][i]["name"];
				storeItem.qty = int.Parse((string)json["packs"][i]["chips"]);
				storeItem.beg_date = (string)json["packs"][i]["beg_date"];
				storeItem.end_date = (string)json["packs"][i]["end_date"];
				storeItem.gp = bool.Parse((string)json["packs"][i]["gp"]);
				storeItem.amz = bool.Parse((string)json["packs"][i]["amz"]);
				storeItem.ios = bool.Parse((string)json["packs"][i]["ios"]);
				storeItem.enabled = bool.Parse((string)json["packs"][i]["enabled"]);
				storeItem.price = (string)json["packs"][i]["price"];
				StoreItems.Add(storeItem);
			}
			if (this.onGetStoreItemSuccess != null && StoreItems.Count > 0)
			{
				this.onGetStoreItemSuccess(json["packs"]);
			}
		}
		else
		{
			ShowErrorMsg("Oops! Seems store is busy. Try again shortly.");
		}
	}

	private void GetStoreItemsFail(string resultData)
	{
	}

	/// <summary>
	/// Fetches a profile for the local player or for a table player; GetPlayerProfileSuccess tells
	/// them apart by comparing ids.
	/// </summary>
	public void GetPlayerProfile(string player_id)
	{
		string url = "https://api.teenpatti.example/account/profile/" + player_id + "?token=" + player.tpToken;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += GetPlayerProfileSuccess;
		request.onFail += GetPlayerProfileFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// A match with the local id updates player; otherwise the first table player with that id is
	/// updated. onGetProfileSuccess fires only when a player was updated, so a profile for someone
	/// no longer seated raises nothing.
	/// </summary>
	private void GetPlayerProfileSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["profile"] != null)
		{
			if (player.tpId.Equals((string)json["profile"]["id"]))
			{
				player.chipsBal = int.Parse((string)json["profile"]["chips"]);
				player.bestHand = (string)json["profile"]["best_hand"];
				player.bestPot = int.Parse((string)json["profile"]["best_pot"]);
				player.handsPlayed = int.Parse((string)json["profile"]["games_played"]);
				player.handsWon = int.Parse((string)json["profile"]["games_won"]);
				player.xp = int.Parse((string)json["profile"]["xp"]);
				player.level = int.Parse((string)json["profile"]["level"]);
				player.avatarId = (string)json["profile"]["avatar"];
				if (this.onGetProfileSuccess != null)
				{
					this.onGetProfileSuccess();
				}
			}
			else
			{
				for (int i = 0; i < table.players.Count; i++)
				{
					if (table.players[i].tpId.Equals((string)json["profile"]["id"]))
					{
						table.players[i].chipsBal = int.Parse((string)json["profile"]["chips"]);
						table.players[i].bestHand = (string)json["profile"]["best_hand"];
						table.players[i].bestPot = int.Parse((string)json["profile"]["best_pot"]);
						table.players[i].handsPlayed = int.Parse((string)json["profile"]["games_played"]);
						table.players[i].handsWon = int.Parse((string)json["profile"]["games_won"]);
						table.players[i].xp = int.Parse((string)json["profile"]["xp"]);
						table.players[i].level = int.Parse((string)json["profile"]["level"]);
						table.players[i].avatarId = (string)json["profile"]["avatar"];
						if (this.onGetProfileSuccess != null)
						{
							this.onGetProfileSuccess();
						}
						break;
					}
				}
			}
		}
		else
		{
			ShowErrorMsg("Apologies for interruption while fetching profile. Try again later.");
		}
	}

	private void GetPlayerProfileFail(string resultData)
	{
	}

	/// <summary>
	/// Marks the achievement identified by its card value as read.
	/// </summary>
	public void MarkAchievementRead(string card_val)
	{
		JSONObject body = new JSONObject();
		body.AddField("token", player.tpToken);
		body.AddField("card_value", card_val);
		string url = "https://api.teenpatti.example/achievements/mark";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += MarkAchievReadSuccess;
		request.onFail += MarkAchievReadFail;
		StartCoroutine(request.ApiCall());
	}

	private void MarkAchievReadSuccess(string resultData)
	{
		if (this.onMarkAchievementSuccess != null)
		{
			this.onMarkAchievementSuccess();
		}
	}

	private void MarkAchievReadFail(string resultData)
	{
	}

	public void GetAchievementList()
	{
		Debug.Log("**** GetAchievementList");
		string url = "https://api.teenpatti.example/achievements/list?token=" + player.tpToken;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += GetAchievListSuccess;
		request.onFail += GetAchievListFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// An empty achievements array returns early and keeps the previous list. Otherwise the list is
	/// rebuilt with the same card split as OnNewAchievementUnlock, and the lobby's achievement
	/// panel is refilled if it is open.
	/// </summary>
	private void GetAchievListSuccess(string resultData)
	{
		Debug.Log("GetAchievListSuccess " + resultData);
		JSONNode json = JSON.Parse(resultData);
		if (json["achievements"].Count <= 0)
		{
			return;
		}
		if (json != null)
		{
			player.achievements.Clear();
			for (int i = 0; i < json["achievements"].Count; i++)
			{
				TpAchievement achievement = new TpAchievement();
				achievement.id = (string)json["achievements"][i]["id"];
				achievement.name = (string)json["achievements"][i]["name"];
				achievement.card_type = json["achievements"][i]["card_value"].Value.Substring(json["achievements"][i]["card_value"].Value.Length - 1);
				achievement.card_value = json["achievements"][i]["card_value"].Value.Substring(0, json["achievements"][i]["card_value"].Value.Length - 1);
				achievement.is_notified = bool.Parse((string)json["achievements"][i]["is_notified"]);
				achievement.is_unlocked = bool.Parse((string)json["achievements"][i]["is_unlocked"]);
				achievement.achievement_order = int.Parse((string)json["achievements"][i]["order"]);
				achievement.ui_name1 = (string)json["achievements"][i]["description"]["1"];
				achievement.ui_name2 = (string)json["achievements"][i]["description"]["2"];
				achievement.ui_name3 = (string)json["achievements"][i]["description"]["3"];
				achievement.snap_msg = (string)json["achievements"][i]["snap"];
				player.achievements.Add(achievement);
			}
			if (LobbyScreen != null && LobbyScreen.transform.Find("AchievementPanel") != null)
			{
				LobbyScreen.transform.Find("AchievementPanel").GetComponent<AchievementCtrl>().AddItemsInScroller();
			}
		}
		else
		{
			ShowErrorMsg("Apologies for interruption while fetching Achievements. Try again later.");
		}
	}

	private void GetAchievListFail(string resultData)
	{
		Debug.Log("GetAchievListFail:: " + resultData);
	}

	/// <summary>
	/// Claims the daily bonus; the reply adds bonus_claimed to the local balance.
	/// </summary>
	public void ClaimDailyLoginBonus()
	{
		string url = "https://api.teenpatti.example/bonus/claim?token=" + player.tpToken;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += ClaimDailyLoginBonusSuccess;
		request.onFail += ClaimDailyLoginBonusFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// The balance rises by bonus_claimed and the busted flag is recomputed against min_boot ×
	/// min_fact. Screens update only for a positive bonus: the lobby shows the claim and the busted
	/// prompt, while a table refreshes over the socket and informs its Store panel.
	/// </summary>
	private void ClaimDailyLoginBonusSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["time"] != null)
		{
			int bonus = int.Parse((string)json["bonus_claimed"]);
			player.chipsBal += bonus;
			int bustLimit = config.min_boot * config.min_fact;
			if (player.chipsBal <= bustLimit)
			{
				player.IsBusted = true;
			}
			else
			{
				player.IsBusted = false;
			}
			if (bonus > 0)
			{
				if (LobbyScreen != null)
				{
					LobbyScreen.GetComponent<LobbyScreenCtrl>().OnBonusClaimedSuccessfully((string)json["bonus_claimed"], (string)json["time"], (string)json["next_bonus"]);
					LobbyScreen.GetComponent<LobbyScreenCtrl>().OnBustedShowVideo();
				}
				else if (GameplayScreen != null)
				{
					RefreshPlayerChips();
					GameplayScreen.GetComponent<GameplayManager>().UpdateTopBarDetail();
					GameplayScreen.transform.Find("Store").GetComponent<StorePanelCtrl>().OnClaimSuccessfully((string)json["time"], (string)json["next_bonus"]);
				}
			}
		}
		else
		{
			ShowErrorMsg("Unable to credit chips at the moment. Please contact our support.");
		}
	}

	private void ClaimDailyLoginBonusFail(string resultData)
	{
	}

	/// <summary>
	/// Status poll that also brings the unread achievement count, the bonus timer, offers, an ad
	/// flag, news and tournament data.
	/// </summary>
	public void CheckDailyLoginBonus()
	{
		string url = "https://api.teenpatti.example/bonus/check?token=" + player.tpToken;
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += CheckDailyLoginBonusSuccess;
		request.onFail += CheckDailyLoginBonusFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// A bonusTime at or below zero means the bonus can be claimed now. The first-purchase offer is
	/// shown once per run. The ad panel flag is set only while the bonus is still counting down and
	/// the server allows an ad. News is replaced only when its _id changes, whereas tournament data
	/// is overwritten on every reply.
	/// </summary>
	private void CheckDailyLoginBonusSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["time"] != null)
		{
			player.UnreadAchievements = int.Parse((string)json["acount"]);
			int bonusTime = int.Parse((string)json["time"]);
			int chips = int.Parse((string)json["chips"]);
			if (LobbyScreen != null)
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().UpdateUnreadAchi();
			}
			if (bonusTime <= 0 && LobbyScreen != null)
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().DailyBonusIsReady();
			}
			if (LobbyScreen != null && json["offer"] != null && json["offer"]["sku"] != null)
			{
				string offerChips = (string)json["offer"]["chips"];
				string price = (string)json["offer"]["price"];
				string id = (string)json["offer"]["sku"];
				string time = (string)json["offer"]["time_remain"];
				string cap = (string)json["offer"]["cap"];
				string cta = (string)json["offer"]["cta"];
				string sub = (string)json["offer"]["sub"];
				if (!FirstPurchaseOfferShow)
				{
					Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("OfferPanel"));
					GameAnalytics.NewDesignEvent("Panel:OfferPanel");
					LobbyScreen.GetComponent<LobbyScreenCtrl>().ShowFirstPurchaseOffer(offerChips, price, id, time, cap, cta, sub);
					FirstPurchaseOfferShow = true;
				}
			}
			if (LobbyScreen != null && json["ad"] != null && bool.Parse((string)json["ad"]) && bonusTime > 0)
			{
				showAdPanel = true;
			}
			// The lobby's Store panel is preferred; the gameplay Store is used only when the lobby
			// has none.
			if (LobbyScreen != null && LobbyScreen.transform.Find("Store") != null)
			{
				LobbyScreen.transform.Find("Store").GetComponent<StorePanelCtrl>().DailyBonusResponse(chips, bonusTime);
			}
			else if (GameplayScreen != null && GameplayScreen.transform.Find("Store") != null)
			{
				GameplayScreen.transform.Find("Store").GetComponent<StorePanelCtrl>().DailyBonusResponse(chips, bonusTime);
			}
			if (json["news"] != null && json["news"]["_id"] != null)
			{
				string newsId = (string)json["news"]["_id"];
				if (TpCurrentNews.id == null || !TpCurrentNews.id.Equals(newsId))
				{
					TpCurrentNews = default(TpNews);
					TpCurrentNews.id = (string)json["news"]["_id"];
					TpCurrentNews.action = (string)json["news"]["action"];
					TpCurrentNews.enable_share = bool.Parse((string)json["news"]["enable_share"]);
					TpCurrentNews.resource_url = (string)json["news"]["resource_url"];
					TpCurrentNews.showInterstitial = bool.Parse((string)json["news"]["showInterstitial"]);
				}
			}
			else
			{
				Debug.Log("News is not there!");
			}
			if (json["tournament"] != null && json["tournament"]["_id"] != null)
			{
				TpTournaments = default(TpTournament);
				TpTournaments.id = (string)json["tournament"]["_id"];
				TpTournaments.variation = (string)json["tournament"]["variation"];
				TpTournaments.time_remains = uint.Parse((string)json["tournament"]["time_remains"]);
				TpTournaments.score = uint.Parse((string)json["tournament"]["score"]);
				if (LobbyScreen != null)
				{
					LobbyScreen.GetComponent<LobbyScreenCtrl>().ShowTournamentpopup();
				}
			}
		}
	}

	private void CheckDailyLoginBonusFail(string resultData)
	{
	}

	/// <summary>
	/// Authenticates with stored credentials: "guest" reads guest_token and guest_player_id, and
	/// any other type reads the tp_player_* keys. Missing keys give empty strings.
	/// </summary>
	public void Login(string login_type = "guest")
	{
		currentLoginRequestType = login_type;
		JSONObject body = new JSONObject();
		string token = string.Empty;
		string playerId = string.Empty;
		string deviceToken = string.Empty;
		if (login_type.Equals("guest"))
		{
			if (PlayerPrefs.GetString("guest_token") != null)
			{
				token = PlayerPrefs.GetString("guest_token");
			}
			if (PlayerPrefs.GetString("guest_player_id") != null)
			{
				playerId = PlayerPrefs.GetString("guest_player_id");
			}
		}
		else
		{
			token = PlayerPrefs.GetString("tp_player_token");
			playerId = PlayerPrefs.GetString("tp_player_id");
		}
		deviceToken = PlayerPrefs.GetString("tp_device_token");
		body.AddField("tp_token", token);
		body.AddField("tp_player_id", playerId);
		body.AddField("device_token", deviceToken);
		body.AddField("client_version", CLIENT_VERSION);
		body.AddField("device_player_id", PushNotiUserId);
		string url = "https://api.teenpatti.example/account/auth";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += LoginSuccess;
		request.onFail += LoginFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// Ignored if a player already exists. A token builds the Player from profile and settings, and
	/// stores the token and id (also under the guest keys for guest accounts). It then swaps the
	/// loading screen for the lobby and starts the gift, dealer and deep-link chain. Without a
	/// token, the stored keys for the attempted login type are deleted and the login options shown
	/// again.
	/// </summary>
	private void LoginSuccess(string resultData)
	{
		if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
		if (player != null)
		{
			return;
		}
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["token"] != null)
		{
			player = new Player();
			player.tpId = (string)json["profile"]["id"];
			player.tpToken = (string)json["token"];
			player.name = (string)json["profile"]["name"];
			player.chipsBal = int.Parse((string)json["profile"]["chips"]);
			player.avatarId = (string)json["profile"]["avatar"];
			player.bestHand = (string)json["profile"]["best_hand"];
			player.bestPot = int.Parse((string)json["profile"]["best_pot"]);
			player.handsPlayed = int.Parse((string)json["profile"]["games_played"]);
			player.handsWon = int.Parse((string)json["profile"]["games_won"]);
			player.level = int.Parse((string)json["profile"]["level"]);
			player.xp = int.Parse((string)json["profile"]["xp"]);
			player.levelup_xp_in = int.Parse((string)json["profile"]["level_up_in"]);
			player.fbToken = PlayerPrefs.GetString("tp_player_fb_token");
			player.regType = int.Parse((string)json["profile"]["reg_type"]);
			player.fbId = (string)json["profile"]["fb_id"];
			player.prefrences.musicOn = bool.Parse((string)json["settings"]["music"]);
			player.prefrences.soundOn = bool.Parse((string)json["settings"]["sounds"]);
			player.prefrences.vibrationOn = bool.Parse((string)json["settings"]["vibration"]);
			player.prefrences.notifyEmail = bool.Parse((string)json["settings"]["notifications"]["emails"]);
			player.prefrences.notifyFreeChips = bool.Parse((string)json["settings"]["notifications"]["free_chips"]);
			player.prefrences.notifyFriends = bool.Parse((string)json["settings"]["notifications"]["friends"]);
			player.prefrences.notifyInvite = bool.Parse((string)json["settings"]["notifications"]["invites"]);
			player.prefrences.notifyPromos = bool.Parse((string)json["settings"]["notifications"]["promos"]);
			player.prefrences.lang = (string)json["settings"]["language"];
			// Facebook users take their id and token from the current Facebook access token rather
			// than from stored values.
			if (player.regType == LOGIN_TYPE_FB_USER)
			{
				player.fbId = AccessToken.CurrentAccessToken.UserId;
				player.fbToken = AccessToken.CurrentAccessToken.TokenString;
			}
			PlayerPrefs.SetString("tp_player_token", player.tpToken);
			PlayerPrefs.SetString("tp_player_id", player.tpId);
			if (player.regType == LOGIN_TYPE_GUEST_USER)
			{
				PlayerPrefs.SetString("guest_token", player.tpToken);
				PlayerPrefs.SetString("guest_player_id", player.tpId);
			}
			UnityEngine.Object.Destroy(GameObject.Find("LoadingScreen"));
			UpdateScreen("lobbyScreen");
			if (SendNotificationCall)
			{
				AddPnsChips(AddiNotiDataChips);
				SendNotificationCall = false;
			}
			GetGiftList();
			return;
		}
		if (currentLoginRequestType.Equals("guest"))
		{
			PlayerPrefs.DeleteKey("guest_token");
			PlayerPrefs.DeleteKey("guest_player_id");
		}
		else if (currentLoginRequestType.Equals("fb"))
		{
			PlayerPrefs.DeleteKey("tp_player_id");
			PlayerPrefs.DeleteKey("tp_player_token");
			PlayerPrefs.DeleteKey("tp_player_type");
			PlayerPrefs.DeleteKey("tp_player_fb_token");
		}
		GameObject.Find("LoadingScreen").GetComponent<LoadingScreenController>().ShowLoginOption();
		ShowErrorMsg("Oops! Seems the gates are closed at the moment. Please try again later.");
	}

	private void LoginFail(string resultData)
	{
		Debug.Log("LoginFail:: " + resultData);
		if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
		GameObject.Find("LoadingScreen").GetComponent<LoadingScreenController>().ShowLoginOption();
		ShowErrorMsg("Oops! Seems the gates are closed at the moment. Please try again later.");
	}

	/// <summary>
	/// A guest registration ("1") with a stored guest id and token falls back to Login. Otherwise
	/// device details and CLIENT_VERSION are posted, plus the Facebook profile from fLoginDetails
	/// for type "2".
	/// </summary>
	public void Registration(string type)
	{
		PlayerType = type;
		JSONObject body = new JSONObject();
		if (type.Equals("1") && PlayerPrefs.HasKey("guest_token") && PlayerPrefs.GetString("guest_token").Length > 0 && PlayerPrefs.HasKey("guest_player_id") && PlayerPrefs.GetString("guest_player_id").Length > 0)
		{
			Login();
			return;
		}
		body.AddField("device_token", PushNotiToken);
		body.AddField("device_player_id", PushNotiUserId);
		body.AddField("device_resolution", Screen.width + "x" + Screen.height);
		body.AddField("device_os", SystemInfo.operatingSystem);
		body.AddField("device_os_version", SystemInfo.operatingSystem);
		body.AddField("device_ram", SystemInfo.systemMemorySize.ToString());
		body.AddField("type", type);
		body.AddField("client_version", CLIENT_VERSION);
		if (type.Equals("2"))
		{
			body.AddField("fb_token", fLoginDetails.accessToken);
			body.AddField("fb_id", fLoginDetails.playerId);
			body.AddField("name", fLoginDetails.name);
			body.AddField("email", fLoginDetails.email);
			body.AddField("birthday", fLoginDetails.birthday);
			body.AddField("gender", fLoginDetails.gender);
		}
		string url = "https://api.teenpatti.example/account/reg";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += RegistrationSuccess;
		request.onFail += RegistrationFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// Builds the Player like LoginSuccess and stores the new credentials. A user returning after
	/// logout is forced to IsNewUser false. New users keep the loading screen, because
	/// GetDealerListSuccess sends them straight to a Classic table.
	/// </summary>
	private void RegistrationSuccess(string resultData)
	{
		if (player != null)
		{
			return;
		}
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["token"] != null)
		{
			if (isUserLoggingAgain)
			{
				IsNewUser = false;
			}
			player = new Player();
			player.tpId = (string)json["profile"]["id"];
			player.tpToken = (string)json["token"];
			player.name = (string)json["profile"]["name"];
			player.chipsBal = int.Parse((string)json["profile"]["chips"]);
			player.avatarId = (string)json["profile"]["avatar"];
			player.bestHand = (string)json["profile"]["best_hand"];
			player.bestPot = int.Parse((string)json["profile"]["best_pot"]);
			player.handsPlayed = int.Parse((string)json["profile"]["games_played"]);
			player.handsWon = int.Parse((string)json["profile"]["games_won"]);
			player.level = int.Parse((string)json["profile"]["level"]);
			player.xp = int.Parse((string)json["profile"]["xp"]);
			player.levelup_xp_in = int.Parse((string)json["profile"]["level_up_in"]);
			player.regType = int.Parse((string)json["profile"]["reg_type"]);
			if (player.regType == LOGIN_TYPE_FB_USER)
			{
				player.fbId = fLoginDetails.playerId;
				player.fbToken = fLoginDetails.accessToken;
			}
			else if (player.regType == LOGIN_TYPE_GUEST_USER)
			{
				PlayerPrefs.SetString("guest_player_id", player.tpId);
				PlayerPrefs.SetString("guest_token", player.tpToken);
			}
			player.prefrences.musicOn = bool.Parse((string)json["settings"]["music"]);
			player.prefrences.soundOn = bool.Parse((string)json["settings"]["sounds"]);
			player.prefrences.vibrationOn = bool.Parse((string)json["settings"]["vibration"]);
			player.prefrences.notifyEmail = bool.Parse((string)json["settings"]["notifications"]["emails"]);
			player.prefrences.notifyFreeChips = bool.Parse((string)json["settings"]["notifications"]["free_chips"]);
			player.prefrences.notifyFriends = bool.Parse((string)json["settings"]["notifications"]["friends"]);
			player.prefrences.notifyInvite = bool.Parse((string)json["settings"]["notifications"]["invites"]);
			player.prefrences.notifyPromos = bool.Parse((string)json["settings"]["notifications"]["promos"]);
			player.prefrences.lang = (string)json["settings"]["language"];
			PlayerPrefs.SetString("tp_player_id", player.tpId);
			PlayerPrefs.SetString("tp_player_token", player.tpToken);
			PlayerPrefs.SetString("tp_player_type", player.regType.ToString());
			PlayerPrefs.SetString("tp_player_fb_token", player.fbToken);
			PlayerPrefs.SetString("tp_device_token", PushNotiToken);
			PlayerPrefs.SetInt("tp_acted_first_time", 0);
			if (!Instance.IsNewUser)
			{
				UnityEngine.Object.Destroy(GameObject.Find("LoadingScreen"));
				UpdateScreen("lobbyScreen");
			}
			if (SendNotificationCall)
			{
				AddPnsChips(AddiNotiDataChips);
				SendNotificationCall = false;
			}
			GetGiftList();
		}
		else
		{
			GameObject.Find("LoadingScreen").GetComponent<LoadingScreenController>().ShowLoginOption();
			ShowErrorMsg("Oops! Seems the gates are closed at the moment. Please try again later.");
		}
	}

	private void RegistrationFail(string resultData)
	{
		if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
		GameObject.Find("LoadingScreen").GetComponent<LoadingScreenController>().ShowLoginOption();
		ShowErrorMsg("Oops! Seems the gates are closed at the moment. Please try again later.");
	}

	/// <summary>
	/// Fetches the server version and config; the busted checks throughout this class use
	/// config.min_boot × config.min_fact from here.
	/// </summary>
	public void GetVersion()
	{
		string url = "https://api.teenpatti.example/version/android";
		WebApiHandler request = new WebApiHandler(url, null);
		request.onSuccess += GetVersionSuccess;
		request.onFail += GetVersionFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// onGetVersionSuccess fires before config is replaced, so its handlers run with the previous
	/// config object. owr_cmax is parsed with the invariant culture so that a '.' decimal parses
	/// under any device locale.
	/// </summary>
	private void GetVersionSuccess(string resultData)
	{
		JSONNode json = JSON.Parse(resultData);
		if (json["version"] != null)
		{
			SERVER_VERSION = (string)json["version"];
			if (this.onGetVersionSuccess != null)
			{
				this.onGetVersionSuccess();
			}
			if (json["config"] != null)
			{
				config = new ConfigurationManager();
				config.force_update = bool.Parse((string)json["config"]["force_update"]);
				config.owr_val_min = int.Parse((string)json["config"]["owr_val_min"]);
				config.owr_val_max = int.Parse((string)json["config"]["owr_val_max"]);
				config.owr_cmax = float.Parse((string)json["config"]["owr_cmax"], System.Globalization.CultureInfo.InvariantCulture);
				config.app_url = (string)json["config"]["app_url"];
				config.app_tag = (string)json["config"]["app_tag"];
				config.app_name = (string)json["config"]["app_name"];
				config.app_img = (string)json["config"]["app_img"];
				config.ach_img = (string)json["config"]["ach_img"];
				config.lvl_imgs = (string)json["config"]["lvl_imgs"];
				config.lvl_imga = (string)json["config"]["lvl_imga"];
				config.min_boot = int.Parse((string)json["config"]["min_boot"]);
				config.min_fact = int.Parse((string)json["config"]["min_fact"]);
				config.max_bet = int.Parse((string)json["config"]["max_bet_to_boot"]);
				config.max_pot = int.Parse((string)json["config"]["max_pot_to_boot"]);
				config.inv_tbl_pv = (string)json["config"]["inv_tbl_pv"];
				for (int i = 0; i < json["config"]["lvl_anim"].AsArray.Count; i++)
				{
					config.lvl_anim.Add(int.Parse((string)json["config"]["lvl_anim"].AsArray[i]));
				}
				config.inv_tbl_fb = (string)json["config"]["inv_tbl_fb"];
				config.inv_tbl_gn = (string)json["config"]["inv_tbl_gn"];
				config.inv_game = (string)json["config"]["inv_game"];
				config.brag_lvl = (string)json["config"]["brag_lvl"];
				config.brag_ach = (string)json["config"]["brag_ach"];
				config.private_table_data = default(PrivateTableData);
				config.private_table_data.max_boot = int.Parse((string)json["config"]["pvt"]["max_boot"]);
				config.private_table_data.min_boot = int.Parse((string)json["config"]["pvt"]["min_boot"]);
				config.private_table_data.multiple = int.Parse((string)json["config"]["pvt"]["multiple"]);
				config.private_table_data.round = int.Parse((string)json["config"]["pvt"]["round"]);
			}
		}
		else
		{
			ShowErrorMsg("Something went wrong. Please try again later.");
		}
	}

	private void GetVersionFail(string resultData)
	{
	}

	/// <summary>
	/// Registers the singleton, keeps the app running in the background and the screen awake at 60
	/// fps, and starts the analytics session. It initialises Facebook, or reports app activation if
	/// Facebook is already initialised.
	/// </summary>
	private void Awake()
	{
		Application.runInBackground = true;
		mInstance = this;
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = -1;
		Screen.fullScreen = false;
		GoogleAnalytics.StartSession();
		if (!FB.IsInitialized)
		{
			FB.Init(OnFbInitComplete, OnHideUnity);
		}
		else
		{
			FB.ActivateApp();
		}
	}

	/// <summary>
	/// Facebook UI callback: freezes game time while the game is hidden and restores it when the
	/// game is shown.
	/// </summary>
	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Hooks the billing events and initialises billing, then prepares the rewarded video and loads
	/// the first ad.
	/// </summary>
	private void Start()
	{
		CanPlayerJoin = true;
		if (IsLocalTest)
		{
			PlayerPrefs.DeleteKey("guest_token");
			PlayerPrefs.DeleteKey("guest_player_id");
			PlayerPrefs.DeleteKey("tp_player_id");
			PlayerPrefs.DeleteKey("tp_player_token");
			PlayerPrefs.DeleteKey("tp_player_type");
			PlayerPrefs.DeleteKey("tp_player_fb_token");
			PlayerPrefs.DeleteKey("tp_device_token");
		}
		Unibiller.onBillerReady += HandleonUniBillerReady;
		Unibiller.onPurchaseFailed += HandleonUniPurchaseFailed;
		Unibiller.onPurchaseComplete += HandleonUniPurchaseComplete;
		Unibiller.onPurchaseRefunded += HandleonUniPurchaseRefunded;
		Unibiller.onTransactionsRestored += HandleonUniTransactionsRestored;
		Unibiller.Initialise();
		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdRewarded += HandleonAdRewarded;
		rewardBasedVideo.OnAdClosed += HandleonAdClosed;
		RequestRewardBasedVideo();
	}

	/// <summary>
	/// Loads the next rewarded video; called at start and after each close.
	/// </summary>
	private void RequestRewardBasedVideo()
	{
		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideo.LoadAd(request, "YOUR_ADMOB_REWARDED_VIDEO_AD_UNIT_ID");
	}

	/// <summary>
	/// Does nothing if no ad has loaded; the reward arrives later through HandleonAdRewarded.
	/// </summary>
	public void ShowRewardBasedVideo()
	{
		if (rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show();
		}
	}

	private void HandleonAdRewarded(object sender, Reward args)
	{
		UpdateOnAdFinished();
	}

	private void HandleonAdClosed(object sender, EventArgs args)
	{
		RequestRewardBasedVideo();
	}

	/// <summary>
	/// Splits a URL at the first '?' and each '&amp;', unescaping the values. A key without '='
	/// maps to "", a repeated key keeps its last value, and anything after a second '=' is dropped:
	/// "a?tr=p&amp;k" gives {tr: "p", k: ""}. A URL without '?' returns a single "text" entry with
	/// an empty value.
	/// </summary>
	private Dictionary<string, string> UrlParser(string url)
	{
		string[] parts = url.Split('?');
		Dictionary<string, string> result = new Dictionary<string, string>();
		if (parts.Length > 1)
		{
			string[] pairs = parts[1].Split('&');
			foreach (string pair in pairs)
			{
				string[] keyValue = pair.Split('=');
				result[keyValue[0]] = WWW.UnEscapeURL(keyValue.Length > 1 ? keyValue[1] : string.Empty);
			}
			return result;
		}
		result.Add("text", string.Empty);
		return result;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			HandleBackKeyPress();
		}
	}

	/// <summary>
	/// Back key priority. In the lobby: close the error popup, then any open panel, then quit. In
	/// the tutorial: defer to its controller. At a table: close the popup, then a panel, then act
	/// as the top bar's back button. Otherwise: close the popup or quit.
	/// </summary>
	public void HandleBackKeyPress()
	{
		if (LobbyScreen != null)
		{
			if (ErrorMsgPopup.gameObject.activeSelf)
			{
				ErrorMsgPopup.gameObject.SetActive(value: false);
			}
			else if (LobbyScreen.GetComponent<LobbyScreenCtrl>().IsAnyPanelOpened())
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
			}
			else
			{
				Application.Quit();
			}
		}
		else if (TutorialScreen != null)
		{
			TutorialScreen.transform.Find("NUF").GetComponent<TutorialCtrl>().OnBackKeyPress();
		}
		else if (GameplayScreen != null)
		{
			if (ErrorMsgPopup.gameObject.activeSelf)
			{
				ErrorMsgPopup.gameObject.SetActive(value: false);
			}
			else if (GameplayScreen.GetComponent<GameplayManager>().IsAnyPanelOpened())
			{
				GameplayScreen.GetComponent<GameplayManager>().CloseOpendPanel();
			}
			else
			{
				GameplayScreen.GetComponent<GameplayManager>().OnTopBarAction("BackBtn");
			}
		}
		else if (ErrorMsgPopup.gameObject.activeSelf)
		{
			ErrorMsgPopup.gameObject.SetActive(value: false);
		}
		else
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Points the socket at SocketServerId on a fixed port and subscribes the three handlers before
	/// SetupServer, so the first reply is not missed. Each failure path unsubscribes them before a
	/// retry calls this again.
	/// </summary>
	public void MakeConnection()
	{
		myTcp.conName = "3Patti";
		myTcp.conHost = SocketServerId;
		myTcp.conPort = 8007;
		myTcp.onSocketConnectFail += onSocketEsatablishConnectFail;
		myTcp.onSocketResponseFail += onSocketConnectionFail;
		myTcp.onSocketResponse += onSocketConnectionResponse;
		myTcp.SetupServer();
	}

	/// <summary>
	/// Allows one retry. The first failure makes ConnectAttempt 1 and reconnects after 0.5 s; the
	/// second makes it 2, shows an error, re-enables joining and resets the counter.
	/// OnVersionSuccess also resets it after a good connection.
	/// </summary>
	private void onSocketEsatablishConnectFail(string result)
	{
		ConnectAttempt++;
		myTcp.onSocketConnectFail -= onSocketEsatablishConnectFail;
		myTcp.onSocketResponseFail -= onSocketConnectionFail;
		myTcp.onSocketResponse -= onSocketConnectionResponse;
		if (ConnectAttempt < 2)
		{
			Invoke("MakeConnection", 0.5f);
		}
		else
		{
			ShowErrorMsg("Oops! something went wrong while taking you to the game. Please try again.");
			CanPlayerJoin = true;
			ConnectAttempt = 0;
		}
	}

	private void OnFbInitComplete()
	{
		FB.ActivateApp();
	}

	/// <summary>
	/// A cancelled login returns to the login options. Otherwise the Facebook id and token are kept
	/// and /me is requested to complete fLoginDetails.
	/// </summary>
	private void FbLoginCallBack(ILoginResult result)
	{
		Debug.Log("****FbLoginCallBack");
		JSONNode json = JSON.Parse(result.RawResult);
		if (json["cancelled"].Value == "true")
		{
			if (Preloader.activeSelf)
			{
				Preloader.SetActive(value: false);
			}
			Instance.GoogleAnalytics.LogEvent("LoadingScreen", "LoadingActions", "FbLoginCancelled", 0L);
			GameAnalytics.NewDesignEvent("LoadingScreen:LoadingActions:FbLoginCancelled");
			GameObject.Find("LoadingScreen").GetComponent<LoadingScreenController>().ShowLoginOption();
		}
		else
		{
			fLoginDetails = default(FLoginDetails);
			fLoginDetails.playerId = (string)json["user_id"];
			fLoginDetails.accessToken = (string)json["access_token"];
			FB.API("/me?fields=id,name,email", HttpMethod.GET, MeAPICallback);
		}
	}

	/// <summary>
	/// Missing profile fields become empty strings. A returning Facebook user with a stored token
	/// and id logs in; anyone else registers as type "2".
	/// </summary>
	private void MeAPICallback(IGraphResult result)
	{
		Debug.Log("**** MeAPICallback " + result.RawResult);
		if (result.Error != null)
		{
			if (Preloader.activeSelf)
			{
				Preloader.SetActive(value: false);
			}
			Instance.GoogleAnalytics.LogEvent("LoadingScreen", "LoadingActions", "FbLoginCancelled", 0L);
			GameAnalytics.NewDesignEvent("LoadingScreen:LoadingActions:FbLoginCancelled");
			GameObject.Find("LoadingScreen").GetComponent<LoadingScreenController>().ShowLoginOption();
			return;
		}
		JSONNode json = JSON.Parse(result.RawResult);
		if (json["name"] != null)
		{
			fLoginDetails.name = (string)json["name"];
		}
		else
		{
			fLoginDetails.name = string.Empty;
		}
		if (json["email"] != null)
		{
			fLoginDetails.email = (string)json["email"];
		}
		else
		{
			fLoginDetails.email = string.Empty;
		}
		if (json["gender"] != null)
		{
			fLoginDetails.gender = (string)json["gender"];
		}
		else
		{
			fLoginDetails.gender = string.Empty;
		}
		if (json["birthday"] != null)
		{
			fLoginDetails.birthday = (string)json["birthday"];
		}
		else
		{
			fLoginDetails.birthday = string.Empty;
		}
		if (IsFbReturningUser && PlayerPrefs.HasKey("tp_player_token") && PlayerPrefs.GetString("tp_player_token").Length > 0 && PlayerPrefs.HasKey("tp_player_id") && PlayerPrefs.GetString("tp_player_id").Length > 0)
		{
			Login("fb");
		}
		else if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
		{
			Registration("2");
		}
		else
		{
			Registration("2");
		}
	}

	private void FbLoginPublishPermissionCallBack(ILoginResult result)
	{
		Registration("2");
	}

	/// <summary>
	/// Links the guest account to Facebook in three steps: read permissions, then /me, then
	/// UpgradeGuestDetailsToFb.
	/// </summary>
	public void UpgradeGuestToFb()
	{
		if (!Preloader.gameObject.activeSelf)
		{
			Preloader.gameObject.SetActive(value: true);
		}
		if (FB.IsInitialized)
		{
			List<string> perms = new List<string>
			{
				"public_profile",
				"email"
			};
			FB.LogInWithReadPermissions(perms, UpgradeToFbLoginCallBack);
		}
	}

	private void UpgradeToFbLoginCallBack(ILoginResult result)
	{
		JSONNode json = JSON.Parse(result.RawResult);
		Debug.Log("UpgradeToFbLoginCallBack");
		if (json["cancelled"].Value == "true")
		{
			if (Preloader.activeSelf)
			{
				Preloader.SetActive(value: false);
			}
			Instance.GoogleAnalytics.LogEvent("SettingsScreen", "SettingsAction", "FbLoginCancelled", 0L);
			GameAnalytics.NewDesignEvent("SettingsPanel:SettingsAction:FbLoginCancelled");
		}
		else
		{
			fLoginDetails = default(FLoginDetails);
			fLoginDetails.playerId = (string)json["user_id"];
			fLoginDetails.accessToken = (string)json["access_token"];
			FB.API("/me?fields=id,name,email", HttpMethod.GET, UpgradeToFbMeAPICallback);
		}
	}

	private void UpgradeToFbMeAPICallback(IGraphResult result)
	{
		Debug.Log("UpgradeToFbMeAPICallback " + result.RawResult);
		if (result.Error != null)
		{
			if (Preloader.activeSelf)
			{
				Preloader.SetActive(value: false);
			}
			Instance.GoogleAnalytics.LogEvent("SettingsScreen", "SettingsAction", "FbLoginCancelled", 0L);
			GameAnalytics.NewDesignEvent("SettingsPanel:SettingsAction:FbLoginCancelled");
			return;
		}
		JSONNode json = JSON.Parse(result.RawResult);
		if (json["name"] != null)
		{
			fLoginDetails.name = (string)json["name"];
		}
		else
		{
			fLoginDetails.name = string.Empty;
		}
		if (json["email"] != null)
		{
			fLoginDetails.email = (string)json["email"];
		}
		else
		{
			fLoginDetails.email = string.Empty;
		}
		if (json["gender"] != null)
		{
			fLoginDetails.gender = (string)json["gender"];
		}
		else
		{
			fLoginDetails.gender = string.Empty;
		}
		if (json["birthday"] != null)
		{
			fLoginDetails.birthday = (string)json["birthday"];
		}
		else
		{
			fLoginDetails.birthday = string.Empty;
		}
		if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
		{
			UpgradeGuestDetailsToFb("2");
		}
		else
		{
			UpgradeGuestDetailsToFb("2");
		}
	}

	private void UpgradeFbLoginPublishPermissionCallBack(ILoginResult result)
	{
		UpgradeGuestDetailsToFb("2");
	}

	/// <summary>
	/// Posts the current token together with the Facebook details to upgrade the account.
	/// </summary>
	private void UpgradeGuestDetailsToFb(string type)
	{
		PlayerType = type;
		JSONObject body = new JSONObject();
		body.AddField("token", player.tpToken);
		if (type.Equals("2"))
		{
			body.AddField("fb_token", fLoginDetails.accessToken);
			body.AddField("fb_id", fLoginDetails.playerId);
			body.AddField("name", fLoginDetails.name);
			body.AddField("email", fLoginDetails.email);
			body.AddField("birthday", fLoginDetails.birthday);
			body.AddField("gender", fLoginDetails.gender);
		}
		string url = "https://api.teenpatti.example/account/upg2fb";
		WebApiHandler request = new WebApiHandler(url, body.Print());
		request.onSuccess += UpgradeToFBSuccess;
		request.onFail += UpgradeToFBFail;
		StartCoroutine(request.ApiCall());
	}

	/// <summary>
	/// Replaces the player with the returned profile, recomputes the busted flag and stores the new
	/// credentials; guest keys are deleted unless "existing" is true. The lobby adds the chip
	/// difference from the old balance, so 1000 before and 1500 after adds 500. It then tells an
	/// open settings panel to skip one update, closes panels, redraws and re-checks the daily
	/// bonus.
	/// </summary>
	private void UpgradeToFBSuccess(string resultData)
	{
		if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
		JSONNode json = JSON.Parse(resultData);
		if (json != null && json["token"] != null)
		{
			int previousChips = player.chipsBal;
			player = null;
			player = new Player();
			player.tpId = (string)json["profile"]["id"];
			player.tpToken = (string)json["token"];
			player.name = (string)json["profile"]["name"];
			player.chipsBal = int.Parse((string)json["profile"]["chips"]);
			player.avatarId = (string)json["profile"]["avatar"];
			player.bestHand = (string)json["profile"]["best_hand"];
			player.bestPot = int.Parse((string)json["profile"]["best_pot"]);
			player.handsPlayed = int.Parse((string)json["profile"]["games_played"]);
			player.handsWon = int.Parse((string)json["profile"]["games_won"]);
			player.level = int.Parse((string)json["profile"]["level"]);
			player.xp = int.Parse((string)json["profile"]["xp"]);
			player.levelup_xp_in = int.Parse((string)json["profile"]["level_up_in"]);
			player.regType = int.Parse(PlayerType);
			player.prefrences.musicOn = bool.Parse((string)json["settings"]["music"]);
			player.prefrences.soundOn = bool.Parse((string)json["settings"]["sounds"]);
			player.prefrences.vibrationOn = bool.Parse((string)json["settings"]["vibration"]);
			player.prefrences.notifyEmail = bool.Parse((string)json["settings"]["notifications"]["emails"]);
			player.prefrences.notifyFreeChips = bool.Parse((string)json["settings"]["notifications"]["free_chips"]);
			player.prefrences.notifyFriends = bool.Parse((string)json["settings"]["notifications"]["friends"]);
			player.prefrences.notifyInvite = bool.Parse((string)json["settings"]["notifications"]["invites"]);
			player.prefrences.notifyPromos = bool.Parse((string)json["settings"]["notifications"]["promos"]);
			player.prefrences.lang = (string)json["settings"]["language"];
			int bustLimit = config.min_boot * config.min_fact;
			if (player.chipsBal <= bustLimit)
			{
				player.IsBusted = true;
			}
			else
			{
				player.IsBusted = false;
			}
			if (player.regType == LOGIN_TYPE_FB_USER)
			{
				player.fbId = fLoginDetails.playerId;
				player.fbToken = fLoginDetails.accessToken;
			}
			PlayerPrefs.SetString("tp_player_id", player.tpId);
			PlayerPrefs.SetString("tp_player_token", player.tpToken);
			PlayerPrefs.SetString("tp_player_type", player.regType.ToString());
			PlayerPrefs.SetString("tp_player_fb_token", player.fbToken);
			PlayerPrefs.SetString("tp_device_token", PushNotiToken);
			if (!bool.Parse((string)json["existing"]))
			{
				PlayerPrefs.DeleteKey("guest_token");
				PlayerPrefs.DeleteKey("guest_player_id");
			}
			if (LobbyScreen != null)
			{
				LobbyScreen.GetComponent<LobbyScreenCtrl>().IncrementChips(player.chipsBal - previousChips);
				LobbyScreen.GetComponent<LobbyScreenCtrl>().OnBustedShowVideo();
				if (LobbyScreen.transform.Find("SettingPanel(Clone)") != null)
				{
					LobbyScreen.transform.Find("SettingPanel(Clone)").GetComponent<SettingPanelCtrl>().skipOneUpdate = true;
				}
				LobbyScreen.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
				LobbyScreen.GetComponent<LobbyScreenCtrl>().RedrawLobbyValues();
				CheckDailyLoginBonus();
			}
		}
		else
		{
			ShowErrorMsg("Oops! Guy at server eating popcorn. Please try again later.");
		}
	}

	private void UpgradeToFBFail(string resultData)
	{
		if (Preloader.activeSelf)
		{
			Preloader.SetActive(value: false);
		}
		ShowErrorMsg("Oops! Guy at server eating popcorn. Please try again later.");
	}

	/// <summary>
	/// Acts only while logged in to Facebook: logs out locally and tells the server.
	/// </summary>
	public void FbLogout()
	{
		if (FB.IsLoggedIn)
		{
			if (!Preloader.gameObject.activeSelf)
			{
				Preloader.gameObject.SetActive(value: true);
			}
			FB.LogOut();
			string url = "https://api.teenpatti.example/account/auth/logout?token=" + player.tpToken;
			WebApiHandler request = new WebApiHandler(url, null);
			request.onSuccess += FbOnLogoutSuccess;
			request.onFail += FbOnLogoutFail;
			StartCoroutine(request.ApiCall());
		}
	}

	/// <summary>
	/// Clears stored credentials, hides the carousel items and returns to a fresh loading screen;
	/// isUserLoggingAgain marks the next registration as a returning user.
	/// </summary>
	private void FbOnLogoutSuccess(string result)
	{
		if (LobbyScreen != null)
		{
			PlayerPrefs.DeleteKey("tp_player_id");
			PlayerPrefs.DeleteKey("tp_player_token");
			PlayerPrefs.DeleteKey("tp_player_type");
			PlayerPrefs.DeleteKey("tp_player_fb_token");
			PlayerPrefs.DeleteKey("tp_device_token");
			foreach (Transform item in GameObject.Find("CarouselContainer").transform)
			{
				item.gameObject.SetActive(value: false);
			}
			isUserLoggingAgain = true;
			UpdateScreen("loadingScreen");
			UnityEngine.Object.Destroy(LobbyScreen.gameObject);
		}
	}

	private void FbOnLogoutFail(string result)
	{
		if (Preloader.gameObject.activeSelf)
		{
			Preloader.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Skips the Facebook dialog when already logged in with a stored token.
	/// </summary>
	public void FbLogin()
	{
		if (FB.IsLoggedIn && PlayerPrefs.HasKey("tp_player_token") && PlayerPrefs.GetString("tp_player_token").Length > 0)
		{
			Debug.Log("**** FbLogin::if");
			Login("fb");
			return;
		}
		Debug.Log("**** FbLogin::else");
		List<string> perms = new List<string>
		{
			"public_profile",
			"email"
		};
		FB.LogInWithReadPermissions(perms, FbLoginCallBack);
	}

	/// <summary>
	/// The friend list goes to the lobby's Leaderboard panel.
	/// </summary>
	public void GetFbFriends()
	{
		if (FB.IsLoggedIn)
		{
			FB.API("/me/friends", HttpMethod.GET, GetFbFriendsCallBack);
		}
	}

	private void GetFbFriendsCallBack(IGraphResult result)
	{
		JSONNode json = JSON.Parse(result.RawResult);
		if (json != null && json["data"] != null)
		{
			if (LobbyScreen != null && LobbyScreen.transform.Find("Leaderboard") != null)
			{
				LobbyScreen.transform.Find("Leaderboard").GetComponent<LeaderboardCtrl>().OnFbLbDataSuccess(json);
			}
		}
		else
		{
			ShowErrorMsg("Seems fb leaderboard is being updated! Please try again later.");
		}
	}

	public void FbFeedWithGif()
	{
		FB.ShareLink(new Uri("http://media.example/content/gifs/do_it_again.gif"), "Sunny Ralnetro Teen Patti", "Caption");
	}

	public void FbFeed(string link_caption, string link_des)
	{
		if (FB.IsLoggedIn)
		{
			FB.FeedShare(string.Empty, new Uri("http://studio.example/"), "Sunny Ralnetro Teen Patti", link_caption, link_des, new Uri("https://media.example/feed_image"), string.Empty, FbFeedCallBack);
		}
	}

	private void FbFeedCallBack(IShareResult response)
	{
	}

	/// <summary>
	/// Each share call subscribes the success and fail handlers, and they unsubscribe on either
	/// result.
	/// </summary>
	public void SocialShareAchievement(string type, string card_type, string card_value, string achievement_name, string achievement_txt)
	{
		sm = base.gameObject.GetComponent<SharingManager>();
		sm.onSharingSuccess += sharingSuccess;
		sm.onSharingFail += sharingFail;
		if (type == "fb")
		{
			sm.ShareAchievement(SharingManager.SharingPlatforms.Facebook, card_type, card_value, achievement_name, achievement_txt);
		}
		else if (type == "twitter")
		{
			sm.ShareAchievement(SharingManager.SharingPlatforms.Twitter, card_type, card_value, achievement_name, achievement_txt);
		}
		else if (type == "whatsapp")
		{
			sm.ShareAchievement(SharingManager.SharingPlatforms.WhatsApp, card_type, card_value, achievement_name, achievement_txt);
		}
	}

	public void SocialShareLevelUp(string type, int level, bool isStatic, string msg)
	{
		sm = base.gameObject.GetComponent<SharingManager>();
		sm.onSharingSuccess += sharingSuccess;
		sm.onSharingFail += sharingFail;
		if (type == "fb")
		{
			sm.ShareLevelUp(SharingManager.SharingPlatforms.Facebook, level, isStatic, msg);
		}
		else if (type == "twitter")
		{
			sm.ShareLevelUp(SharingManager.SharingPlatforms.Twitter, level, isStatic, msg);
		}
		else if (type == "whatsapp")
		{
			sm.ShareLevelUp(SharingManager.SharingPlatforms.WhatsApp, level, isStatic, msg);
		}
	}

	/// <summary>
	/// Facebook invites need a login. fromScreen is compared with the clone names of the lobby and
	/// gameplay prefabs to choose a game invite or a table invite.
	/// </summary>
	public void SharingOnFacebook(string fromScreen = "LobbyScreen(Clone)")
	{
		if (FB.IsLoggedIn)
		{
			sm = base.gameObject.GetComponent<SharingManager>();
			sm.onSharingSuccess += sharingSuccess;
			sm.onSharingFail += sharingFail;
			if (fromScreen == "LobbyScreen(Clone)")
			{
				sm.InviteToGame(SharingManager.SharingPlatforms.Facebook);
			}
			else if (fromScreen == "GameplayScreen(Clone)")
			{
				sm.InviteToTable(SharingManager.SharingPlatforms.Facebook, table.id);
			}
		}
	}

	private void sharingSuccess(string result)
	{
		if (sm != null)
		{
			sm.onSharingSuccess -= sharingSuccess;
			sm.onSharingFail -= sharingFail;
		}
	}

	private void sharingFail(string result)
	{
		if (sm != null)
		{
			sm.onSharingSuccess -= sharingSuccess;
			sm.onSharingFail -= sharingFail;
		}
	}

	/// <summary>
	/// Reports only invites the user did not cancel.
	/// </summary>
	private void AppRequestSuccess(IAppRequestResult result)
	{
		JSONNode json = JSON.Parse(result.RawResult);
		if (json["cancelled"] == null)
		{
			OnFbInvite(result.RawResult);
		}
	}

	public void SharingOnTwitter(string fromScreen = "LobbyScreen(Clone)")
	{
		sm = base.gameObject.GetComponent<SharingManager>();
		sm.onSharingSuccess += sharingSuccess;
		sm.onSharingFail += sharingFail;
		if (fromScreen == "LobbyScreen(Clone)")
		{
			sm.InviteToGame(SharingManager.SharingPlatforms.Twitter);
		}
		else if (fromScreen == "GameplayScreen(Clone)")
		{
			sm.InviteToTable(SharingManager.SharingPlatforms.Twitter, table.id);
		}
	}

	public void SharingOnWhatsapp(string fromScreen = "LobbyScreen(Clone)")
	{
		sm = base.gameObject.GetComponent<SharingManager>();
		sm.onSharingSuccess += sharingSuccess;
		sm.onSharingFail += sharingFail;
		if (fromScreen == "LobbyScreen(Clone)")
		{
			sm.InviteToGame(SharingManager.SharingPlatforms.WhatsApp);
		}
		else if (fromScreen == "GameplayScreen(Clone)")
		{
			sm.InviteToTable(SharingManager.SharingPlatforms.WhatsApp, table.id);
		}
	}

	/// <summary>
	/// Same as FbLogin, but marks the user as returning, which lets MeAPICallback log in instead of
	/// registering.
	/// </summary>
	public void OnFbUserReturning()
	{
		IsFbReturningUser = true;
		if (FB.IsLoggedIn && PlayerPrefs.HasKey("tp_player_token") && PlayerPrefs.GetString("tp_player_token").Length > 0)
		{
			Login("fb");
			return;
		}
		List<string> perms = new List<string>
		{
			"public_profile",
			"email"
		};
		FB.LogInWithReadPermissions(perms, FbLoginCallBack);
	}

	/// <summary>
	/// Tips the dealer one boot amount; OnTipDealerSuccess deducts the same amount locally.
	/// </summary>
	public void TipDealer()
	{
		JSONClass packet = new JSONClass();
		packet["c"] = TIP_DEALER_CMD.ToString();
		packet["tip"] = table.bootAmount.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	public void ChatMsg(string msg)
	{
		JSONClass packet = new JSONClass();
		packet["c"] = CHAT_CMD.ToString();
		packet["message"] = msg;
		myTcp.writeSocket(packet.ToString());
	}

	public void AcceptSideShow()
	{
		JSONClass packet = new JSONClass();
		packet["c"] = SIDE_SHOW_ACCEPT_CMD.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	public void DeclineSideShow()
	{
		JSONClass packet = new JSONClass();
		packet["c"] = SIDE_SHOW_DECLINE_CMD.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	/// <summary>
	/// Sends the side-show command code (14) with a chip amount; the reply arrives as -14 and is
	/// handled by OnSideShowSuccess.
	/// </summary>
	public void ShowCards(int chips)
	{
		JSONClass packet = new JSONClass();
		packet["c"] = SIDE_SHOW_CMD.ToString();
		packet["chips"] = chips.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	public void SeeCards()
	{
		JSONClass packet = new JSONClass();
		packet["c"] = SEE_CARDS_CMD.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	public void ChangeDealer(string dealer_id)
	{
		JSONClass packet = new JSONClass();
		packet["c"] = CHANGE_DEALER_CMD.ToString();
		packet["dealer_id"] = dealer_id;
		myTcp.writeSocket(packet.ToString());
	}

	public void Pack()
	{
		JSONClass packet = new JSONClass();
		packet["c"] = PACK_CMD.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	/// <summary>
	/// Level-up notice: updates level, xp and level_up_in, notifies the table and tags the push
	/// profile with the new level.
	/// </summary>
	private void OnPlayerLevelUp(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusStart, (string)json["level"]);
			player.level = int.Parse((string)json["level"]);
			player.xp = int.Parse((string)json["xp"]);
			player.levelup_xp_in = int.Parse((string)json["level_up_in"]);
			if (GameplayScreen != null)
			{
				GameplayScreen.GetComponent<GameplayManager>().OnPlayerLevelUp();
			}
			OneSignal.SendTag("user_level", player.level.ToString());
		}
		else
		{
			ShowErrorMsg(result);
		}
	}

	/// <summary>
	/// Appends to ChatList, looking up the sender's name among the seated players.
	/// </summary>
	private void OnChatMsgSuccess(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			ChatMessage item = default(ChatMessage);
			item.playerId = (string)json["from_player"];
			item.msg = (string)json["message"];
			item.playerName = string.Empty;
			for (int i = 0; i < table.players.Count; i++)
			{
				if (table.players[i].tpId.Equals(item.playerId))
				{
					item.playerName = table.players[i].name;
					break;
				}
			}
			ChatList.Add(item);
			if (GameplayScreen != null)
			{
				GameplayScreen.GetComponent<GameplayManager>().AddMsgpopup((string)json["message"], (string)json["from_player"]);
				GameplayScreen.GetComponent<GameplayManager>().UpdateChatHistory();
			}
		}
	}

	/// <summary>
	/// Passes the side-show requester, target and winner to the table view.
	/// </summary>
	private void OnSideShowAccept(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().OnSideShowAccept((string)json["requested_by"], (string)json["requested_to"], (string)json["winner"]);
		}
	}

	private void OnDealerChange(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			player.chipsBal = int.Parse((string)json["player_chips"]);
			table.dealerId = (string)json["dealer_id"];
			if (GameplayScreen != null)
			{
				GameplayScreen.GetComponent<GameplayManager>().OnDealerChange((string)json["changed_by"], (string)json["dealer_id"]);
			}
		}
	}

	/// <summary>
	/// Only the tipping local player loses chips here, by table.bootAmount as sent by TipDealer;
	/// the table animation runs for any tipper.
	/// </summary>
	private void OnTipDealerSuccess(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			if (player.tpId.Equals((string)json["player_id"]))
			{
				player.chipsBal -= table.bootAmount;
				if (GameplayScreen != null)
				{
					GameplayScreen.GetComponent<GameplayManager>().UpdateTopBarDetail();
				}
			}
			if (GameplayScreen != null)
			{
				GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().OnTipDealerSuccess((string)json["player_id"], (string)json["tip"]);
			}
		}
	}

	private void OnSideShowDecline(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null && GameplayScreen != null)
		{
			GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().OnSideShowDecline((string)json["requested_by"], (string)json["requested_to"]);
		}
	}

	private void OnSideShowSuccess(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().OnSideShowRequest((string)json["requested_by"], (string)json["requested_to"], (string)json["time_remain"]);
		}
	}

	/// <summary>
	/// Cards are stored only when the local player saw them, and "cards" is a JSON string parsed
	/// separately. For whoever saw, state and isSeen are updated and the dealer announces it. Bet
	/// bounds and the side-show/show permissions are refreshed, and currentBetVal is reset to the
	/// new minimum.
	/// </summary>
	private void OnSeeCardsSuccess(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			if (player.tpId.Equals((string)json["player_id"]))
			{
				JSONNode cards = JSON.Parse(json["cards"].Value);
				for (int i = 0; i < table.players.Count; i++)
				{
					if (table.players[i].tpId.Equals((string)json["player_id"]))
					{
						table.players[i].cards.Clear();
						for (int j = 0; j < cards.Count; j++)
						{
							table.players[i].cards.Add((string)cards[j]);
						}
						break;
					}
				}
			}
			for (int k = 0; k < table.players.Count; k++)
			{
				if (table.players[k].tpId.Equals((string)json["player_id"]))
				{
					table.players[k].state = (string)json["player_state"];
					table.players[k].isSeen = true;
					string msg = DealerChatMessages.SeenCard.Replace("%NAME", table.players[k].name);
					if (GameplayScreen != null)
					{
						GameplayScreen.GetComponent<GameplayManager>().AddDealerChat(msg, 0);
					}
					break;
				}
			}
			table.turnData.max_bet = int.Parse((string)json["max_bet"]);
			table.turnData.min_bet = int.Parse((string)json["min_bet"]);
			table.turnData.can_side_show = bool.Parse((string)json["can_side_show"]);
			table.turnData.can_show = bool.Parse((string)json["can_show"]);
			table.currentBetVal = table.turnData.min_bet;
			if (GameplayScreen != null)
			{
				if (player.tpId.Equals((string)json["player_id"]))
				{
					GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().UpdateOnSeeCards((string)json["player_id"]);
				}
				GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().UpdateStateOnSeeCard((string)json["player_id"]);
			}
		}
	}

	/// <summary>
	/// Marks the player as packed, announces it and plays the sound; ignored without a gameplay
	/// screen.
	/// </summary>
	private void OnPackSuccess(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (GameplayScreen != null)
		{
			for (int i = 0; i < table.players.Count; i++)
			{
				if (table.players[i].tpId.Equals((string)json["player_id"]))
				{
					table.players[i].state = "Packed";
					string msg = DealerChatMessages.PlayerPacked.Replace("%NAME", table.players[i].name);
					if (GameplayScreen != null)
					{
						GameplayScreen.GetComponent<GameplayManager>().AddDealerChat(msg, 0);
						GameplayScreen.GetComponent<GameplayManager>().PlaySound("pack");
					}
					break;
				}
			}
			if (GameplayScreen != null)
			{
				GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().UpdateOnPlayerStateChange();
			}
		}
	}

	/// <summary>
	/// Places a bet; the reply updates the balance and the pot in OnBetSuccess.
	/// </summary>
	public void Bet(int betValue)
	{
		JSONClass packet = new JSONClass();
		packet["c"] = BET_CMD.ToString();
		packet["chips"] = betValue.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	private void OnBetSuccess(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			player.chipsBal = int.Parse((string)json["chips"]);
			table.currentPot = int.Parse((string)json["pot"]);
		}
	}

	public void SendGift(string sendToId, string giftId)
	{
		JSONClass packet = new JSONClass();
		packet["c"] = GIFT_CMD.ToString();
		packet["send_to"] = sendToId;
		packet["gift_id"] = giftId;
		myTcp.writeSocket(packet.ToString());
	}

	/// <summary>
	/// Records the gift on the receiver; if the local player sent it, the balance becomes the
	/// server's chips value.
	/// </summary>
	private void OnGiftReceived(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			string giftId = (string)json["gift_id"];
			string presenter = (string)json["from"];
			string reciever = (string)json["to"];
			int chips = int.Parse((string)json["chips"]);
			for (int i = 0; i < table.players.Count; i++)
			{
				if (reciever.Equals(table.players[i].tpId))
				{
					table.players[i].currentGift = giftId;
					break;
				}
			}
			if (presenter.Equals(player.tpId))
			{
				player.chipsBal = chips;
				if (GameplayScreen != null)
				{
					GameplayScreen.GetComponent<GameplayManager>().UpdateTopBarDetail();
				}
			}
			if (GameplayScreen != null)
			{
				GameplayScreen.GetComponent<GameplayManager>().SendGiftToPlayer(giftId, presenter, reciever);
			}
		}
	}

	/// <summary>
	/// Re-enables joining straight away; the socket teardown happens when the reply reaches
	/// OnLeaveTableSuccess.
	/// </summary>
	public void LeaveTable()
	{
		CanPlayerJoin = true;
		Instance.GoogleAnalytics.LogEvent("TableScreen", "TableActions", "TableLeft", 0L);
		GameAnalytics.NewDesignEvent("TableScreen:TableActions:TableLeft");
		JSONClass packet = new JSONClass();
		packet["c"] = LEAVE_CMD.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	/// <summary>
	/// A join for an id that is already seated is logged and ignored. The table's state, pot and
	/// countdown are refreshed only when the packet's table id matches the current table.
	/// </summary>
	private void OnPlayerJoin(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			JSONNode joinData = JSON.Parse(json["result"].Value);
			for (int i = 0; i < table.players.Count(); i++)
			{
				if (table.players[i].tpId.Equals(joinData["player"]["player_id"].Value))
				{
					Debug.Log("****** Something need to check at backend ****** " + joinData["player"]["player_id"].Value + " Already joined");
					return;
				}
			}
			Player joinedPlayer = new Player();
			joinedPlayer.seatIndex = int.Parse((string)joinData["player"]["player_seat_index"]);
			joinedPlayer.isSeen = bool.Parse((string)joinData["player"]["player_is_seen"]);
			joinedPlayer.lastBet = int.Parse((string)joinData["player"]["player_last_bet"]);
			joinedPlayer.currentGift = (string)joinData["player"]["player_current_gift"];
			joinedPlayer.state = (string)joinData["player"]["player_state"];
			joinedPlayer.level = int.Parse((string)joinData["player"]["player_level"]);
			joinedPlayer.tpId = (string)joinData["player"]["player_id"];
			joinedPlayer.name = (string)joinData["player"]["player_name"];
			joinedPlayer.avatarId = (string)joinData["player"]["player_avatar"];
			joinedPlayer.fbId = (string)joinData["player"]["fb_id"];
			table.players.Add(joinedPlayer);
			if (table.id.Equals((string)joinData["table_id"]))
			{
				TableStates previousState = table.state;
				table.state = (TableStates)int.Parse((string)joinData["table_state"]);
				table.currentPot = int.Parse((string)joinData["table_current_pot"]);
				table.roundStartsIn = int.Parse((string)joinData["table_round_starts_in"]);
				// The condition is false only when the previous and the new state are both
				// BootCollectionStart, so the table is redrawn in every other case.
				if ((!previousState.Equals(table.state) || !previousState.Equals(TableStates.BootCollectionStart)) && GameplayScreen != null)
				{
					GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().UpdateOnTableStateChange(true);
				}
			}
			if (GameplayScreen != null)
			{
				GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().UpdateIndividualSeat(joinedPlayer, joinedPlayer.seatIndex);
			}
		}
	}

	/// <summary>
	/// Removes the first player with the id; an unknown id changes nothing, but the table view is
	/// still told.
	/// </summary>
	private void OnPlayerLeft(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			string playerId = (string)json["player_id"];
			int index = -1;
			for (int i = 0; i < table.players.Count; i++)
			{
				if (table.players[i].tpId.Equals(playerId))
				{
					index = i;
					break;
				}
			}
			if (index >= 0 && index < table.players.Count)
			{
				table.players.RemoveAt(index);
			}
			if (GameplayScreen != null)
			{
				GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().UpdateOnPlayerLeft(playerId);
			}
		}
	}

	/// <summary>
	/// A version reply means the connection is up, so the retry count resets and the join is sent.
	/// </summary>
	private void OnVersionSuccess()
	{
		ConnectAttempt = 0;
		JoinTableReq();
	}

	/// <summary>
	/// Copies the turn data: bets, pot, seat, timer and permissions. previous_turn is read only
	/// when its last_bet is non-empty, and without a gameplay screen nothing else happens. The
	/// chaal animation and the dealer line run only if the previous player is still Active and the
	/// last turn did not time out.
	/// </summary>
	private void OnTurnChange(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json != null)
		{
			table.turnData.last_bet = int.Parse((string)json["last_bet"]);
			table.turnData.max_bet = int.Parse((string)json["max"]);
			table.turnData.can_side_show = bool.Parse((string)json["can_side_show"]);
			table.turnData.last_turn_timedout = bool.Parse((string)json["last_turn_timedout"]);
			table.turnData.turn_seat = int.Parse((string)json["turn_seat"]);
			table.turnData.min_bet = int.Parse((string)json["min"]);
			table.turnData.current_pot_bal = int.Parse((string)json["pot"]);
			table.turnData.turn_player_id = (string)json["turn_player"];
			table.turnData.last_bet_type = (string)json["last_bet_type"];
			table.turnData.can_show = bool.Parse((string)json["can_show"]);
			table.turnData.turn_time = uint.Parse((string)json["time"]);
			table.currentPot = int.Parse((string)json["pot"]);
			table.currentBetVal = int.Parse((string)json["min"]);
			if (json["previous_turn"]["last_bet"] != null && json["previous_turn"]["last_bet"].Value.Length > 0)
			{
				table.turnData.previous_turn = default(TpPreviousTurnData);
				table.turnData.previous_turn.last_bet = int.Parse((string)json["previous_turn"]["last_bet"]);
				table.turnData.previous_turn.player_id = (string)json["previous_turn"]["player_id"];
				table.turnData.previous_turn.player_state = (string)json["previous_turn"]["player_state"];
				table.turnData.previous_turn.is_seen = bool.Parse((string)json["previous_turn"]["is_seen"]);
				if (GameplayScreen != null)
				{
					GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().UpdatePlayerLastBet();
				}
			}
			if (GameplayScreen == null)
			{
				return;
			}
			if (table.turnData.last_turn_timedout)
			{
				table.turnData.last_turn_id = json["last_turn_player_id"].Value;
			}
			else
			{
				table.turnData.last_turn_id = null;
			}
			if (json["previous_turn"]["last_bet"] != null && json["previous_turn"]["last_bet"].Value.Length > 0)
			{
				string visibleSeatName = GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().GetVisibleSeatName(table.turnData.previous_turn.player_id);
				if (json["previous_turn"]["player_state"].Value.Equals("Active") && !table.turnData.last_turn_timedout)
				{
					GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().PlayChaalAnim(visibleSeatName);
				}
				for (int i = 0; i < table.players.Count; i++)
				{
					if (table.turnData.previous_turn.player_id.Equals(table.players[i].tpId))
					{
						// Unseen players get the PlayerBet line and seen ones PlayerChaal; %NAME
						// and %CHIPS are filled from the player and the previous bet.
						string msg = (!table.players[i].isSeen) ? DealerChatMessages.PlayerBet.Replace("%NAME", table.players[i].name) : DealerChatMessages.PlayerChaal.Replace("%NAME", table.players[i].name);
						msg = msg.Replace("%CHIPS", table.turnData.previous_turn.last_bet.ToString());
						if (json["previous_turn"]["player_state"].Value.Equals("Active") && !table.turnData.last_turn_timedout)
						{
							GameplayScreen.GetComponent<GameplayManager>().AddDealerChat(msg, 0);
						}
						break;
					}
				}
			}
			// The bet slider goes back to its start for the new turn.
			GameplayScreen.transform.Find("GameControl/ChaalSlider").GetComponent<UISlider>().sliderValue = 0f;
			GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().UpdateOnTurnChange();
		}
	}

	/// <summary>
	/// The packet's "result" is a JSON string with the table snapshot, applied only if its table id
	/// is the current table. Known players get state, chips, xp, last bet and gift. In Hukam deals
	/// the hukam card value gets "s" appended. At GameOver the summary comes from the outer packet:
	/// each govr player's hand and balances are read, winner flags are reset and then set for
	/// winner_id, and the pot is set to pot_value.
	/// </summary>
	private void OnTableStateChanged(string result)
	{
		JSONNode json = JSON.Parse(result);
		if (json == null)
		{
			return;
		}
		JSONNode tableData = JSON.Parse(json["result"].Value);
		if (table.id.Equals((string)tableData["table_id"]))
		{
			table.state = (TableStates)int.Parse((string)tableData["table_state"]);
			table.roundStartsIn = int.Parse((string)tableData["table_round_starts_in"]);
			table.currentPot = int.Parse((string)tableData["table_current_pot"]);
			for (int i = 0; i < tableData["players"].Count; i++)
			{
				for (int j = 0; j < table.players.Count; j++)
				{
					if (table.players[j].tpId.Equals(tableData["players"][i]["player_id"].Value))
					{
						table.players[j].state = tableData["players"][i]["player_state"].Value;
						table.players[j].chipsBal = int.Parse(tableData["players"][i]["player_chips"].Value);
						table.players[j].xp = int.Parse(tableData["players"][i]["player_xp"].Value);
						table.players[j].lastBet = int.Parse(tableData["players"][i]["player_last_bet"].Value);
						table.players[j].currentGift = tableData["players"][i]["player_current_gift"].Value;
						break;
					}
				}
			}
			if (table.state == TableStates.CardDealingStart && table.variation == "Hukam")
			{
				table.hukumCardVal = (string)tableData["table_hukam_card"] + "s";
			}
			if (table.state == TableStates.GameOver)
			{
				table.gameOverData.last_round_winner = (string)json["last_round_winner"];
				table.gameOverData.hukum_card_value = (string)json["hukum_card_value"];
				table.gameOverData.pot_value = int.Parse((string)json["pot_value"]);
				table.gameOverData.winner_id = (string)json["winner_id"];
				table.gameOverData.game_over_reason = (string)json["game_over_reason"];
				table.gameOverData.winner_hand_type = (string)json["winner_hand_type"];
				table.gameOverData.variation = (string)json["variation"];
				table.gameOverData.pData = new List<PlayerDataOnGameOver>();
				for (int k = 0; k < json["govr_players"].Count; k++)
				{
					PlayerDataOnGameOver item = default(PlayerDataOnGameOver);
					item.player_id = (string)json["govr_players"][k]["player_id"];
					item.chips_balance = int.Parse((string)json["govr_players"][k]["chips_balance"]);
					item.level = int.Parse((string)json["govr_players"][k]["player_level"]);
					item.level_up_in = int.Parse((string)json["govr_players"][k]["level_up_in"]);
					item.player_state = (string)json["govr_players"][k]["player_state"];
					item.xp = int.Parse((string)json["govr_players"][k]["player_xp"]);
					item.player_hand = new List<string>();
					JSONNode hand = JSON.Parse(json["govr_players"][k]["player_hand"].Value);
					for (int l = 0; l < hand.Count; l++)
					{
						item.player_hand.Add((string)hand[l]);
					}
					table.gameOverData.pData.Add(item);
				}
				for (int m = 0; m < table.players.Count; m++)
				{
					table.players[m].IsRoundWinner = false;
					for (int n = 0; n < table.gameOverData.pData.Count; n++)
					{
						if (table.players[m].tpId.Equals(table.gameOverData.pData[n].player_id))
						{
							table.players[m].chipsBal = table.gameOverData.pData[n].chips_balance;
							// The player's cards list becomes the same list object as the
							// game-over hand.
							table.players[m].cards = table.gameOverData.pData[n].player_hand;
							table.players[m].levelup_xp_in = table.gameOverData.pData[n].level_up_in;
							table.players[m].xp = table.gameOverData.pData[n].xp;
							if (table.players[m].tpId.Equals(table.gameOverData.winner_id))
							{
								table.players[m].IsRoundWinner = true;
							}
						}
					}
				}
				table.currentPot = table.gameOverData.pot_value;
			}
			if (GameplayScreen != null)
			{
				GameplayScreen.transform.Find("Table").GetComponent<GameTableCtrl>().UpdateOnTableStateChange();
			}
		}
	}

	/// <summary>
	/// Dispatches by the negated command code: a reply with "c":"-11" gives 11 and reaches
	/// OnBetSuccess. Codes not listed are ignored.
	/// </summary>
	private void onSocketConnectionResponse(string result)
	{
		JSONNode json = JSON.Parse(result);
		switch (int.Parse((string)json["c"]) * -1)
		{
		case VERSION_CMD:
			OnVersionSuccess();
			break;
		case JOIN_CMD:
			JoinTableReqSuccess(result);
			break;
		case PING_CMD:
			OnPingCmdHandler(result);
			break;
		case LEAVE_CMD:
			OnLeaveTableSuccess(result);
			break;
		case PLAYER_JOINED:
			OnPlayerJoin(result);
			break;
		case PLAYER_LEFT:
			OnPlayerLeft(result);
			break;
		case GIFT_CMD:
			OnGiftReceived(result);
			break;
		case TABLE_STATE_CHANGED:
			OnTableStateChanged(result);
			break;
		case TURN_CHANGE:
			OnTurnChange(result);
			break;
		case BET_CMD:
			OnBetSuccess(result);
			break;
		case PACK_CMD:
			OnPackSuccess(result);
			break;
		case SEE_CARDS_CMD:
			OnSeeCardsSuccess(result);
			break;
		case SIDE_SHOW_CMD:
			OnSideShowSuccess(result);
			break;
		case CHAT_CMD:
			OnChatMsgSuccess(result);
			break;
		case SIDE_SHOW_ACCEPT_CMD:
			OnSideShowAccept(result);
			break;
		case SIDE_SHOW_DECLINE_CMD:
			OnSideShowDecline(result);
			break;
		case TIP_DEALER_CMD:
			OnTipDealerSuccess(result);
			break;
		case CHANGE_DEALER_CMD:
			OnDealerChange(result);
			break;
		case LEVEL_UP:
			OnPlayerLevelUp(result);
			break;
		case INVITE_CMD:
			break;
		case ACHIEVEMENT_UNLOCK:
			OnNewAchievementUnlock(result);
			break;
		case REFRESH_PLAYER_CMD:
			Debug.Log("REFRESH_PLAYER_CMD :: " + result);
			break;
		case PURCHASE_CHIPS_CMD:
			OnPurchaseChipsSuccess(result);
			break;
		}
	}

	/// <summary>
	/// Socket error after connecting: unhooks the handlers, shows the message text and re-enables
	/// joining.
	/// </summary>
	private void onSocketConnectionFail(string result)
	{
		myTcp.onSocketConnectFail -= onSocketEsatablishConnectFail;
		myTcp.onSocketResponseFail -= onSocketConnectionFail;
		myTcp.onSocketResponse -= onSocketConnectionResponse;
		ShowErrorMsg(result);
		CanPlayerJoin = true;
	}

	/// <summary>
	/// Answers each ping from the server with a ping.
	/// </summary>
	private void OnPingCmdHandler(string result)
	{
		JSONClass packet = new JSONClass();
		packet["c"] = PING_CMD.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	/// <summary>
	/// Chip purchase confirmed over the socket: the balance comes from "chips", the busted flag is
	/// recomputed and the lobby label updated. user_spend_amount accumulates packAmount, so a
	/// stored 500 plus 199 becomes 699 and is tagged. A missing key starts the total, while a
	/// stored 0 is left as it is.
	/// </summary>
	private void OnPurchaseChipsSuccess(string result)
	{
		JSONNode json = JSON.Parse(result);
		player.chipsBal = int.Parse((string)json["chips"]);
		int bustLimit = config.min_boot * config.min_fact;
		if (player.chipsBal <= bustLimit)
		{
			player.IsBusted = true;
		}
		else
		{
			player.IsBusted = false;
		}
		if (LobbyScreen != null)
		{
			LobbyScreen.transform.Find("ChipsLabel").GetComponent<UILabel>().text = Instance.GetFormatedChips(Instance.player.chipsBal);
			LobbyScreen.GetComponent<LobbyScreenCtrl>().OnBustedShowVideo();
		}
		int spendAmount = 0;
		if (PlayerPrefs.HasKey("user_spend_amount"))
		{
			spendAmount = PlayerPrefs.GetInt("user_spend_amount");
			if (spendAmount > 0)
			{
				int totalSpend = int.Parse((string)json["packAmount"]) + spendAmount;
				PlayerPrefs.SetInt("user_spend_amount", totalSpend);
				OneSignal.SendTag("user_spend_amount", totalSpend.ToString());
			}
		}
		else
		{
			PlayerPrefs.SetInt("user_spend_amount", int.Parse((string)json["packAmount"]));
			OneSignal.SendTag("user_spend_amount", int.Parse((string)json["packAmount"]).ToString());
		}
	}

	/// <summary>
	/// Sends extra chips from a push notification as a packet that carries only the chips field.
	/// </summary>
	public void AddPnsChips(int chips)
	{
		JSONClass packet = new JSONClass();
		packet["chips"] = chips.ToString();
		myTcp.writeSocket(packet.ToString());
	}

	/// <summary>
	/// Same balance, busted and lobby updates as OnPurchaseChipsSuccess.
	/// </summary>
	private void onPnsChipsSuccess(string result)
	{
		JSONNode json = JSON.Parse(result);
		player.chipsBal = int.Parse((string)json["chips"]);
		int bustLimit = config.min_boot * config.min_fact;
		if (player.chipsBal <= bustLimit)
		{
			player.IsBusted = true;
		}
		else
		{
			player.IsBusted = false;
		}
		if (LobbyScreen != null)
		{
			LobbyScreen.transform.Find("ChipsLabel").GetComponent<UILabel>().text = Instance.GetFormatedChips(Instance.player.chipsBal);
			LobbyScreen.GetComponent<LobbyScreenCtrl>().OnBustedShowVideo();
		}
	}

	/// <summary>
	/// Lazy singleton: when Awake has not set it, looks up GlobalGameObject, caches its GameManager
	/// and keeps that object across scene loads. It returns null if the object does not exist.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject gameObject = GameObject.Find("GlobalGameObject");
				if (gameObject == null)
				{
					return null;
				}
				mInstance = gameObject.GetComponent<GameManager>();
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Linear search of table.players; returns null when the id is absent.
	/// </summary>
	public Player GetPlayerById(string pId)
	{
		for (int i = 0; i < table.players.Count; i++)
		{
			if (table.players[i].tpId.Equals(pId))
			{
				return table.players[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Creates screens under TeenPattiPanel. The lobby case drops the LoadingScreen reference
	/// without destroying it, and callers destroy the object found by the name "LoadingScreen",
	/// which the loading case sets for that lookup. The loading case also clears the player and
	/// gameStarted. Unknown names do nothing.
	/// </summary>
	public void UpdateScreen(string screenName)
	{
		switch (screenName)
		{
		case "tutorialScreen":
			TutorialScreen = NGUITools.AddChild(GameObject.Find("TeenPattiPanel").gameObject, TutorialScreenPrefab);
			break;
		case "lobbyScreen":
			if (LoadingScreen != null)
			{
				LoadingScreen = null;
			}
			LobbyScreen = NGUITools.AddChild(GameObject.Find("TeenPattiPanel").gameObject, LobbyScreenPrefab);
			break;
		case "gameplayScreen":
			if (GameplayScreen != null)
			{
				UnityEngine.Object.Destroy(GameplayScreen.gameObject);
			}
			GameplayScreen = NGUITools.AddChild(GameObject.Find("TeenPattiPanel").gameObject, GameplayScreenPrefab);
			break;
		case "loadingScreen":
			player = null;
			gameStarted = false;
			LoadingScreen = NGUITools.AddChild(GameObject.Find("TeenPattiPanel").gameObject, LoadingScreenPrefab);
			LoadingScreen.name = "LoadingScreen";
			if (Preloader.gameObject.activeSelf)
			{
				Preloader.gameObject.SetActive(value: false);
			}
			break;
		}
	}

	public void ShowNetErrorMsg()
	{
		NetErrorMsgPopup.SetActive(value: true);
	}

	public void CheckNetConnection()
	{
		StartCoroutine("CheckConnection");
	}

	/// <summary>
	/// Probe request: an error clears _netStatus and shows the network popup; success sets it and,
	/// once per loading screen, starts the game on that screen.
	/// </summary>
	private IEnumerator CheckConnection()
	{
		WWW www = new WWW("https://api.teenpatti.example/version/s");
		yield return www;
		if (www.error != null)
		{
			_netStatus = false;
			NetErrorMsgPopup.SetActive(value: true);
			yield break;
		}
		_netStatus = true;
		if (!gameStarted)
		{
			gameStarted = true;
			GameObject.Find("LoadingScreen").GetComponent<LoadingScreenController>().StartTheGame();
		}
	}

	/// <summary>
	/// Hides the busy overlay and logs the failure reason.
	/// </summary>
	private void HandleonUniPurchaseFailed(Unibill.PurchaseFailedEvent e)
	{
		if (Preloader.activeSelf)
		{
			Preloader.gameObject.SetActive(value: false);
		}
		Instance.GoogleAnalytics.LogEvent("StorePanel", "StoreActions", e.PurchasedItem.Id + " PurchaseFailed-" + e.Reason, 0L);
		GameAnalytics.NewDesignEvent("AndroidStorePanel:StoreActions:" + e.PurchasedItem.Id + " PurchaseFailed-" + e.Reason);
	}

	private void HandleonUniPurchaseRefunded(PurchasableItem obj)
	{
	}

	private void HandleonUniTransactionsRestored(bool obj)
	{
	}

	/// <summary>
	/// Sends the receipt to the server first, then logs analytics. The receipt holds a "json"
	/// string with the order data and a "signature", and the sku is matched against StoreItems for
	/// price and name. The price is parsed with the invariant culture and sent in cents: "1.99"
	/// gives Mathf.RoundToInt(199.0) = 199.
	/// </summary>
	private void HandleonUniPurchaseComplete(PurchasableItem obj)
	{
		GetPurchaseSuccess(obj.Id, obj.receipt);
		Instance.GoogleAnalytics.LogEvent("StorePanel", "StoreActions", obj.Id + " PurchaseSuccessfully", 0L);
		if (CloseFirstPurchaseOffer && LobbyScreen != null)
		{
			LobbyScreen.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
		}
		string json = obj.receipt;
		try
		{
			JSONNode receiptJson = JSON.Parse(json);
			JSONNode purchaseData = JSON.Parse((string)receiptJson["json"]);
			if (purchaseData != null && purchaseData["orderId"] != null)
			{
				int itemIndex = -1;
				for (int i = 0; i < StoreItems.Count; i++)
				{
					if (StoreItems[i].sku.Equals((string)purchaseData["productId"]))
					{
						itemIndex = i;
						break;
					}
				}
				if (itemIndex >= 0)
				{
					string price = StoreItems[itemIndex].price;
					float priceValue = 0f;
					priceValue = float.Parse(price, System.Globalization.CultureInfo.InvariantCulture);
					GameAnalytics.NewBusinessEventGooglePlay("USD", Mathf.RoundToInt(priceValue * 100f), "Chips", (string)purchaseData["productId"], "Google-Play", purchaseData.ToString(), (string)receiptJson["signature"]);
					Instance.GoogleAnalytics.LogTransaction(new TransactionHitBuilder().SetTransactionID((string)purchaseData["orderId"]).SetAffiliation("Store").SetRevenue(Convert.ToDouble(priceValue))
						.SetTax(0.0)
						.SetShipping(0.0)
						.SetCurrencyCode("USD"));
					Instance.GoogleAnalytics.LogItem(new ItemHitBuilder().SetTransactionID((string)purchaseData["orderId"]).SetName(StoreItems[itemIndex].name).SetSKU(StoreItems[itemIndex].sku)
						.SetCategory("Chips")
						.SetPrice(Convert.ToDouble(priceValue))
						.SetQuantity(1L)
						.SetCurrencyCode("USD"));
				}
				else
				{
					Debug.Log("HandleonUniPurchaseComplete purchased item not match..");
				}
			}
			else
			{
				Debug.Log("** HandleonUniPurchaseComplete Receipt Parsing failed..");
			}
		}
		catch (UnityException ex)
		{
			Debug.Log("inside catch exception:: " + ex);
		}
	}

	/// <summary>
	/// Restores earlier transactions once billing reports it is ready.
	/// </summary>
	private void HandleonUniBillerReady(UnibillState obj)
	{
		if (obj == UnibillState.SUCCESS)
		{
			Unibiller.restoreTransactions();
		}
	}

	/// <summary>
	/// A null id, or billing that is unavailable (which also shows a message), is logged without a
	/// purchase. Otherwise the overlay shows and closePanel is saved for
	/// HandleonUniPurchaseComplete.
	/// </summary>
	public void BuyIAP(string productId, bool closePanel = false)
	{
		if (productId == null)
		{
			Instance.GoogleAnalytics.LogEvent("StorePanel", "StoreActions", " Failed, productId null", 0L);
			GameAnalytics.NewDesignEvent("StorePanel:StoreActions: Failed, productId null");
		}
		else if (Unibiller.Errors.Contains(UnibillError.GOOGLEPLAY_BILLING_UNAVAILABLE))
		{
			Instance.GoogleAnalytics.LogEvent("StorePanel", "StoreActions", productId + " Failed, GOOGLEPLAY_BILLING_UNAVAILABLE", 0L);
			GameAnalytics.NewDesignEvent("StorePanel:StoreActions:" + productId + " Failed, GOOGLEPLAY_BILLING_UNAVAILABLE");
			ShowErrorMsg("Oops! Seems you've disabled purchases in device settings.");
		}
		else
		{
			Preloader.gameObject.SetActive(value: true);
			CloseFirstPurchaseOffer = closePanel;
			if (Unibiller.Initialised)
			{
				Unibiller.initiatePurchase(Unibiller.GetPurchasableItemById(productId));
			}
		}
	}

	/// <summary>
	/// Ends the analytics session and closes any open socket.
	/// </summary>
	private void OnApplicationQuit()
	{
		GoogleAnalytics.StopSession();
		if (myTcp != null)
		{
			myTcp.closeSocket();
		}
	}

	private void UpdatePotAfterResume()
	{
		if (GameplayScreen != null)
		{
			GameplayScreen.transform.Find("Table/PotValue").GetComponent<UILabel>().text = table.currentPot.ToString();
		}
	}

	/// <summary>
	/// On resume at a table, rewrites the pot label after 2 s. It also re-checks deep links:
	/// through Facebook when logged in, else from the launch intent.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			Debug.Log("****Application is in pause state");
			return;
		}
		Debug.Log("****Application is resumed");
		if (GameplayScreen != null)
		{
			Debug.Log("---- current pot on resume " + table.currentPot);
			Invoke("UpdatePotAfterResume", 2f);
		}
		if (FB.IsLoggedIn && FB.IsInitialized)
		{
			CheckDeepLinkAction();
		}
		else
		{
			ParseDeepLink();
		}
	}

	/// <summary>
	/// Opens the lobby panel named by PNS_screenName and then clears the name; at a table the
	/// request is dropped. Unknown names are cleared without opening anything.
	/// </summary>
	public void OnPnsOpenScreen()
	{
		if (string.IsNullOrEmpty(Instance.PNS_screenName))
		{
			return;
		}
		if (LobbyScreen != null)
		{
			Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "PNS_" + Instance.PNS_screenName, 0L);
			GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:PNS_" + Instance.PNS_screenName);
			switch (Instance.PNS_screenName)
			{
			case "store":
				LobbyScreen.GetComponent<LobbyScreenCtrl>().ShowStorePanel();
				break;
			case "leaderboard":
				LobbyScreen.GetComponent<LobbyScreenCtrl>().ShowLeaderboardPanel();
				break;
			case "profile":
				LobbyScreen.GetComponent<LobbyScreenCtrl>().ShowPlayerProfilePanel(true);
				break;
			case "promo":
				LobbyScreen.GetComponent<LobbyScreenCtrl>().ShowPromoPanel();
				break;
			case "achievement":
				LobbyScreen.GetComponent<LobbyScreenCtrl>().ShowAchievementPanel();
				break;
			}
			Instance.PNS_screenName = string.Empty;
		}
		else if (GameplayScreen != null)
		{
			Instance.PNS_screenName = string.Empty;
		}
	}

	/// <summary>
	/// Short chip text from FormatNumberToMini: 123456 becomes "1.23 L".
	/// </summary>
	public string GetFormatedChips(long chips)
	{
		return FormatNumberToMini.FormatNumber(chips);
	}

	public delegate void GET_BOOT_LIST_SUCCESS(JSONNode list);

	public delegate void GET_PROFILE_SUCCESS();

	public delegate void GET_STORE_ITEMS_SUCCESS(JSONNode list);

	public delegate void GET_VERSION_SUCCESS();

	public delegate void MARK_ACHIEVEMENT_SUCCESS();

	public enum STORE
	{
		NONE,
		APPLE,
		GOOGLE,
		FORTUMO,
		AMAZON,
		WINDOWS,
		BOKU,
		MAGIC
	}
}
