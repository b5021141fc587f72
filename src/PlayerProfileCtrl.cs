/*
 * Runs the profile panel for either the local player or another player at the table. Both
 * UpdateMyProfile and UpdatePlayerProfile subscribe a handler to GameManager.onGetProfileSuccess
 * and then request the profile. The handler unsubscribes first, then fills the labels, the three
 * best-hand card sprites, the win percentage and the picture. Own-profile data comes from
 * GameManager.Instance.player, and another player's from table.players matched by PlayerId.
 * PlayerId is shared by the handlers and the picture coroutines, which store a downloaded image in
 * player.fb_texture only when the profile shown is the local player's.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerProfileCtrl : MonoBehaviour {

	/// <summary>
	/// The table player being shown, found in OnGetPlayerProfile. ProfileActionCtrl reads its tpId
	/// as the gift target.
	/// </summary>
	public Player PlayerData;
	/// <summary>
	/// tpId of the profile shown. It is set before the request for another player, or inside
	/// OnGetOwnProfile for the local player.
	/// </summary>
	private string PlayerId;

	void Start () {
		if(GameManager.Instance.player.prefrences.soundOn) {
			transform.GetComponent<AudioSource>().enabled = true;
		}
		GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("PlayerProfilePanel"));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Panel:PlayerProfilePanel");
	}

	void OnGetOwnProfile () {
		// Unsubscribing first makes each request fill the panel once, even if later profile events
		// fire.
		GameManager.Instance.onGetProfileSuccess -= OnGetOwnProfile;

		// Unity's overloaded == reports a destroyed object as null. If the panel was closed before
		// the reply arrived, the handler stops here before touching its transform.
		if(this == null) {
			return;
		}
		PlayerId = GameManager.Instance.player.tpId;

		// Own profile offers avatar editing and hides the follow, chat and gift actions.
		transform.Find("ProfileInfo/EditAvatarBtn").gameObject.SetActive(true);
		transform.Find("ActionsContainer").gameObject.SetActive(false);

		List<string> bestHand = new List<string>();
		// bestHand is a comma-separated list, and null, the text "null" or empty all mean no best
		// hand. The first three items become the card sprite names.
		if(GameManager.Instance.player.bestHand != null && 
		   !GameManager.Instance.player.bestHand.Equals("null") && 
		   GameManager.Instance.player.bestHand != null && 
		   GameManager.Instance.player.bestHand.Length > 0) {
			string[] cards = GameManager.Instance.player.bestHand.Split(",".ToCharArray());
			for(int i=0; i<cards.Length; i++) {
				bestHand.Add(cards[i]);
			}
		}
		if(bestHand.Count > 0) {
			transform.Find("PlayerGameInfo/Card1Sprite").GetComponent<UISprite>().spriteName = bestHand[0];
			transform.Find("PlayerGameInfo/Card2Sprite").GetComponent<UISprite>().spriteName = bestHand[1];
			transform.Find("PlayerGameInfo/Card3Sprite").GetComponent<UISprite>().spriteName = bestHand[2];
		}
		else {
			// With no best hand, each slot shows the "Card" sprite.
			transform.Find("PlayerGameInfo/Card1Sprite").GetComponent<UISprite>().spriteName = "Card";
			transform.Find("PlayerGameInfo/Card2Sprite").GetComponent<UISprite>().spriteName = "Card";
			transform.Find("PlayerGameInfo/Card3Sprite").GetComponent<UISprite>().spriteName = "Card";
		}

		// Bundled avatar is applied first as the default. Resources.Load returns null when no
		// asset has that id, so the texture is cleared in that case.
		transform.Find("ProfileInfo/ProfileTexture").GetComponent<UITexture>().mainTexture = Resources.Load("Avatar/" + GameManager.Instance.player.avatarId) as Texture;
		// The Facebook picture is used only when fbId is present and avatarId is exactly "-1". For
		// example fbId set with avatarId "5" takes the first branch, parses 5 and keeps the
		// bundled texture. avatarId "1005" downloads from the app server instead.
		if(GameManager.Instance.player.fbId == null ||
		   GameManager.Instance.player.fbId.Equals("null") ||
		   !GameManager.Instance.player.avatarId.Equals("-1")) {
			int _avatarId = int.Parse(GameManager.Instance.player.avatarId);
			if(_avatarId > 1000) {
				StartCoroutine(GetOpponentS3PictureById(GameManager.Instance.player.avatarId));
			}
		}
		else {
			if(GameManager.Instance.player.fb_texture != null) {
				transform.Find("ProfileInfo/ProfileTexture").GetComponent<UITexture>().mainTexture = GameManager.Instance.player.fb_texture;
			}
			else {
				StartCoroutine(GetOpponentFbPictureById(GameManager.Instance.player.fbId));
			}
		}

		transform.Find("ProfileInfo/NameVAL").GetComponent<UILabel>().text = GameManager.Instance.player.name.ToUpper();
		// "{0:n0}" adds group separators and no decimals, for example 1234567 shows as 1,234,567
		// under an en-US culture.
		transform.Find("ProfileInfo/BalanceVal").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.chipsBal);
		transform.Find("ProfileInfo/LevelVal").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.level);
		transform.Find("PlayerGameInfo/BestPotVal").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.bestPot);
		transform.Find("PlayerGameInfo/HandPlayedValLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.handsPlayed);
		transform.Find("PlayerGameInfo/HandWonValLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.handsWon);

		// Stays 0 when either count is zero, which avoids dividing by zero. For example 7 won of
		// 20 gives 35 and shows "35%"; 1 of 3 gives 33.33, which rounds to 33.
		float handWinPer = 0;
		if(GameManager.Instance.player.handsPlayed > 0 &&
		   GameManager.Instance.player.handsWon > 0) {
			handWinPer = (((float)GameManager.Instance.player.handsWon / (float)GameManager.Instance.player.handsPlayed)*100.0f);
		}
		// Mathf.Round returns the even neighbour for .5 values, so 12.5 shows as 12.
		handWinPer = Mathf.Round(handWinPer);
		transform.Find("PlayerGameInfo/PercentValLabel").GetComponent<UILabel>().text = handWinPer.ToString()+"%";
		
		GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "SelfProfileOpened", 0);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LobbyScreen:LobbyActions:SelfProfileOpened");
	}

	/// <summary>
	/// The handler is attached before the request so a reply cannot be missed. The handler detaches
	/// itself.
	/// </summary>
	public void UpdateMyProfile () {
		GameManager.Instance.onGetProfileSuccess += OnGetOwnProfile;
		GameManager.Instance.GetPlayerProfile(GameManager.Instance.player.tpId);
	}

	/// <summary>
	/// Requests the default Facebook picture size. The image is cached in fb_texture only when
	/// PlayerId matches the local tpId, so another player's picture never replaces the local cache.
	/// </summary>
	IEnumerator GetOpponentFbPictureById(string fb_id) {
		string url = "http://graph.facebook.com/" + fb_id + "/picture";
		WWW www = new WWW(url);
		www.threadPriority = ThreadPriority.Normal;
        yield return www;
        if(string.IsNullOrEmpty(www.error)) {
        	Texture2D picture = www.texture;
        	transform.Find("ProfileInfo/ProfileTexture").GetComponent<UITexture>().mainTexture = picture;
        	if(GameManager.Instance.player.tpId.Equals(PlayerId)) {
        		GameManager.Instance.player.fb_texture = picture;
        	}
        }
        www.Dispose();
	}

	/// <summary>
	/// Same as the Facebook variant, but the picture comes from
	/// config.app_url/img/prof/&lt;id&gt;.jpg.
	/// </summary>
	IEnumerator GetOpponentS3PictureById (string id) {
		string url = GameManager.Instance.config.app_url+"/img/prof/"+id+".jpg";
        WWW www = new WWW(url);
        www.threadPriority = ThreadPriority.Normal;
        yield return www;
        if(string.IsNullOrEmpty(www.error)) {
        	Texture2D picture = www.texture;
        	transform.Find("ProfileInfo/ProfileTexture").GetComponent<UITexture>().mainTexture = picture;
        	if(GameManager.Instance.player.tpId.Equals(PlayerId)) {
        		GameManager.Instance.player.fb_texture = picture;
        	}
        }
        www.Dispose();
	}

	/// <summary>
	/// Same rendering as OnGetOwnProfile, but the data comes from the first entry in table.players
	/// whose tpId equals PlayerId.
	/// </summary>
	void OnGetPlayerProfile () {
		GameManager.Instance.onGetProfileSuccess -= OnGetPlayerProfile;

		if(this == null) {
			return;
		}
		foreach(Player _player in GameManager.Instance.table.players) {
			if(PlayerId.Equals(_player.tpId)) {
				PlayerData = _player;
				break;
			}
		}
		// Nothing is filled unless a table player was matched.
		if(PlayerData != null) {

			List<string> bestHand = new List<string>();
			if(PlayerData.bestHand != null && 
			   !PlayerData.bestHand.Equals("null") && 
			   PlayerData.bestHand.Length > 0) {
				string[] cards = PlayerData.bestHand.Split(",".ToCharArray());
				for(int i=0; i<cards.Length; i++) {
					bestHand.Add(cards[i]);
				}
			}
			if(bestHand.Count > 0) {
				transform.Find("PlayerGameInfo/Card1Sprite").GetComponent<UISprite>().spriteName = bestHand[0];
				transform.Find("PlayerGameInfo/Card2Sprite").GetComponent<UISprite>().spriteName = bestHand[1];
				transform.Find("PlayerGameInfo/Card3Sprite").GetComponent<UISprite>().spriteName = bestHand[2];
			}
			else {
				transform.Find("PlayerGameInfo/Card1Sprite").GetComponent<UISprite>().spriteName = "Card";
				transform.Find("PlayerGameInfo/Card2Sprite").GetComponent<UISprite>().spriteName = "Card";
				transform.Find("PlayerGameInfo/Card3Sprite").GetComponent<UISprite>().spriteName = "Card";
			}

			transform.Find("ProfileInfo/ProfileTexture").GetComponent<UITexture>().mainTexture = Resources.Load("Avatar/" + PlayerData.avatarId) as Texture;
			if(PlayerData.fbId == null ||
			   PlayerData.fbId.Equals("null") ||
			   !PlayerData.avatarId.Equals("-1")) {
			   	int _avatarId = int.Parse(PlayerData.avatarId);
				if(_avatarId > 1000) {
					StartCoroutine(GetOpponentS3PictureById(PlayerData.avatarId));
				}
			}
			else {
				if(PlayerData.fb_texture != null) {
					transform.Find("ProfileInfo/ProfileTexture").GetComponent<UITexture>().mainTexture = PlayerData.fb_texture;
				}
				else {
					StartCoroutine(GetOpponentFbPictureById(PlayerData.fbId));
				}
			}

			transform.Find("ProfileInfo/NameVAL").GetComponent<UILabel>().text = PlayerData.name.ToUpper();
			transform.Find("ProfileInfo/BalanceVal").GetComponent<UILabel>().text = string.Format("{0:n0}", PlayerData.chipsBal);
			transform.Find("ProfileInfo/LevelVal").GetComponent<UILabel>().text = string.Format("{0:n0}", PlayerData.level);
			transform.Find("PlayerGameInfo/BestPotVal").GetComponent<UILabel>().text = string.Format("{0:n0}", PlayerData.bestPot);
			transform.Find("PlayerGameInfo/HandPlayedValLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", PlayerData.handsPlayed);
			transform.Find("PlayerGameInfo/HandWonValLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", PlayerData.handsWon);

			float handWinPer = 0;
			if(PlayerData.handsPlayed > 0 &&
			   PlayerData.handsWon > 0) {
				handWinPer = (((float)PlayerData.handsWon / (float)PlayerData.handsPlayed)*100.0f);
			}
			handWinPer = Mathf.Round(handWinPer);
			transform.Find("PlayerGameInfo/PercentValLabel").GetComponent<UILabel>().text = handWinPer.ToString()+"%";

			// Opening one's own profile from the table hides the actions. For another player it
			// shows chat and gift, and logs an analytics event that includes that player's tpId.
			if(PlayerData.tpId.Equals(GameManager.Instance.player.tpId)) {
				transform.Find("ActionsContainer").gameObject.SetActive(false);
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen", "TableActions", "SelfProfileOpened", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:SelfProfileOpened");
			} else {
				transform.Find("ActionsContainer").gameObject.SetActive(true);
				GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen", "TableActions", PlayerData.tpId+" ProfileOpened", 0);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:"+PlayerData.tpId+" ProfileOpened");

				transform.Find("ActionsContainer/SendMsgBtn").gameObject.SetActive(true);
				transform.Find("ActionsContainer/GiftBtn").gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// PlayerId is stored before subscribing because OnGetPlayerProfile and the coroutines read it.
	/// </summary>
	public void UpdatePlayerProfile (string player_id) {
		PlayerId = player_id;
		GameManager.Instance.onGetProfileSuccess += OnGetPlayerProfile;
		GameManager.Instance.GetPlayerProfile(player_id);
	}

	/// <summary>
	/// The parent's name decides whether the lobby or the table screen is logged as current again
	/// before the panel is destroyed.
	/// </summary>
	void OnCloseAnimCompletion () {
		if(transform.parent.name == "LobbyScreen(Clone)") {
			GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("LobbyScreen"));
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:LobbyScreen");
		} else {
			GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("TableScreen"));
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:TableScreen");
		}
		Destroy(gameObject);
	}
}
