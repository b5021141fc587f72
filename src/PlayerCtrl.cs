/*
 * Drives one seat on the card table by binding a Player record to the seat's UI, switching among
 * the blind, seen and pack panels, and showing timers, cards, gifts, crowns and win effects. A
 * player is bound with AssignSeatToPlayer. Turn and round events then drive the seat through
 * ToogleOnTurn, GameTurnStart, the side-show handlers, UpdateSeatOnTurnOver and OnNewRoundStart,
 * and DeassignSeatToPlayer frees it. Most handlers begin with UpdateState, which turns
 * PlayerData.state and isSeen into the currentState key that their switches read. For the local
 * player's seat the same calls also drive the shared GameControl buttons found two levels up,
 * beside the GameplayManager. Profile pictures come from bundled resources or from coroutines that
 * download them, cache the texture on PlayerData and redraw.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Every lookup is a path string passed to transform.Find, under this seat's PlayingState and
/// EmptyState children or its grandparent's GameControl and Table children, so a renamed child
/// fails only when the matching call runs.
/// </summary>
public class PlayerCtrl : MonoBehaviour
{
		/// <summary>
		/// Null while the seat is empty. OnClick, OnGetGift, AddWinAnimation,
		/// AddSideShowWinAnimation and the picture downloads check for null, while most other
		/// public methods read it directly and need a bound player.
		/// </summary>
		public Player PlayerData;
		/// <summary>
		/// Chip prefab spawned by AddSpinChip; while it is unassigned the chip sequence spawns
		/// nothing and MovingAnimCounter stays as it is.
		/// </summary>
		public GameObject MovingAnimPrefab;
		/// <summary>
		/// Counts chips spawned in the current deduct sequence and wraps to 0 on the fifth, which
		/// is what OnSpinAnimCompleted tests before starting the pot animation.
		/// </summary>
		public int MovingAnimCounter;
		public float WaitTime;
		/// <summary>
		/// Timer value set to 1 when a turn starts, to the table's ssturn_time for a blind
		/// side-show requester, and to the blind timer's fill amount when a player turns seen
		/// mid-turn; it is public, so it can be read or changed outside this class.
		/// </summary>
		public float TimerVal = 1.0f;
		/// <summary>
		/// Threshold compared with 0.5 in Update; starting it at 0.5 on Fast tables meets the test
		/// at once, while at 1.0 the sound waits until the value has been brought down to 0.5 or
		/// below.
		/// </summary>
		public float TimerValForSound = 1.0f;
		/// <summary>
		/// Armed by ToogleOnTurn on the local player's turn and cleared by Update when the sound
		/// plays, so each arming gives at most one timer sound.
		/// </summary>
		private bool PlayTimerSound = false;
		/// <summary>
		/// Button tints read once in Start and written back when a button is no longer greyed out
		/// for an unavailable action or bet limit.
		/// </summary>
		private Color SideShowBtnDefaultColor;
		private Color IncreaseBtnDefaultColor;
		private Color DecreaseBtnDefaultColor;
		/// <summary>
		/// Display key derived by UpdateState, one of blind, seen, pack, TimedOut or Idle; the
		/// switches below match these exact strings, mixed case included.
		/// </summary>
		private string currentState = "blind";

		void Start ()
		{
				// Fast tables start the sound threshold low enough that Update plays the timer
				// sound in the first frame after the local turn starts.
				if (GameManager.Instance.table.variation.Equals ("Fast")) {
						TimerValForSound = 0.5f;
				}
				// In the Joker variation the first card in both the static and the back card
				// stacks shows the Joker texture loaded from Resources.
				if (GameManager.Instance.table.variation == "Joker") {
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/StaticCardCont/CardTexture1").GetComponent<UITexture> ().mainTexture = Resources.Load ("Cards/Joker") as Texture;
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture1").GetComponent<UITexture> ().mainTexture = Resources.Load ("Cards/Joker") as Texture;
				}
				// The colours are read here, before any handler greys the buttons, so later
				// restores return them to their scene colours.
				SideShowBtnDefaultColor = transform.parent.parent.Find ("GameControl/SideShowBtn/Background").GetComponent<UISprite> ().color;
				IncreaseBtnDefaultColor = transform.parent.parent.Find ("GameControl/IncreaseBtn/Background").GetComponent<UISprite> ().color;
				DecreaseBtnDefaultColor = transform.parent.parent.Find ("GameControl/DecreaseBtn/Background").GetComponent<UISprite> ().color;
		}

		void Update ()
		{
				// The flag is cleared before the sound is requested from GameplayManager, so the
				// next frame does not play it again.
				if (PlayTimerSound && TimerValForSound <= 0.5f) {
						PlayTimerSound = false;
						transform.parent.parent.GetComponent<GameplayManager> ().PlaySound ("timer");
				}
		}

		void OnClick ()
		{
				// An occupied seat opens that player's profile panel by tpId; an empty seat asks
				// GameManager for an invite link and opens the invite panel.
				if (PlayerData != null) {
						transform.parent.parent.GetComponent<GameplayManager> ().AddPlayerProfilePanel (PlayerData.tpId);
				} else {
						GameManager.Instance.InGameInviteUrl ();
						transform.parent.parent.GetComponent<GameplayManager> ().ShowInvitePanel ();
				}
		}

		/// <summary>
		/// Maps the record to a display key in priority order: Packed, TimedOut and Idle win over
		/// isSeen, so a packed player who had seen cards maps to pack, and only an active player
		/// reaches seen or blind. An unmatched state with isSeen false ends as blind. It also
		/// destroys any WinAnimation child, so every handler that refreshes state ends a running
		/// win effect.
		/// </summary>
		private void UpdateState ()
		{
				RemoveWinAnimation ();
				if (PlayerData.state.Equals ("Packed")) {
						currentState = "pack";
				} else if (PlayerData.state.Equals ("TimedOut")) {
						currentState = "TimedOut";
				} else if (PlayerData.state.Equals ("Idle")) {
						currentState = "Idle";
				} else if (PlayerData.isSeen) {
						currentState = "seen";
				} else {
						currentState = "blind";
				}
		}

		/// <summary>
		/// Shows a newly received gift by storing the id, hiding the placeholder icon in all three
		/// panels, writing the id as the sprite name in each and activating the gift sprite only in
		/// the panel for the current state. TimedOut shares the pack panel and Idle the blind
		/// panel, as in ToggleState. The id is used as given here; the checks for 0, null or long
		/// ids are only in ToggleState.
		/// </summary>
		public void OnGetGift (string id)
		{
				// An empty seat ignores gifts.
				if (PlayerData == null) {
						return;
				}
				PlayerData.currentGift = id;
				UpdateState ();
				transform.Find ("PlayingState/BlindState/GiftIcon").gameObject.SetActive (false);
				transform.Find ("PlayingState/PackState/GiftIcon").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/GiftIcon").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/GiftSprite").GetComponent<UISprite> ().spriteName = PlayerData.currentGift;
				transform.Find ("PlayingState/PackState/GiftSprite").GetComponent<UISprite> ().spriteName = PlayerData.currentGift;
				transform.Find ("PlayingState/SeenState/GiftSprite").GetComponent<UISprite> ().spriteName = PlayerData.currentGift;
				switch (currentState) {
				case "blind":
						transform.Find ("PlayingState/BlindState/GiftSprite").gameObject.SetActive (true);
						break;
				case "pack":
						transform.Find ("PlayingState/PackState/GiftSprite").gameObject.SetActive (true);
						break;
				case "TimedOut":
						transform.Find ("PlayingState/PackState/GiftSprite").gameObject.SetActive (true);
						break;
				case "seen":
						transform.Find ("PlayingState/SeenState/GiftSprite").gameObject.SetActive (true);
						break;
				case "Idle":
						transform.Find ("PlayingState/BlindState/GiftSprite").gameObject.SetActive (true);
						break;
				default:
						break;
				}
		}

		/// <summary>
		/// Adds state captions at the start of a game turn without hiding anything. The local
		/// player while blind gets the see-cards button instead of a BLIND caption, a seen local
		/// player gets nothing, and TimedOut matches no case.
		/// </summary>
		public void GameTurnStart ()
		{
				UpdateState ();
				switch (currentState) {
				case "Idle":
						transform.Find ("PlayingState/BlindState/BlindTxtBase").gameObject.SetActive (true);
						transform.Find ("PlayingState/BlindState/StateLabel").gameObject.SetActive (true);
						transform.Find ("PlayingState/BlindState/StateLabel").GetComponent<UILabel> ().text = "WAIT";
						break;
				case "blind":
						if (PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
								transform.Find ("PlayingState/BlindState/SeeCardBtn").gameObject.SetActive (true);
						} else {
								transform.Find ("PlayingState/BlindState/BlindTxtBase").gameObject.SetActive (true);
								transform.Find ("PlayingState/BlindState/StateLabel").gameObject.SetActive (true);
								transform.Find ("PlayingState/BlindState/StateLabel").GetComponent<UILabel> ().text = "BLIND";
						}
						break;
				case "pack":
						transform.Find ("PlayingState/PackState/StateLabel").gameObject.SetActive (true);
						transform.Find ("PlayingState/PackState/PackTxtBase").gameObject.SetActive (true);
						break;
				case "seen":
						if (!PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
								transform.Find ("PlayingState/SeenState/StateLabel").gameObject.SetActive (true);
								transform.Find ("PlayingState/SeenState/SeenTxtBase").gameObject.SetActive (true);
						}
						break;
				default:
						break;
				}
		}

		/// <summary>
		/// Binds a player to the seat. The record is stored first because UpdateProfiledDetail and
		/// ToggleState both read PlayerData.
		/// </summary>
		public void AssignSeatToPlayer (Player p)
		{
				PlayerData = p;
				transform.Find ("EmptyState").gameObject.SetActive (false);
				transform.Find ("PlayingState").gameObject.SetActive (true);
				// Effect lifetimes are multiplied by the orthographic size of the object named
				// Camera, so a size of 1.5 turns a lifetime of 1 into 1.5. DeassignSeatToPlayer
				// puts them back to 1, so a seat freed and then reassigned scales from 1 again.
				float mainCameraSize = GameObject.Find ("Camera").GetComponent<Camera> ().orthographicSize;
				transform.Find ("PlayingState/SeenState/SeenEffect").GetComponent<ParticleSystem> ().startLifetime *= mainCameraSize;
				transform.Find ("PlayingState/SeenState/SideShowEffect").GetComponent<ParticleSystem> ().startLifetime *= mainCameraSize;
				transform.Find ("PlayingState/BlindState/BlindEffect").GetComponent<ParticleSystem> ().startLifetime *= mainCameraSize;
				transform.Find ("PlayingState/BlindState/SideShowEffect").GetComponent<ParticleSystem> ().startLifetime *= mainCameraSize;
				transform.Find ("PlayingState/SeenState/SeenEffect/dots").GetComponent<ParticleSystem> ().startLifetime *= mainCameraSize;
				transform.Find ("PlayingState/SeenState/SideShowEffect/dots").GetComponent<ParticleSystem> ().startLifetime *= mainCameraSize;
				transform.Find ("PlayingState/BlindState/BlindEffect/dots").GetComponent<ParticleSystem> ().startLifetime *= mainCameraSize;
				transform.Find ("PlayingState/BlindState/SideShowEffect/dots").GetComponent<ParticleSystem> ().startLifetime *= mainCameraSize;
				// Name and picture are written before ToggleState chooses the visible panel and
				// gift display.
				UpdateProfiledDetail ();
				ToggleState ();
		}

		/// <summary>
		/// Turns the seat's cards face up: the static stack is hidden, the back stack shown and the
		/// three FrontCardCont sprites set from cards 0 to 2. It needs at least three entries in
		/// PlayerData.cards; a card of * shows the Joker sprite, and any other string is used
		/// directly as the sprite name.
		/// </summary>
		public void ShowFrontCards ()
		{
				// Packed, idle and timed-out players show no faces.
				if (PlayerData.state.Equals ("Packed") || PlayerData.state.Equals ("Idle") || PlayerData.state.Equals ("TimedOut")) {
						return;
				}
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/StaticCardCont").gameObject.SetActive (false);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont").gameObject.SetActive (true);
				if (PlayerData.cards [0].Equals ("*")) {
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite1").GetComponent<UISprite> ().spriteName = "Joker";
				} else {
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite1").GetComponent<UISprite> ().spriteName = PlayerData.cards [0];
				}
				if (PlayerData.cards [1].Equals ("*")) {
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite2").GetComponent<UISprite> ().spriteName = "Joker";
				} else {
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite2").GetComponent<UISprite> ().spriteName = PlayerData.cards [1];
				}
				if (PlayerData.cards [2].Equals ("*")) {
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite3").GetComponent<UISprite> ().spriteName = "Joker";
				} else {
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite3").GetComponent<UISprite> ().spriteName = PlayerData.cards [2];
				}
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont").gameObject.SetActive (true);
		}

		/// <summary>
		/// Returns the card area to the face-down static stack and makes it visible; it does not
		/// read PlayerData, so it also works on an empty seat.
		/// </summary>
		public void ShowBackCards ()
		{
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont").gameObject.SetActive (false);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont").gameObject.SetActive (false);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/StaticCardCont").gameObject.SetActive (true);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard").gameObject.SetActive (true);
		}

		/// <summary>
		/// Puts the seat back to its empty look. PlayerData.tpId is read first, so a bound player
		/// is required. For the local player the see-cards button is hidden and the shared controls
		/// are reset to show the blind button before GameControl itself is hidden.
		/// </summary>
		public void DeassignSeatToPlayer ()
		{
				RemoveWinAnimation ();
				if (PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
						transform.Find ("PlayingState/BlindState/SeeCardBtn").gameObject.SetActive (false);
						transform.parent.parent.Find ("GameControl/ChaalBtn").gameObject.SetActive (false);
						transform.parent.parent.Find ("GameControl/BlindBtn").gameObject.SetActive (true);
						transform.parent.parent.Find ("GameControl/ShowBtn").gameObject.SetActive (false);
						transform.parent.parent.Find ("GameControl/SideShowBtn").gameObject.SetActive (false);
						transform.parent.parent.Find ("GameControl").gameObject.SetActive (false);
				}
				// Lifetimes return to 1 so the next multiplication in AssignSeatToPlayer starts
				// from 1.
				transform.Find ("PlayingState/SeenState/SeenEffect").GetComponent<ParticleSystem> ().startLifetime = 1f;
				transform.Find ("PlayingState/SeenState/SideShowEffect").GetComponent<ParticleSystem> ().startLifetime = 1f;
				transform.Find ("PlayingState/BlindState/BlindEffect").GetComponent<ParticleSystem> ().startLifetime = 1f;
				transform.Find ("PlayingState/BlindState/SideShowEffect").GetComponent<ParticleSystem> ().startLifetime = 1f;
				transform.Find ("PlayingState/SeenState/SeenEffect/dots").GetComponent<ParticleSystem> ().startLifetime = 1f;
				transform.Find ("PlayingState/SeenState/SideShowEffect/dots").GetComponent<ParticleSystem> ().startLifetime = 1f;
				transform.Find ("PlayingState/BlindState/BlindEffect/dots").GetComponent<ParticleSystem> ().startLifetime = 1f;
				transform.Find ("PlayingState/BlindState/SideShowEffect/dots").GetComponent<ParticleSystem> ().startLifetime = 1f;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont").gameObject.SetActive (false);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont").gameObject.SetActive (false);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/StaticCardCont").gameObject.SetActive (true);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard").gameObject.SetActive (false);
				// Labels are blanked and every panel child goes back to its default: gift icon
				// shown, while gift sprite, crown, timer and effects are hidden.
				transform.Find ("PlayingState/ProfileDetail/ChipsVal").GetComponent<UILabel> ().text = string.Empty;
				transform.Find ("PlayingState/SeenState/PlayerName").GetComponent<UILabel> ().text = string.Empty;
				transform.Find ("PlayingState/SeenState/SeenEffect").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/StateLabel").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/SeenTxtBase").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/GiftSprite").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/Crown").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/GiftIcon").gameObject.SetActive (true);
				transform.Find ("PlayingState/SeenState/TimerSprite").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/SideShowEffect").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/PlayerName").GetComponent<UILabel> ().text = string.Empty;
				transform.Find ("PlayingState/BlindState/BlindEffect").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/BlindTxtBase").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/StateLabel").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/GiftSprite").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/Crown").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/GiftIcon").gameObject.SetActive (true);
				transform.Find ("PlayingState/BlindState/TimerSprite").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/SideShowEffect").gameObject.SetActive (false);
				transform.Find ("PlayingState/PackState/PlayerName").GetComponent<UILabel> ().text = string.Empty;
				transform.Find ("PlayingState/PackState/GiftSprite").gameObject.SetActive (false);
				transform.Find ("PlayingState/PackState/StateLabel").gameObject.SetActive (false);
				transform.Find ("PlayingState/PackState/PackTxtBase").gameObject.SetActive (false);
				transform.Find ("PlayingState/PackState/Crown").gameObject.SetActive (false);
				transform.Find ("PlayingState/PackState/GiftIcon").gameObject.SetActive (true);
				// Panels are switched off and EmptyState switched on; PlayerData is cleared last,
				// after its tpId served the local-player check.
				transform.Find ("PlayingState/SeenState").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState").gameObject.SetActive (false);
				transform.Find ("PlayingState/PackState").gameObject.SetActive (false);
				transform.Find ("EmptyState").gameObject.SetActive (true);
				transform.Find ("PlayingState").gameObject.SetActive (false);
				PlayerData = null;
		}

		/// <summary>
		/// Chooses the picture source from avatarId and fbId, and int.Parse throws if avatarId is
		/// not an integer. Ids 1 to 10 load the bundled texture Avatar/&lt;id&gt; into all three
		/// panels. Without an fbId, meaning null or the text null, ids above 1000 use the cached
		/// fb_texture or start a download from the app server, and other ids keep what is set. With
		/// an fbId, ids 1 to 10 stop here; otherwise the cached texture is applied or downloaded by
		/// fbId.
		/// </summary>
		void UpdateProfilePic ()
		{
				if (PlayerData == null) {
						return;
				}
				if (int.Parse (PlayerData.avatarId) > 0 && int.Parse (PlayerData.avatarId) <= 10) {
						transform.Find ("PlayingState/SeenState/PlayerProfileImage").GetComponent<UITexture> ().mainTexture = Resources.Load ("Avatar/" + PlayerData.avatarId) as Texture;
						transform.Find ("PlayingState/BlindState/PlayerProfileImage").GetComponent<UITexture> ().mainTexture = Resources.Load ("Avatar/" + PlayerData.avatarId) as Texture;
						transform.Find ("PlayingState/PackState/PlayerProfileImage").GetComponent<UITexture> ().mainTexture = Resources.Load ("Avatar/" + PlayerData.avatarId) as Texture;
				}
				// Example: avatarId 1500, fbId null and no cached texture start
				// GetOpponentS3PictureById("1500"). On success it stores fb_texture and calls this
				// method again, which now takes the cached branch and applies it, so the second
				// pass ends without another download.
				if (PlayerData.fbId == null || PlayerData.fbId.Equals ("null")) {
						int intavatarId = int.Parse (PlayerData.avatarId);
						if (intavatarId > 1000) {
								if (PlayerData.fb_texture != null) {
										transform.Find ("PlayingState/SeenState/PlayerProfileImage").GetComponent<UITexture> ().mainTexture = PlayerData.fb_texture;
										transform.Find ("PlayingState/BlindState/PlayerProfileImage").GetComponent<UITexture> ().mainTexture = PlayerData.fb_texture;
										transform.Find ("PlayingState/PackState/PlayerProfileImage").GetComponent<UITexture> ().mainTexture = PlayerData.fb_texture;
								} else {
										StartCoroutine (GetOpponentS3PictureById (PlayerData.avatarId));
								}
						}
				} else {
						if (int.Parse (PlayerData.avatarId) >= 1 && int.Parse (PlayerData.avatarId) <= 10) {
								return;
						}
						// The local player's texture is copied from GameManager's player record
						// rather than downloaded; if that one is null as well, the download below
						// still starts.
						if (PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
								PlayerData.fb_texture = GameManager.Instance.player.fb_texture;
						}
						if (PlayerData.fb_texture != null) {
								transform.Find ("PlayingState/SeenState/PlayerProfileImage").GetComponent<UITexture> ().mainTexture = PlayerData.fb_texture;
								transform.Find ("PlayingState/BlindState/PlayerProfileImage").GetComponent<UITexture> ().mainTexture = PlayerData.fb_texture;
								transform.Find ("PlayingState/PackState/PlayerProfileImage").GetComponent<UITexture> ().mainTexture = PlayerData.fb_texture;
						} else {
								StartCoroutine (GetOpponentFbPictureById (PlayerData.fbId));
						}
				}
		}

		/// <summary>
		/// Writes the upper-cased name into all three panels. The verified icon appears only for
		/// one exact hard-coded name string and never on the local player's own seat. The method
		/// ends by refreshing the picture.
		/// </summary>
		void UpdateProfiledDetail ()
		{
				if (PlayerData.name.Equals ("[ffe400]Jane Example[-]") && !PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
						transform.Find ("PlayingState/ProfileDetail/VerifiedIcon").gameObject.SetActive (true);
				} else {
						transform.Find ("PlayingState/ProfileDetail/VerifiedIcon").gameObject.SetActive (false);
				}
				transform.Find ("PlayingState/SeenState/PlayerName").GetComponent<UILabel> ().text = PlayerData.name.ToUpper ();
				transform.Find ("PlayingState/BlindState/PlayerName").GetComponent<UILabel> ().text = PlayerData.name.ToUpper ();
				transform.Find ("PlayingState/PackState/PlayerName").GetComponent<UILabel> ().text = PlayerData.name.ToUpper ();
				UpdateProfilePic ();
		}

		/// <summary>
		/// Downloads a picture by fbId with the WWW class and yields until the request completes.
		/// The texture is kept only when there was no error and the seat still holds a player with
		/// the same fbId, because the seat can be freed or reassigned during the wait;
		/// UpdateProfilePic then applies it from the cache. The request is disposed whether or not
		/// the texture was used.
		/// </summary>
		IEnumerator GetOpponentFbPictureById (string fb_id)
		{
				string url = "http://graph.facebook.com/" + fb_id + "/picture";
				WWW www = new WWW (url);
				www.threadPriority = ThreadPriority.Normal;
				yield return www;
				if (string.IsNullOrEmpty (www.error) && PlayerData != null && fb_id.Equals (PlayerData.fbId)) {
						PlayerData.fb_texture = www.texture;
						UpdateProfilePic ();
				}
				www.Dispose ();
		}

		/// <summary>
		/// Same flow for custom avatar pictures, fetched from the configured app_url under
		/// /img/prof with the avatarId as the .jpg file name; the result is matched against
		/// avatarId instead of fbId.
		/// </summary>
		IEnumerator GetOpponentS3PictureById (string id)
		{
				string url = GameManager.Instance.config.app_url + "/img/prof/" + id + ".jpg";
				WWW www = new WWW (url);
				www.threadPriority = ThreadPriority.Normal;
				yield return www;
				if (string.IsNullOrEmpty (www.error) && PlayerData != null && id.Equals (PlayerData.avatarId)) {
						PlayerData.fb_texture = www.texture;
						UpdateProfilePic ();
				}
				www.Dispose ();
		}

		/// <summary>
		/// Ends the turn on this seat. Both timer animations are stopped, the turn effects,
		/// captions and side-show effects in the blind and seen panels are hidden, and the shared
		/// GameControl is hidden whichever seat this is. Card faces are shown when the player holds
		/// cards, and AddWinAnimation runs one second later.
		/// </summary>
		public void UpdateSeatOnTurnOver ()
		{
				UpdateState ();
				transform.Find ("PlayingState/BlindState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (false);
				transform.Find ("PlayingState/BlindState/BlindEffect").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/TimerSprite").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/BlindTxtBase").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/SideShowEffect").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState/StateLabel").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (false);
				transform.Find ("PlayingState/SeenState/SeenEffect").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/TimerSprite").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/SeenTxtBase").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/StateLabel").gameObject.SetActive (false);
				transform.Find ("PlayingState/SeenState/SideShowEffect").gameObject.SetActive (false);
				if (PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
						transform.Find ("PlayingState/BlindState/SeeCardBtn").gameObject.SetActive (false);
				}
				transform.parent.parent.Find ("GameControl").gameObject.SetActive (false);
				// ShowFrontCards reads three entries, so a non-empty card list must hold at least
				// three.
				if (PlayerData.cards.Count > 0) {
						ShowFrontCards ();
				}
				Invoke ("AddWinAnimation", 1f);
		}

		/// <summary>
		/// Adds a reduced copy of the GameplayManager win prefab with its rays and particle system
		/// switched off. The name SideShowWinAnimation lets RemoveSideShowWinAnimation find and
		/// destroy it four seconds later; RemoveWinAnimation searches for a different name and
		/// leaves it alone.
		/// </summary>
		public void AddSideShowWinAnimation ()
		{
				if (PlayerData == null) {
						return;
				}
				GameObject WinAnimationParticle = NGUITools.AddChild (this.gameObject, transform.parent.parent.GetComponent<GameplayManager> ().WinAnimationPrefab);
				WinAnimationParticle.transform.Find ("WhiteRay").gameObject.SetActive (false);
				WinAnimationParticle.transform.Find ("YellowRay").gameObject.SetActive (false);
				WinAnimationParticle.transform.Find ("Particle System").gameObject.SetActive (false);
				WinAnimationParticle.name = "SideShowWinAnimation";
				Invoke ("RemoveSideShowWinAnimation", 4f);
		}

		/// <summary>
		/// Runs one second after UpdateSeatOnTurnOver and does nothing once the seat is empty. For
		/// a round winner it schedules the crowns 0.2 seconds later and posts the dealer game-over
		/// chat with %NAME replaced by the player's name, unless this tpId equals the game-over
		/// winner_id. It then adds the full prefab named WinAnimation and schedules its removal
		/// after four seconds. For every other player it hides the crowns in all three panels.
		/// </summary>
		void AddWinAnimation ()
		{
				if (PlayerData == null) {
						return;
				}
				if (PlayerData.IsRoundWinner) {
						Invoke ("ShowCrownAfterAnimDelay", 0.2f);
						if (PlayerData.tpId.Equals (GameManager.Instance.table.gameOverData.winner_id)) {
								Debug.Log ("Nothin got do");
						} else {
								transform.parent.parent.GetComponent<GameplayManager> ().AddDealerChat (GameManager.Instance.DealerChatMessages.GameOver.Replace ("%NAME", PlayerData.name), 0);
						}
						GameObject WinAnimationParticle = NGUITools.AddChild (this.gameObject, transform.parent.parent.GetComponent<GameplayManager> ().WinAnimationPrefab);
						WinAnimationParticle.name = "WinAnimation";
						Invoke ("RemoveWinAnimation", 4f);
				} else {
						transform.Find ("PlayingState/SeenState/Crown").gameObject.SetActive (false);
						transform.Find ("PlayingState/BlindState/Crown").gameObject.SetActive (false);
						transform.Find ("PlayingState/PackState/Crown").gameObject.SetActive (false);
				}
		}

		/// <summary>
		/// Destroys the direct child named WinAnimation if there is one. transform.Find returns
		/// only the first match, so each call removes at most one copy, and Destroy takes effect at
		/// the end of the frame.
		/// </summary>
		public void RemoveWinAnimation ()
		{
				if (transform.Find ("WinAnimation")) {
						Destroy (transform.Find ("WinAnimation").gameObject);
				}
		}

		/// <summary>
		/// Invoked four seconds after AddSideShowWinAnimation and removes the child it named.
		/// </summary>
		private void RemoveSideShowWinAnimation ()
		{
				if (transform.Find ("SideShowWinAnimation")) {
						Destroy (transform.Find ("SideShowWinAnimation").gameObject);
				}
		}

		/// <summary>
		/// Invoked 0.2 seconds after a win; the crown is shown in all three panels so it is visible
		/// whichever one is active.
		/// </summary>
		private void ShowCrownAfterAnimDelay ()
		{
				transform.Find ("PlayingState/SeenState/Crown").gameObject.SetActive (true);
				transform.Find ("PlayingState/BlindState/Crown").gameObject.SetActive (true);
				transform.Find ("PlayingState/PackState/Crown").gameObject.SetActive (true);
		}

		/// <summary>
		/// Resets the seat for a new round and needs a bound player. It writes back to the shared
		/// record, setting isSeen false and state Idle, so the next UpdateState yields Idle. Every
		/// card and pack tween is then reset and re-enabled, the outer back cards are fanned, the
		/// card area hidden, the chip label blanked and only the blind panel left visible. Finally
		/// the current chipsBal is stored as RoundStartChips.
		/// </summary>
		public void OnNewRoundStart ()
		{
				RemoveWinAnimation ();
				PlayerData.isSeen = false;
				PlayerData.state = "Idle";
				// Scales go back to 1 before the tweens are reset, undoing scale left by the
				// PackState TweenScale and any change to the card area's scale.
				transform.Find ("PlayingState/PackState").localScale = new Vector3 (1, 1, 1);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard").localScale = new Vector3 (1, 1, 1);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture1").GetComponent<TweenPosition> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture3").GetComponent<TweenPosition> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture1").GetComponent<TweenRotation> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture2").GetComponent<TweenRotation> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture3").GetComponent<TweenRotation> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture1").GetComponent<TweenRotation2> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture3").GetComponent<TweenRotation2> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite1").GetComponent<TweenPosition> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite2").GetComponent<TweenPosition> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite3").GetComponent<TweenPosition> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite1").GetComponent<TweenRotation> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite2").GetComponent<TweenRotation> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite3").GetComponent<TweenRotation> ().Reset ();
				transform.Find ("PlayingState/PackState").GetComponent<TweenScale> ().Reset ();
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont").gameObject.SetActive (false);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont").gameObject.SetActive (false);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture1").GetComponent<TweenPosition> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture3").GetComponent<TweenPosition> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture1").GetComponent<TweenRotation> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture2").GetComponent<TweenRotation> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture3").GetComponent<TweenRotation> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture1").GetComponent<TweenRotation2> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture3").GetComponent<TweenRotation2> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite1").GetComponent<TweenPosition> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite2").GetComponent<TweenPosition> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite3").GetComponent<TweenPosition> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite1").GetComponent<TweenRotation> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite2").GetComponent<TweenRotation> ().enabled = true;
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont/CardSprite3").GetComponent<TweenRotation> ().enabled = true;
				transform.Find ("PlayingState/PackState").GetComponent<TweenScale> ().enabled = true;
				// eulerAngles sets the world rotation; z angles of 25 and -25 tilt the first and
				// third back cards in opposite directions around the middle card.
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture1").gameObject.transform.eulerAngles = new Vector3 (0, 0, 25);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont/CardTexture3").gameObject.transform.eulerAngles = new Vector3 (0, 0, -25);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard/StaticCardCont").gameObject.SetActive (true);
				transform.Find ("PlayingState/ProfileDetail/PlayingCard").gameObject.SetActive (false);
				transform.Find ("PlayingState/ProfileDetail/ChipsVal").GetComponent<UILabel> ().text = string.Empty;
				transform.Find ("PlayingState/SeenState").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState").gameObject.SetActive (true);
				transform.Find ("PlayingState/PackState").gameObject.SetActive (false);
				if (PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
						transform.Find ("PlayingState/BlindState/SeeCardBtn").gameObject.SetActive (false);
				}
				PlayerData.RoundStartChips = PlayerData.chipsBal;
		}

		/// <summary>
		/// Ends a side-show by swapping the side-show effect back to the blind or seen effect; for
		/// the requesting player it also stops and hides that panel's timer. Seats in the pack,
		/// TimedOut or Idle state are left as they are.
		/// </summary>
		public void OnSideShowDecline (bool isRequestPlayer)
		{
				UpdateState ();
				switch (currentState) {
				case "blind":
						transform.Find ("PlayingState/BlindState/BlindEffect").gameObject.SetActive (true);
						transform.Find ("PlayingState/BlindState/SideShowEffect").gameObject.SetActive (false);
						if (isRequestPlayer) {
								transform.Find ("PlayingState/BlindState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (false);
								transform.Find ("PlayingState/BlindState/TimerSprite").gameObject.SetActive (false);
						}
						break;
				case "seen":
						transform.Find ("PlayingState/SeenState/SeenEffect").gameObject.SetActive (true);
						transform.Find ("PlayingState/SeenState/SideShowEffect").gameObject.SetActive (false);
						if (isRequestPlayer) {
								transform.Find ("PlayingState/SeenState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (false);
								transform.Find ("PlayingState/SeenState/TimerSprite").gameObject.SetActive (false);
						}
						break;
				default:
						break;
				}
		}

		/// <summary>
		/// Applies the same visual reset as OnSideShowDecline. The losing player's record is then
		/// set to Packed and ToggleState redraws the seat, which leaves the pack panel as the
		/// visible one.
		/// </summary>
		public void OnSideShowAccept (bool isRequestPlayer, bool isLooser)
		{
				UpdateState ();
				switch (currentState) {
				case "blind":
						transform.Find ("PlayingState/BlindState/BlindEffect").gameObject.SetActive (true);
						transform.Find ("PlayingState/BlindState/SideShowEffect").gameObject.SetActive (false);
						if (isRequestPlayer) {
								transform.Find ("PlayingState/BlindState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (false);
								transform.Find ("PlayingState/BlindState/TimerSprite").gameObject.SetActive (false);
						}
						break;
				case "seen":
						transform.Find ("PlayingState/SeenState/SeenEffect").gameObject.SetActive (true);
						transform.Find ("PlayingState/SeenState/SideShowEffect").gameObject.SetActive (false);
						if (isRequestPlayer) {
								transform.Find ("PlayingState/SeenState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (false);
								transform.Find ("PlayingState/SeenState/TimerSprite").gameObject.SetActive (false);
						}
						break;
				default:
						break;
				}
				if (isLooser) {
						PlayerData.state = "Packed";
						ToggleState ();
				}
		}

		/// <summary>
		/// Marks a side-show on this seat by swapping in the side-show effect. For the requesting
		/// player the timer is stopped, given a new TimerVal and started again: the table's
		/// ssturn_time in the blind panel, 1 in the seen panel. Deactivating and reactivating the
		/// timer object runs its disable and enable callbacks again.
		/// </summary>
		public void OnSideShowRequest (bool isRequestPlayer)
		{
				UpdateState ();
				switch (currentState) {
				case "blind":
						transform.Find ("PlayingState/BlindState/BlindEffect").gameObject.SetActive (false);
						transform.Find ("PlayingState/BlindState/SideShowEffect").gameObject.SetActive (true);
						if (isRequestPlayer) {
								transform.Find ("PlayingState/BlindState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (false);
								transform.Find ("PlayingState/BlindState/TimerSprite").gameObject.SetActive (false);
								TimerVal = GameManager.Instance.table.ssturn_time;
								transform.Find ("PlayingState/BlindState/TimerSprite").gameObject.SetActive (true);
								transform.Find ("PlayingState/BlindState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (true);
						}
						break;
				case "seen":
						transform.Find ("PlayingState/SeenState/SeenEffect").gameObject.SetActive (false);
						transform.Find ("PlayingState/SeenState/SideShowEffect").gameObject.SetActive (true);
						if (isRequestPlayer) {
								transform.Find ("PlayingState/SeenState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (false);
								transform.Find ("PlayingState/SeenState/TimerSprite").gameObject.SetActive (false);
								TimerVal = 1f;
								transform.Find ("PlayingState/SeenState/TimerSprite").gameObject.SetActive (true);
								transform.Find ("PlayingState/SeenState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (true);
						}
						break;
				default:
						break;
				}
		}

		/// <summary>
		/// Starts or ends the turn highlight on this seat. With myTurn true the blind or seen panel
		/// gets its effect and a running timer, and on the local player's seat the turn sound
		/// plays, the shared controls are set up and the timer sound is armed. With myTurn false
		/// the timer and effect are stopped and hidden.
		/// </summary>
		public void ToogleOnTurn (bool myTurn = false)
		{
				UpdateState ();
				// Only Packed returns early; TimedOut and Idle continue and match no panel case,
				// but on the local player's turn they still reach the control setup below.
				if (PlayerData.state.Equals ("Packed")) {
						return;
				}
				TimerVal = 1f;
				if (myTurn) {
						TimerVal = 1.0f;
						switch (currentState) {
						case "blind":
								transform.Find ("PlayingState/BlindState/BlindEffect").gameObject.SetActive (true);
								transform.Find ("PlayingState/BlindState/TimerSprite").gameObject.SetActive (true);
								transform.Find ("PlayingState/BlindState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (true);
								break;
						case "seen":
								transform.Find ("PlayingState/SeenState/SeenEffect").gameObject.SetActive (true);
								transform.Find ("PlayingState/SeenState/TimerSprite").gameObject.SetActive (true);
								transform.Find ("PlayingState/SeenState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (true);
								break;
						}
						if (PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
								transform.parent.parent.GetComponent<GameplayManager> ().PlaySound ("turn_start");
								// A seen player bets with the chaal button and a blind player with
								// the blind button; exactly one of the two is shown.
								if (PlayerData.isSeen) {
										transform.parent.parent.Find ("GameControl/BlindBtn").gameObject.SetActive (false);
										transform.parent.parent.Find ("GameControl/ChaalBtn").gameObject.SetActive (true);
								} else {
										transform.parent.parent.Find ("GameControl/BlindBtn").gameObject.SetActive (true);
										transform.parent.parent.Find ("GameControl/ChaalBtn").gameObject.SetActive (false);
								}
								// Show takes priority. If can_show is set only ShowBtn appears;
								// otherwise SideShowBtn appears, in its cached colour when
								// can_side_show is set and grey when it is not. Example: can_show
								// false and can_side_show false give a grey side-show button and
								// no show button.
								transform.parent.parent.Find ("GameControl/ShowBtn").gameObject.SetActive (false);
								transform.parent.parent.Find ("GameControl/SideShowBtn").gameObject.SetActive (false);
								if (GameManager.Instance.table.turnData.can_show) {
										transform.parent.parent.Find ("GameControl/ShowBtn").gameObject.SetActive (true);
								} else if (GameManager.Instance.table.turnData.can_side_show) {
										transform.parent.parent.Find ("GameControl/SideShowBtn").gameObject.SetActive (true);
										transform.parent.parent.Find ("GameControl/SideShowBtn/Background").GetComponent<UISprite> ().color = SideShowBtnDefaultColor;
								} else {
										transform.parent.parent.Find ("GameControl/SideShowBtn").gameObject.SetActive (true);
										transform.parent.parent.Find ("GameControl/SideShowBtn/Background").GetComponent<UISprite> ().color = Color.gray;
								}
								// The see-cards button is offered only while the local player is
								// still blind.
								if (PlayerData.isSeen == false) {
										transform.Find ("PlayingState/BlindState/SeeCardBtn").gameObject.SetActive (true);
								} else {
										transform.Find ("PlayingState/BlindState/SeeCardBtn").gameObject.SetActive (false);
								}
								// Enabling the scale, position and alpha tweens on every control
								// runs their animations as the control panel appears.
								transform.parent.parent.Find ("GameControl/IncreaseBtn").GetComponent<TweenScale> ().enabled = true;
								transform.parent.parent.Find ("GameControl/DecreaseBtn").GetComponent<TweenScale> ().enabled = true;
								transform.parent.parent.Find ("GameControl/PackBtn").GetComponent<TweenScale> ().enabled = true;
								transform.parent.parent.Find ("GameControl/ShowBtn").GetComponent<TweenScale> ().enabled = true;
								transform.parent.parent.Find ("GameControl/SideShowBtn").GetComponent<TweenScale> ().enabled = true;
								transform.parent.parent.Find ("GameControl/ChaalBtn").GetComponent<TweenScale> ().enabled = true;
								transform.parent.parent.Find ("GameControl/BlindBtn").GetComponent<TweenScale> ().enabled = true;
								transform.parent.parent.Find ("GameControl/IncreaseBtn").GetComponent<TweenPosition> ().enabled = true;
								transform.parent.parent.Find ("GameControl/DecreaseBtn").GetComponent<TweenPosition> ().enabled = true;
								transform.parent.parent.Find ("GameControl/PackBtn").GetComponent<TweenPosition> ().enabled = true;
								transform.parent.parent.Find ("GameControl/ShowBtn").GetComponent<TweenPosition> ().enabled = true;
								transform.parent.parent.Find ("GameControl/SideShowBtn").GetComponent<TweenPosition> ().enabled = true;
								transform.parent.parent.Find ("GameControl/ChaalBtn").GetComponent<TweenPosition> ().enabled = true;
								transform.parent.parent.Find ("GameControl/BlindBtn").GetComponent<TweenPosition> ().enabled = true;
								transform.parent.parent.Find ("GameControl/IncreaseBtn").GetComponent<TweenAlpha> ().enabled = true;
								transform.parent.parent.Find ("GameControl/DecreaseBtn").GetComponent<TweenAlpha> ().enabled = true;
								transform.parent.parent.Find ("GameControl/PackBtn").GetComponent<TweenAlpha> ().enabled = true;
								transform.parent.parent.Find ("GameControl/ShowBtn").GetComponent<TweenAlpha> ().enabled = true;
								transform.parent.parent.Find ("GameControl/SideShowBtn").GetComponent<TweenAlpha> ().enabled = true;
								transform.parent.parent.Find ("GameControl/ChaalBtn").GetComponent<TweenAlpha> ().enabled = true;
								transform.parent.parent.Find ("GameControl/BlindBtn").GetComponent<TweenAlpha> ().enabled = true;
								// GameControl is activated only after its buttons are configured,
								// and UpdateBetSliderCtrl then sets the bet buttons and slider for
								// the current bet.
								transform.parent.parent.Find ("GameControl").gameObject.SetActive (true);
								UpdateBetSliderCtrl ();
								// Arms the one-time timer sound checked in Update; the device
								// vibrates only when the player's vibration preference is on.
								PlayTimerSound = true;
								if (GameManager.Instance.player.prefrences.vibrationOn) {
										Handheld.Vibrate ();
								}
						}
				} else {
						// opp_turn_start plays for every call with myTurn false, whichever seat
						// this is.
						transform.parent.parent.GetComponent<GameplayManager> ().PlaySound ("opp_turn_start");
						switch (currentState) {
						case "blind":
								transform.Find ("PlayingState/BlindState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (false);
								transform.Find ("PlayingState/BlindState/BlindEffect").gameObject.SetActive (false);
								transform.Find ("PlayingState/BlindState/TimerSprite").gameObject.SetActive (false);
								break;
						case "seen":
								transform.Find ("PlayingState/SeenState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (false);
								transform.Find ("PlayingState/SeenState/SeenEffect").gameObject.SetActive (false);
								transform.Find ("PlayingState/SeenState/TimerSprite").gameObject.SetActive (false);
								break;
						}
				}
		}

		/// <summary>
		/// Greys the decrease button when the current bet equals turnData.min_bet and the increase
		/// button when it equals max_bet, restoring the cached colours otherwise. Both checks write
		/// the slider and the max_bet check runs second, so its value remains: 0.95 at the maximum,
		/// 0 otherwise. Example: bet 20 with min 10 and max 40 leaves both buttons in default
		/// colours and the slider at 0; bet 40 greys the increase button and sets 0.95.
		/// </summary>
		public void UpdateBetSliderCtrl ()
		{
				if (GameManager.Instance.table.currentBetVal == GameManager.Instance.table.turnData.min_bet) {
						transform.parent.parent.Find ("GameControl/DecreaseBtn/Background").GetComponent<UISprite> ().color = Color.gray;
						transform.parent.parent.Find ("GameControl/ChaalSlider").GetComponent<UISlider> ().sliderValue = 0f;
				} else {
						transform.parent.parent.Find ("GameControl/DecreaseBtn/Background").GetComponent<UISprite> ().color = DecreaseBtnDefaultColor;
						transform.parent.parent.Find ("GameControl/ChaalSlider").GetComponent<UISlider> ().sliderValue = 0.95f;
				}
				if (GameManager.Instance.table.currentBetVal == GameManager.Instance.table.turnData.max_bet) {
						transform.parent.parent.Find ("GameControl/IncreaseBtn/Background").GetComponent<UISprite> ().color = Color.gray;
						transform.parent.parent.Find ("GameControl/ChaalSlider").GetComponent<UISlider> ().sliderValue = 0.95f;
				} else {
						transform.parent.parent.Find ("GameControl/IncreaseBtn/Background").GetComponent<UISprite> ().color = IncreaseBtnDefaultColor;
						transform.parent.parent.Find ("GameControl/ChaalSlider").GetComponent<UISlider> ().sliderValue = 0f;
				}
		}

		/// <summary>
		/// Redraws the seat for its current state: it sets the gift display, hides all three
		/// panels, then activates the panel for currentState along with its caption. Captions go to
		/// other players' seats; the local player's own seat mostly gets none.
		/// </summary>
		public void ToggleState ()
		{
				UpdateState ();
				// A gift counts as absent when currentGift is null, 0, the text null or longer
				// than two characters, and then the placeholder icon shows. Example: 7 shows
				// sprite 7 in every panel, while 123 shows the icon.
				if (PlayerData.currentGift == null || PlayerData.currentGift.Equals ("0") || PlayerData.currentGift.Length > 2 || PlayerData.currentGift.Equals ("null")) {
						transform.Find ("PlayingState/BlindState/GiftSprite").gameObject.SetActive (false);
						transform.Find ("PlayingState/PackState/GiftSprite").gameObject.SetActive (false);
						transform.Find ("PlayingState/SeenState/GiftSprite").gameObject.SetActive (false);
						transform.Find ("PlayingState/BlindState/GiftIcon").gameObject.SetActive (true);
						transform.Find ("PlayingState/PackState/GiftIcon").gameObject.SetActive (true);
						transform.Find ("PlayingState/SeenState/GiftIcon").gameObject.SetActive (true);
				} else {
						transform.Find ("PlayingState/BlindState/GiftSprite").gameObject.SetActive (true);
						transform.Find ("PlayingState/PackState/GiftSprite").gameObject.SetActive (true);
						transform.Find ("PlayingState/SeenState/GiftSprite").gameObject.SetActive (true);
						transform.Find ("PlayingState/BlindState/GiftIcon").gameObject.SetActive (false);
						transform.Find ("PlayingState/PackState/GiftIcon").gameObject.SetActive (false);
						transform.Find ("PlayingState/SeenState/GiftIcon").gameObject.SetActive (false);
						transform.Find ("PlayingState/BlindState/GiftSprite").GetComponent<UISprite> ().spriteName = PlayerData.currentGift;
						transform.Find ("PlayingState/PackState/GiftSprite").GetComponent<UISprite> ().spriteName = PlayerData.currentGift;
						transform.Find ("PlayingState/SeenState/GiftSprite").GetComponent<UISprite> ().spriteName = PlayerData.currentGift;
				}
				// All panels are hidden first, and each case then activates exactly one of them.
				transform.Find ("PlayingState/SeenState").gameObject.SetActive (false);
				transform.Find ("PlayingState/PackState").gameObject.SetActive (false);
				transform.Find ("PlayingState/BlindState").gameObject.SetActive (false);
				switch (currentState) {
				case "blind":
						transform.Find ("PlayingState/SeenState").gameObject.SetActive (false);
						transform.Find ("PlayingState/PackState").gameObject.SetActive (false);
						transform.Find ("PlayingState/BlindState").gameObject.SetActive (true);
						if (!PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
								transform.Find ("PlayingState/BlindState/BlindTxtBase").gameObject.SetActive (true);
								transform.Find ("PlayingState/BlindState/StateLabel").gameObject.SetActive (true);
								transform.Find ("PlayingState/BlindState/StateLabel").GetComponent<UILabel> ().text = "BLIND";
						}
						break;
				case "Idle":
						transform.Find ("PlayingState/SeenState").gameObject.SetActive (false);
						transform.Find ("PlayingState/PackState").gameObject.SetActive (false);
						transform.Find ("PlayingState/BlindState").gameObject.SetActive (true);
						// The WAIT caption for an idle opponent appears only once the table state
						// is CardDealingEnd or later in the TableStates order.
						if (!PlayerData.tpId.Equals (GameManager.Instance.player.tpId) && GameManager.Instance.table.state >= TableStates.CardDealingEnd) {
								transform.Find ("PlayingState/BlindState/BlindTxtBase").gameObject.SetActive (true);
								transform.Find ("PlayingState/BlindState/StateLabel").gameObject.SetActive (true);
								transform.Find ("PlayingState/BlindState/StateLabel").GetComponent<UILabel> ().text = "WAIT";
						}
						break;
				case "pack":
						// Pack and TimedOut both hide the card area and return it to the static
						// stack.
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont").gameObject.SetActive (false);
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont").gameObject.SetActive (false);
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/StaticCardCont").gameObject.SetActive (true);
						transform.Find ("PlayingState/ProfileDetail/PlayingCard").gameObject.SetActive (false);
						if (!PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
								transform.Find ("PlayingState/PackState/StateLabel").GetComponent<UILabel> ().text = "PACK";
								transform.Find ("PlayingState/PackState/StateLabel").gameObject.SetActive (true);
								transform.Find ("PlayingState/PackState/PackTxtBase").gameObject.SetActive (true);
						}
						transform.Find ("PlayingState/SeenState").gameObject.SetActive (false);
						transform.Find ("PlayingState/PackState").gameObject.SetActive (true);
						transform.Find ("PlayingState/BlindState").gameObject.SetActive (false);
						break;
				case "TimedOut":
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/BackCardCont").gameObject.SetActive (false);
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/FrontCardCont").gameObject.SetActive (false);
						transform.Find ("PlayingState/ProfileDetail/PlayingCard/StaticCardCont").gameObject.SetActive (true);
						transform.Find ("PlayingState/ProfileDetail/PlayingCard").gameObject.SetActive (false);
						// On the local player's seat a timeout hides the shared controls and logs
						// an analytics event. The first time, the PlayerPrefs key
						// tp_acted_first_time is set to 1 and GameplayManager.PlayerActedFirstTime
						// is set, so that branch runs once; later timeouts are logged as system
						// actions.
						if (PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
								if (transform.parent.parent.Find ("GameControl").gameObject.activeSelf) {
										transform.parent.parent.Find ("GameControl").gameObject.SetActive (false);
								}
								if (!transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime) {
										PlayerPrefs.SetInt ("tp_acted_first_time", 1);
										transform.parent.parent.GetComponent<GameplayManager> ().PlayerActedFirstTime = true;
										GameManager.Instance.GoogleAnalytics.LogEvent ("TableScreen", "ActedFirstTime", "TimedOut", 0);
										GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("TableScreen:ActedFirstTime:TimedOut");
								} else {
										GameManager.Instance.GoogleAnalytics.LogEvent ("System", "SystemActions", "TimedOut", 0);
										GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("System:SystemActions:TimedOut");
								}
						}
						if (!PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
								transform.Find ("PlayingState/PackState/StateLabel").GetComponent<UILabel> ().text = "TIMEOUT";
								transform.Find ("PlayingState/PackState/StateLabel").gameObject.SetActive (true);
								transform.Find ("PlayingState/PackState/PackTxtBase").gameObject.SetActive (true);
						}
						transform.Find ("PlayingState/SeenState").gameObject.SetActive (false);
						transform.Find ("PlayingState/PackState").gameObject.SetActive (true);
						transform.Find ("PlayingState/BlindState").gameObject.SetActive (false);
						break;
				case "seen":
						if (!PlayerData.tpId.Equals (GameManager.Instance.player.tpId)) {
								transform.Find ("PlayingState/SeenState/StateLabel").gameObject.SetActive (true);
								transform.Find ("PlayingState/SeenState/SeenTxtBase").gameObject.SetActive (true);
						}
						transform.Find ("PlayingState/SeenState").gameObject.SetActive (true);
						transform.Find ("PlayingState/PackState").gameObject.SetActive (false);
						transform.Find ("PlayingState/BlindState").gameObject.SetActive (false);
						// When the turn player turns seen mid-turn, the seen timer starts with
						// TimerVal taken from the blind timer's current fill amount and uses the
						// blind timer's colour. The controls switch to chaal with show or
						// side-show, and the bet controls are refreshed.
						if (PlayerData.tpId.Equals (GameManager.Instance.table.turnData.turn_player_id)) {
								TimerVal = transform.Find ("PlayingState/BlindState/TimerSprite").GetComponent<UISprite> ().fillAmount;
								transform.Find ("PlayingState/SeenState/SeenEffect").gameObject.SetActive (true);
								transform.Find ("PlayingState/SeenState/TimerSprite").gameObject.SetActive (true);
								transform.Find ("PlayingState/SeenState/TimerSprite").GetComponent<TimerCtrl> ().UpdateTimerAnim (true);
								transform.Find ("PlayingState/SeenState/TimerSprite").GetComponent<UISprite> ().color = transform.Find ("PlayingState/BlindState/TimerSprite").GetComponent<UISprite> ().color;
								transform.parent.parent.Find ("GameControl/ChaalBtn").gameObject.SetActive (true);
								transform.parent.parent.Find ("GameControl/BlindBtn").gameObject.SetActive (false);
								if (GameManager.Instance.table.turnData.can_show) {
										transform.parent.parent.Find ("GameControl/ShowBtn").gameObject.SetActive (true);
								} else if (GameManager.Instance.table.turnData.can_side_show) {
										transform.parent.parent.Find ("GameControl/SideShowBtn").gameObject.SetActive (true);
										transform.parent.parent.Find ("GameControl/SideShowBtn/Background").GetComponent<UISprite> ().color = SideShowBtnDefaultColor;
								}
								UpdateBetSliderCtrl ();
						}
						break;
				default:
						break;
				}
		}

		/// <summary>
		/// Restarts the pot chip sprite animation on the table. It asks GameplayManager for the pot
		/// chips animation only while MovingAnimCounter is not 0, which holds after the first to
		/// fourth chip of a sequence but not after the fifth, where the counter wraps.
		/// </summary>
		public void OnSpinAnimCompleted ()
		{
				transform.parent.parent.Find ("Table/PotChipsIcon").GetComponent<UISpriteAnimation> ().Reset ();
				transform.parent.parent.Find ("Table/PotChipsIcon").GetComponent<UISpriteAnimation> ().enabled = true;
				if (MovingAnimCounter != 0) {
						transform.parent.parent.GetComponent<GameplayManager> ().PlayPotChipsAnim ();
				}
		}

		/// <summary>
		/// Schedules five chip spawns 0.3 seconds apart, at 0.1, 0.4, 0.7, 1.0 and 1.3 seconds.
		/// </summary>
		public void PlayChipsDeductAnim ()
		{
				Invoke ("AddSpinChip", 0.1f);
				Invoke ("AddSpinChip", 0.4f);
				Invoke ("AddSpinChip", 0.7f);
				Invoke ("AddSpinChip", 1f);
				Invoke ("AddSpinChip", 1.3f);
		}

		/// <summary>
		/// Spawns one chip under ProfileDetail at a fixed local position and counts it; over a
		/// sequence the counter runs 1, 2, 3, 4 and returns to 0 on the fifth spawn.
		/// </summary>
		void AddSpinChip ()
		{
				if (MovingAnimPrefab != null) {
						MovingAnimCounter++;
						GameObject movingAnimation = NGUITools.AddChild (transform.Find ("PlayingState/ProfileDetail").gameObject, MovingAnimPrefab);
						movingAnimation.transform.localPosition = new Vector3 (-80, -133, -108);
						if (MovingAnimCounter >= 5) {
								MovingAnimCounter = 0;
						}
				}
		}

}
