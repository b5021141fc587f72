/*
 * Keeps a five-seat card table view in step with the shared table and player state held by
 * GameManager. It places the local player in seat object Player3 and the others around it by seat
 * offset, then turns incoming events (side show, tip, see cards, turn change, player join or
 * leave, table state change) into seat updates, pot and balance labels, dealer chat, sounds and
 * chip animations through the parent GameplayManager. Players are found by scanning seatList and
 * comparing tpId, so a seat must be assigned before any event can reach it.
 * UpdateOnTableStateChange drives the round. Round end chains delayed Invokes: crown animation,
 * then level-up, then a check that may reset the table to waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GameTableCtrl : MonoBehaviour
{
	/// <summary>
	/// Seat objects that have been given a player, in assignment order: Player3 (local) first from
	/// UpdateTable, then others as they are found or join. UpdateOnPlayerLeft removes entries, and
	/// every per-player handler scans this list.
	/// </summary>
	public List<GameObject> seatList = new List<GameObject> ();
	/// <summary>
	/// Set when boot collection starts and cleared by the first CardDealingStart or
	/// BootCollectionEnd after it. Both states reach the dealing branch, so this flag makes the
	/// dealing chat and animation run once per round.
	/// </summary>
	private bool IsCardDealingStart;
	/// <summary>
	/// Boot total for players whose state is "Active" in the table's player list, counted at boot
	/// collection start. Example: 3 active players and bootAmount 100 give 300, which
	/// PlayCountAnimOnBoot writes to the pot label.
	/// </summary>
	private int BootCollected;

	/// <summary>
	/// Shows the pot, posts the join message with %NAME filled in, and then builds the seats.
	/// UpdateTable must run before UpdateOnTableStateChange, because the state handling loops over
	/// seatList.
	/// </summary>
	private void Start ()
	{
		transform.Find ("PotValue").GetComponent<UILabel> ().text = GameManager.Instance.GetFormatedChips (GameManager.Instance.table.currentPot);

		string val = GameManager.Instance.DealerChatMessages.PlayerJoined;
		val = val.Replace ("%NAME", GameManager.Instance.player.name);
		transform.parent.GetComponent<GameplayManager> ().AddDealerChat (val, 0);
		UpdateTable ();
		UpdateOnTableStateChange ();
	}

	/// <summary>
	/// The star animation plays only on the local seat, Player3, and only when the local player was
	/// not "Idle" this round. CheckStateOnPlayerLeave is scheduled 2 seconds later in either case.
	/// </summary>
	public void OnPlayerLevelUp ()
	{
		if (GameManager.Instance.player.state == "Idle") {
			Debug.Log ("nothing to do");
		} else {
			StartCoroutine (PlayLevelupAnimation (transform.Find ("Player3/PlayingState/ProfileDetail").gameObject, 0f));
		}
		Invoke ("CheckStateOnPlayerLeave", 2f);
	}

	/// <summary>
	/// After a game ends with a single player left, moves the shared table state to
	/// WaitingForPlayers and reruns the state handling. That resets every seat and shows the
	/// waiting message without a server state change.
	/// </summary>
	private void CheckStateOnPlayerLeave ()
	{
		if (GameManager.Instance.table.players.Count == 1 && GameManager.Instance.table.state == TableStates.GameOver) {
			GameManager.Instance.table.state = TableStates.WaitingForPlayers;
			UpdateOnTableStateChange (false);
		}
	}

	/// <summary>
	/// Stops at the first seat whose tpId matches the tipper. The dealer message is picked at
	/// random, since Random.Range on ints excludes the upper bound. The animation delay is the
	/// seat's list index in seconds, so the seat at index 2 starts its chip trail after 2 seconds.
	/// </summary>
	public void OnTipDealerSuccess (string tip_by, string tip_amount)
	{
		for (int i = 0; i < seatList.Count; i++) {
			if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (tip_by)) {
				int index = UnityEngine.Random.Range (0, GameManager.Instance.DealerChatMessages.OnDealerTip.Length);
				string val = GameManager.Instance.DealerChatMessages.OnDealerTip [index];
				val = val.Replace ("%NAME", seatList [i].GetComponent<PlayerCtrl> ().PlayerData.name);
				transform.parent.GetComponent<GameplayManager> ().AddTipMsgpopup (val);
				StartCoroutine (PlayTipAnimation (seatList [i].gameObject.transform.Find ("PlayingState/ProfileDetail").gameObject, i));

				break;
			}
		}
	}

	/// <summary>
	/// Both seats involved are told about the decline: true for the requester and false for the
	/// requested player.
	/// </summary>
	public void OnSideShowDecline (string requested_by, string requested_to)
	{
		string name1 = string.Empty;
		string name2 = string.Empty;
		for (int i = 0; i < seatList.Count; i++) {

			if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (requested_by)) {
				name1 = seatList [i].GetComponent<PlayerCtrl> ().PlayerData.name;
				seatList [i].GetComponent<PlayerCtrl> ().OnSideShowDecline (true);
			} else if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (requested_to)) {
				name2 = seatList [i].GetComponent<PlayerCtrl> ().PlayerData.name;
				seatList [i].GetComponent<PlayerCtrl> ().OnSideShowDecline (false);
			}
		}

		string msg = GameManager.Instance.DealerChatMessages.SideshowReqDecline.Replace ("%NAME1", name2);
        
		// The template depends on whether the local player made the request. Both templates get
		// the requested player's name (name2) as %NAME1.
		if (GameManager.Instance.player.tpId.Equals (requested_by)) {
			msg = GameManager.Instance.DealerChatMessages.SideshowReqDeclineReqByMe.Replace ("%NAME1", name2);
			transform.parent.GetComponent<GameplayManager> ().AddDealerChat (msg, 0);
		} else {
			msg = GameManager.Instance.DealerChatMessages.SideshowReqDecline.Replace ("%NAME1", name2);
			transform.parent.GetComponent<GameplayManager> ().AddDealerChat (msg, 0);
		}
		// The side show panel is closed whether or not the local player was involved.
		transform.parent.GetComponent<GameplayManager> ().RemoveSideShowPanel ();
	}

	/// <summary>
	/// Each seat involved is told its role (true for the requester) and whether it lost against
	/// win_id. name1 collects the winner's name.
	/// </summary>
	public void OnSideShowAccept (string requested_by, string requested_to, string win_id)
	{
		string name1 = string.Empty;
		bool isLoser = false;
		for (int i = 0; i < seatList.Count; i++) {
			// Reset on every seat so that a loser flag from one seat does not carry over to the
			// next.
			isLoser = false;
			if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (requested_by)) {
				if (requested_by.Equals (win_id)) {
					name1 = seatList [i].GetComponent<PlayerCtrl> ().PlayerData.name;
				} else {
					isLoser = true; 
				}
				seatList [i].GetComponent<PlayerCtrl> ().OnSideShowAccept (true, isLoser);
			} else if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (requested_to)) {
				if (requested_to.Equals (win_id)) {
					name1 = seatList [i].GetComponent<PlayerCtrl> ().PlayerData.name;
				} else {
					isLoser = true;
				}
				seatList [i].GetComponent<PlayerCtrl> ().OnSideShowAccept (false, isLoser);
			}
		}
		string msg = GameManager.Instance.DealerChatMessages.SideshowReqAccept;
		msg = msg.Replace ("%NAME1", name1);
		// When the winner sits in seatList, the win animation replaces the chat line. The chat
		// message is posted only when no seat's tpId equals win_id.
		bool addMsg = true;
		for (int i = 0; i < seatList.Count; i++) {
			if (win_id.Equals (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId)) {
				seatList [i].GetComponent<PlayerCtrl> ().AddSideShowWinAnimation ();
				addMsg = false;
				break;
			}
		}
		if (addMsg) {
			transform.parent.GetComponent<GameplayManager> ().AddDealerChat (msg, 0);
		}
	}

	/// <summary>
	/// Marks the requester (true) and the requested player (false), plays the side show sound and
	/// posts the request with both names.
	/// </summary>
	public void OnSideShowRequest (string requested_by, string requested_to, string time_remain)
	{
		string name1 = string.Empty;
		string name2 = string.Empty;
		for (int i = 0; i < seatList.Count; i++) {

			if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (requested_by)) {
				name1 = seatList [i].GetComponent<PlayerCtrl> ().PlayerData.name;
				seatList [i].GetComponent<PlayerCtrl> ().OnSideShowRequest (true);
			} else if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (requested_to)) {
				name2 = seatList [i].GetComponent<PlayerCtrl> ().PlayerData.name;
				seatList [i].GetComponent<PlayerCtrl> ().OnSideShowRequest (false);
			}
		}
            
		transform.parent.GetComponent<GameplayManager> ().PlaySound ("side_show");
        
		string msg = GameManager.Instance.DealerChatMessages.SideshowRequest;
		msg = msg.Replace ("%NAME1", name1);
		msg = msg.Replace ("%NAME2", name2);
		transform.parent.GetComponent<GameplayManager> ().AddDealerChat (msg, 0);
		// Only the requested player gets the accept/decline panel. Other clients see just the chat
		// line.
		if (requested_to.Equals (GameManager.Instance.player.tpId)) {
			transform.parent.GetComponent<GameplayManager> ().AddSideShowPanel (requested_by, requested_to, msg);
		}
	}

	/// <summary>
	/// Once a player has seen their cards, their See button is hidden and their cards are shown
	/// face up.
	/// </summary>
	public void UpdateOnSeeCards (string pId)
	{
		for (int i = 0; i < seatList.Count; i++) {
			if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (pId)) {
				seatList [i].transform.Find ("PlayingState/BlindState/SeeCardBtn").gameObject.SetActive (false);

				// If that player holds the turn, the chips label switches to the turn's min_bet.
				if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId
					.Equals (GameManager.Instance.table.turnData.turn_player_id)) {
					seatList [i].transform.Find ("PlayingState/ProfileDetail/ChipsVal").gameObject
						.GetComponent<UILabel> ()
						.text = GameManager.Instance.GetFormatedChips (GameManager.Instance.table.turnData.min_bet);
				}

				seatList [i].GetComponent<PlayerCtrl> ().ShowFrontCards ();
				break;
			}
		}

		// The reveal sound plays 1 second later, and only when the local player saw their own
		// cards.
		if (pId.Equals (GameManager.Instance.player.tpId)) {
			Invoke ("PlayRevealSound", 1f);
		}
	}

	private void PlayRevealSound ()
	{
		transform.parent.GetComponent<GameplayManager> ().PlaySound ("reveal");
	}

	/// <summary>
	/// Shows card backs on every seat except those whose player is "Idle", that is, not in the
	/// current hand.
	/// </summary>
	public void UpdateCardsOnTable ()
	{
		for (int i = 0; i < seatList.Count; i++) {
			if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.state.Equals ("Idle")) {
				continue;
			}

			seatList [i].GetComponent<PlayerCtrl> ().ShowBackCards ();
		}
	}

	public void UpdateTableDetail ()
	{
		// In GameOver the pot label is left as is and only the top bar is refreshed.
		if (GameManager.Instance.table.state == TableStates.GameOver) {
			transform.parent.GetComponent<GameplayManager> ().UpdateTopBarDetail ();
			return;
		}
		transform.Find ("PotValue").GetComponent<UILabel> ().text = GameManager.Instance.GetFormatedChips (GameManager.Instance.table.currentPot);
		transform.parent.GetComponent<GameplayManager> ().UpdateTopBarDetail ();
	}

	/// <summary>
	/// Plays the see sound and toggles the state of the first seat matching id.
	/// </summary>
	public void UpdateStateOnSeeCard (string id)
	{
		for (int i = 0; i < seatList.Count; i++) {
			if (id.Equals (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId)) {
				transform.parent.GetComponent<GameplayManager> ().PlaySound ("see_card");
				seatList [i].GetComponent<PlayerCtrl> ().ToggleState ();
				break;
			}
		}
	}

	/// <summary>
	/// Toggles every seat's state, then reapplies turn highlights, timeout marks and the balance
	/// warning.
	/// </summary>
	public void UpdateOnPlayerStateChange ()
	{
		for (int i = 0; i < seatList.Count; i++) {
			seatList [i].GetComponent<PlayerCtrl> ().ToggleState ();
		}

		UpdateOnTurnChange ();
	}

	public void UpdateOnTurnChange ()
	{
		// Tooltip shown only to a new user on their own turn during their first counted game.
		if (GameManager.Instance.IsNewUser && GameManager.Instance.player.tpId.Equals (GameManager.Instance.table.turnData.turn_player_id) && GameManager.Instance.PlayerGameCounter == 1) {
			transform.parent.GetComponent<GameplayManager> ().AddToolTipPopup ();
		}

		// Stops the turn timer clip if it is still playing, so the next turn's timer does not
		// overlap the previous one.
		if (transform.parent.GetComponent<AudioSource> ().clip != null && transform.parent.GetComponent<AudioSource> ().clip.name.Equals ("Timer_V1")) {
			
			if (transform.parent.GetComponent<AudioSource> ().isPlaying) {
				transform.parent.GetComponent<AudioSource> ().Stop ();
			}
		}

		for (int i = 0; i < seatList.Count; i++) {
            // A timed-out previous player is marked "TimedOut" and toggled. This takes priority
            // over the highlight, so that seat gets neither ToogleOnTurn call on this pass.
            if (GameManager.Instance.table.turnData.last_turn_timedout &&
                 seatList[i].GetComponent<PlayerCtrl>().PlayerData.tpId.Equals(GameManager.Instance.table.turnData.last_turn_id))
            {
                seatList[i].GetComponent<PlayerCtrl>().PlayerData.state = "TimedOut";
                seatList[i].GetComponent<PlayerCtrl>().ToggleState();
            }
			else if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId
				.Equals (GameManager.Instance.table.turnData.turn_player_id)) {
				seatList [i].GetComponent<PlayerCtrl> ().ToogleOnTurn (true);
			} else {
				seatList [i].GetComponent<PlayerCtrl> ().ToogleOnTurn (false);
			}
		}

		// The balance label blinks when chips are at most four times the last bet. Example:
		// last_bet 50 gives a threshold of 200; a balance of 200 is not greater, so the tween is
		// enabled, while 201 turns it off and sets white.
		if (GameManager.Instance.player.chipsBal > GameManager.Instance.table.turnData.last_bet * 4) {
			transform.parent.Find ("TopBarCont/CenterAnchor/ChipsDetail/Balance").GetComponent<TweenColor> ().enabled = false;
			transform.parent.Find ("TopBarCont/CenterAnchor/ChipsDetail/Balance").GetComponent<UILabel> ().color = Color.white;
		} else if (!transform.parent.Find ("TopBarCont/CenterAnchor/ChipsDetail/Balance").GetComponent<TweenColor> ().enabled) {
			transform.parent.Find ("TopBarCont/CenterAnchor/ChipsDetail/Balance").GetComponent<TweenColor> ().enabled = true;
		}
	}

	/// <summary>
	/// Writes the previous turn's bet into the chips label of the player who made it. There is no
	/// break, so every matching seat is updated.
	/// </summary>
	public void UpdatePlayerLastBet ()
	{
		for (int i = 0; i < seatList.Count; i++) {
			if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (GameManager.Instance.table.turnData.previous_turn.player_id)) {
				seatList [i].transform.Find ("PlayingState/ProfileDetail/ChipsVal").gameObject
					.GetComponent<UILabel> ()
					.text = GameManager.Instance.GetFormatedChips (GameManager.Instance.table.turnData.previous_turn
						.last_bet);
			}
		}
	}

	/// <summary>
	/// seatName is the name of a child of this table, such as the value GetVisibleSeatName returns.
	/// </summary>
	public void PlayChaalAnim (string seatName)
	{
		StartCoroutine (PlayChaalAnimation (transform.Find (seatName).gameObject.transform
			.Find ("PlayingState/ProfileDetail")
			.gameObject, 0f));
	}

	/* 
	 *   Game flow 
	 * */
	public void UpdateOnTableStateChange (bool eventOnPlayerJoin = false)
	{
		// Reads the shared table state and runs the handling for it. Callers set
		// GameManager.Instance.table.state first, as CheckStateOnPlayerLeave does.
		TableStates state = GameManager.Instance.table.state;

		// Waiting: every seat is reset for a new round and the waiting message is shown in the
		// side show panel.
		if (state == TableStates.WaitingForPlayers) {
			for (int i = 0; i < seatList.Count; i++) {
				seatList [i].GetComponent<PlayerCtrl> ().OnNewRoundStart ();
			}
            
			transform.parent.GetComponent<GameplayManager> ().AddSideShowPanelForMsg (GameManager.Instance.DealerChatMessages.WaitingForPlayer);
		} else if (state == TableStates.RoundCountDownStart) {
			// Set to -1 here and at game over, and incremented on each TurnInProgress, so the
			// first turn of a hand brings it to 0.
			transform.parent.GetComponent<GameplayManager> ().CanShowSeeBtn = -1;
			GameManager.Instance.GoogleAnalytics.LogEvent ("System", "SystemActions", "HandStarted", 0L);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("System:SystemActions:HandStarted");
			transform.parent.GetComponent<GameplayManager> ().RemoveSideShowPanel ();
			OnNewRoundStart ();
			// The chat line is passed roundStartsIn as its second argument.
			transform.parent.GetComponent<GameplayManager> ().AddDealerChat (GameManager.Instance.DealerChatMessages.GameResolved,
				GameManager.Instance.table.roundStartsIn);
		} else if (state == TableStates.BootCollectionStart) {
			transform.parent.GetComponent<GameplayManager> ().RemoveInGameAchievementPopup ();
			IsCardDealingStart = true;
			transform.parent.GetComponent<GameplayManager> ().AddDealerChat (GameManager.Instance.DealerChatMessages
				.CollectingBoot, 0);


			// Every seat uses this same zero delay, so all boot animations start together;
			// WaitForSeconds(0) still waits until the next frame.
			float delayTime = 0f;

			// The pot is zeroed here and rebuilt as each PlayBootAnimation adds one bootAmount, so
			// its final value follows the number of non-"Idle" seats. BootCollected counts
			// "Active" players instead.
			GameManager.Instance.table.currentPot = 0;
			BootCollected = 0;
			for (int i = 0; i < GameManager.Instance.table.players.Count; i++) {
				if (GameManager.Instance.table.players [i].state.Equals ("Active")) {
					BootCollected += GameManager.Instance.table.bootAmount;
				}
			}

			for (int i = 0; i < seatList.Count; i++) {
				if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.state.Equals ("Idle")) {
					continue;
				}
				StartCoroutine (PlayBootAnimation (seatList [i].gameObject.transform
					.Find ("PlayingState/ProfileDetail")
					.gameObject, delayTime));
			}

			// After half a second the pot label shows BootCollected, overwriting whatever the
			// running boot animations have written.
			Invoke ("PlayCountAnimOnBoot", 0.5f);
		} else if (state == TableStates.CardDealingStart || state == TableStates.BootCollectionEnd) {
			// Runs only once per boot collection, whichever of the two states arrives first.
			if (IsCardDealingStart) {
				GameManager.Instance.GoogleAnalytics.LogEvent ("System", "SystemActions", "BootCollected", 0L);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("System:SystemActions:BootCollected");
				IsCardDealingStart = false;
				transform.parent.GetComponent<GameplayManager> ().AddDealerChat (GameManager.Instance.DealerChatMessages
					.CardsDistributing, GameManager.Instance.table.roundStartsIn);

				transform.parent.GetComponent<GameplayManager> ().AddCardDistributionAnim ();
                
				GameManager.Instance.GoogleAnalytics.LogEvent ("System", "SystemActions", "CardDealt", 0L);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("System:SystemActions:CardDealt");

			}
		} else if (state == TableStates.CardDealingEnd) {
		} else if (state == TableStates.TurnInProgress) {
			// Each turn enables the tip button and lets every seat run its turn-start handling.
			transform.parent.GetComponent<GameplayManager> ().CanShowSeeBtn++;
			transform.parent.Find ("TipBtn").gameObject.SetActive (true);
			OnGameTrunStart ();
		} else if (state == TableStates.GameOver) {
			transform.parent.GetComponent<GameplayManager> ().CanShowSeeBtn = -1;
			transform.parent.Find ("TipBtn").gameObject.SetActive (false);
			// Sends the local chip balance as a string tag to OneSignal before the round-over
			// handling.
			OneSignal.SendTag ("user_chips_balance", GameManager.Instance.player.chipsBal.ToString ());
			UpdateOnRoundOver ();
		}
	}

	/// <summary>
	/// Resets the pot label, removes the Hukam card animation in that variation, and destroys any
	/// level-up animation left over, then resets every seat.
	/// </summary>
	private void OnNewRoundStart ()
	{
		transform.Find ("PotValue").GetComponent<UILabel> ().text =
			GameManager.Instance.GetFormatedChips (GameManager.Instance.table.currentPot);
		if (GameManager.Instance.table.variation == "Hukam") {
			transform.parent.GetComponent<GameplayManager> ().RemoveHukamCardAnimation ();
		}

		if (transform.parent.GetComponent<GameplayManager> ().LevelUpAnim != null) {
			Destroy (transform.parent.GetComponent<GameplayManager> ().LevelUpAnim);
		}

		for (int i = 0; i < seatList.Count; i++) {
			seatList [i].GetComponent<PlayerCtrl> ().OnNewRoundStart ();
		}
	}

	private void UpdateOnRoundOver ()
	{
		// Only a player who took part (state not "Idle") gets a hand counted and the HandOver
		// events logged.
		if (GameManager.Instance.player.state.Equals ("Idle")) {
		} else {
			GameManager.Instance.player.handsPlayed++;
			GameManager.Instance.GoogleAnalytics.LogEvent ("System", "SystemActions", "HandOver", 0L);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("System:SystemActions:HandOver");
		}

		for (int i = 0; i < seatList.Count; i++) {
			// Seats marked "TimedOut" are toggled first so that their timeout display is cleared
			// before UpdateSeatOnTurnOver runs.
			if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.state.Equals ("TimedOut")) {
				seatList [i].GetComponent<PlayerCtrl> ().ToggleState ();
			}
			seatList [i].GetComponent<PlayerCtrl> ().UpdateSeatOnTurnOver ();
		}
        
		// Delayed by 1 second so the crown and win chips follow the seat updates.
		Invoke ("PlayGameOverCrownAnim", 1f);
	}

	/// <summary>
	/// Finds the winner's seat and the previous round winner's seat by name for the crown
	/// animation. The winner's chip trail waits its list index in seconds.
	/// </summary>
	private void PlayGameOverCrownAnim ()
	{
		string lastWinner = string.Empty;
		string winner = string.Empty;
		for (int i = 0; i < seatList.Count; i++) {
			if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (GameManager.Instance.table.gameOverData.winner_id)) {
				winner = seatList [i].name;
				StartCoroutine (PlayCollectWinAnimation (seatList [i].gameObject.transform
					.Find ("PlayingState/ProfileDetail")
					.gameObject, i));
				if (GameManager.Instance.table.gameOverData.winner_id.Equals (GameManager.Instance.player.tpId)) {
					transform.parent.GetComponent<GameplayManager> ().PlaySound ("win");
				}
			} else if (seatList [i].GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (GameManager.Instance.table.gameOverData.last_round_winner)) {
				lastWinner = seatList [i].name;
			}
		}

		if (lastWinner.Length < 1) {
			lastWinner = winner;
		}
		transform.parent.Find ("CrownSprite").gameObject.SetActive (true);
		transform.parent.Find ("CrownSprite").GetComponent<CrownAnimCtrl> ().PlayCrownAnim (lastWinner, winner);
		// Continues the round-end chain: level-up 1 second later, which then schedules the
		// table-state check 2 seconds after that.
		Invoke ("OnPlayerLevelUp", 1f);
	}

	private void PlayCountAnimOnBoot ()
	{
		transform.Find ("PotValue").GetComponent<UILabel> ().text = GameManager.Instance.GetFormatedChips (BootCollected);
	}

	private void OnGameTrunStart ()
	{
		for (int i = 0; i < seatList.Count; i++) {
			seatList [i].GetComponent<PlayerCtrl> ().GameTurnStart ();
		}
	}

	/// <summary>
	/// Adds the star animation under the given seat and sets the pot label to "0".
	/// </summary>
	private IEnumerator PlayLevelupAnimation (GameObject seatObj, float delayTime)
	{
		yield return new WaitForSeconds (delayTime);

		NGUITools.AddChild (seatObj, transform.parent.GetComponent<GameplayManager> ().LevelUpStarAnimPrefab);
		transform.Find ("PotValue").GetComponent<UILabel> ().text = "0";
	}

	/// <summary>
	/// Each call adds one boot to the shared pot. Example: three non-"Idle" seats with bootAmount
	/// 10 raise currentPot from 0 to 30. The seat label shows the boot just paid.
	/// </summary>
	private IEnumerator PlayBootAnimation (GameObject seatObj, float delayTime)
	{

		yield return new WaitForSeconds (delayTime);
        
		GameObject temp = NGUITools.AddChild (seatObj, transform.parent.GetComponent<GameplayManager> ().TrailAnimPrefab);
		// ForTip and ForWin both false mark this trail as a boot payment, as opposed to the tip
		// and win trails below.
		temp.GetComponent<TrailChipAnimCtrl> ().ForTip = false;
		temp.GetComponent<TrailChipAnimCtrl> ().ForWin = false;
		GameManager.Instance.table.currentPot += GameManager.Instance.table.bootAmount;
		seatObj.transform.Find ("ChipsVal").GetComponent<UILabel> ().text = GameManager.Instance.GetFormatedChips (GameManager.Instance.table.bootAmount);
		transform.parent.GetComponent<GameplayManager> ().UpdateTopBarDetail ();
	}

	/// <summary>
	/// Adds the bet animation under the seat and refreshes the top bar.
	/// </summary>
	private IEnumerator PlayChaalAnimation (GameObject seatObj, float delayTime)
	{

		yield return new WaitForSeconds (delayTime);

		NGUITools.AddChild (seatObj, transform.parent.GetComponent<GameplayManager> ().BetAnimPrefab);
		transform.parent.GetComponent<GameplayManager> ().UpdateTopBarDetail ();
	}

	/// <summary>
	/// Trail marked as a tip; the pot and labels are not changed here.
	/// </summary>
	private IEnumerator PlayTipAnimation (GameObject seatObj, float delayTime)
	{

		yield return new WaitForSeconds (delayTime);

		GameObject temp = NGUITools.AddChild (seatObj, transform.parent.GetComponent<GameplayManager> ().TrailAnimPrefab);
		temp.GetComponent<TrailChipAnimCtrl> ().ForTip = true;
		temp.GetComponent<TrailChipAnimCtrl> ().ForWin = false;
	}

	/// <summary>
	/// Win trail. It then refreshes the pot label, or only the top bar while the table is in
	/// GameOver.
	/// </summary>
	private IEnumerator PlayCollectWinAnimation (GameObject seatObj, float delayTime)
	{

		yield return new WaitForSeconds (delayTime);

		GameObject temp = NGUITools.AddChild (seatObj, transform.parent.GetComponent<GameplayManager> ().TrailAnimPrefab);
		temp.GetComponent<TrailChipAnimCtrl> ().ForWin = true;
		temp.GetComponent<TrailChipAnimCtrl> ().ForTip = false;
		UpdateTableDetail ();
	}

    /// <summary>
    /// Returns the name of the seat object (for example "Player4") holding pId, or null when that
    /// player has no seat in seatList.
    /// </summary>
    public string GetVisibleSeatName(string pId)
    {
        for (int i = 0; i < seatList.Count; i++) {
            if (seatList [i].gameObject.GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (pId)) {
                return seatList [i].gameObject.name;
            }
        } return null;
    }

	/// <summary>
	/// Unassigns and drops the first seat holding pId. An unknown pId does nothing.
	/// </summary>
	public void UpdateOnPlayerLeft (string pId)
	{
		int index = -1;
		for (int i = 0; i < seatList.Count; i++) {
			if (seatList [i].gameObject.GetComponent<PlayerCtrl> ().PlayerData.tpId.Equals (pId)) {
				index = i;
				break;
			}
		}
		if (index < 0)
			return;
		seatList [index].gameObject.GetComponent<PlayerCtrl> ().DeassignSeatToPlayer ();
		seatList.RemoveAt (index);
	}

	/// <summary>
	/// The local player always sits in Player3; the other seats follow the clockwise offset
	/// (seatIndex minus local seatIndex, modulo 5): 1 to Player4, 2 to Player5, 3 to Player1, 4 to
	/// Player2. Example: local seat 2 and joining seat 5 give offset 3, so Player1. A seatIndex
	/// outside 1 to 5, or equal to the local one, assigns nothing.
	/// </summary>
	public void UpdateIndividualSeat (Player player, int seatIndex)
	{
		if (GameManager.Instance.player.seatIndex == 1) {
			if (seatIndex == 2) {
				transform.Find ("Player4").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player4").gameObject);
			}
			if (seatIndex == 3) {
				transform.Find ("Player5").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player5").gameObject);
			}
			if (seatIndex == 4) {
				transform.Find ("Player1").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player1").gameObject);
			}
			if (seatIndex == 5) {
				transform.Find ("Player2").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player2").gameObject);
			}
		} else if (GameManager.Instance.player.seatIndex == 2) {
			if (seatIndex == 3) {
				transform.Find ("Player4").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player4").gameObject);
			}
			if (seatIndex == 4) {
				transform.Find ("Player5").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player5").gameObject);
			}
			if (seatIndex == 5) {
				transform.Find ("Player1").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player1").gameObject);
			}
			if (seatIndex == 1) {
				transform.Find ("Player2").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player2").gameObject);
			}
		} else if (GameManager.Instance.player.seatIndex == 3) {
			if (seatIndex == 4) {
				transform.Find ("Player4").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player4").gameObject);
			}
			if (seatIndex == 5) {
				transform.Find ("Player5").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player5").gameObject);
			}
			if (seatIndex == 1) {
				transform.Find ("Player1").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player1").gameObject);
			}
			if (seatIndex == 2) {
				transform.Find ("Player2").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player2").gameObject);
			}
		} else if (GameManager.Instance.player.seatIndex == 4) {
			if (seatIndex == 5) {
				transform.Find ("Player4").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player4").gameObject);
			}
			if (seatIndex == 1) {
				transform.Find ("Player5").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player5").gameObject);
			}
			if (seatIndex == 2) {
				transform.Find ("Player1").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player1").gameObject);
			}
			if (seatIndex == 3) {
				transform.Find ("Player2").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player2").gameObject);
			}
		} else if (GameManager.Instance.player.seatIndex == 5) {
			if (seatIndex == 1) {
				transform.Find ("Player4").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player4").gameObject);
			}
			if (seatIndex == 2) {
				transform.Find ("Player5").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player5").gameObject);
			}
			if (seatIndex == 3) {
				transform.Find ("Player1").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player1").gameObject);
			}
			if (seatIndex == 4) {
				transform.Find ("Player2").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (player);
				seatList.Add (transform.Find ("Player2").gameObject);
			}
		}
	}

	/// <summary>
	/// Builds seatList at start: the local player goes into Player3 first, then every other table
	/// player is placed with the same offset mapping as UpdateIndividualSeat.
	/// </summary>
	private void UpdateTable ()
	{
		transform.Find ("Player3").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.player);
		seatList.Add (transform.Find ("Player3").gameObject);
		for (int i = 0; i < GameManager.Instance.table.players.Count; i++) {

			// The local player is already in Player3, so their entry in the table's player list is
			// skipped.
			if (GameManager.Instance.table.players [i].tpId.Equals (GameManager.Instance.player.tpId)) {
				continue;
			}
            
			if (GameManager.Instance.player.seatIndex == 1) {
				if (GameManager.Instance.table.players [i].seatIndex == 2) {
					transform.Find ("Player4").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player4").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 3) {
					transform.Find ("Player5").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player5").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 4) {
					transform.Find ("Player1").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player1").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 5) {
					transform.Find ("Player2").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player2").gameObject);
				}
			} else if (GameManager.Instance.player.seatIndex == 2) {
				if (GameManager.Instance.table.players [i].seatIndex == 3) {
					transform.Find ("Player4").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player4").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 4) {
					transform.Find ("Player5").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player5").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 5) {
					transform.Find ("Player1").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player1").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 1) {
					transform.Find ("Player2").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player2").gameObject);
				}
			} else if (GameManager.Instance.player.seatIndex == 3) {
				if (GameManager.Instance.table.players [i].seatIndex == 4) {
					transform.Find ("Player4").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player4").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 5) {
					transform.Find ("Player5").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player5").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 1) {
					transform.Find ("Player1").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player1").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 2) {
					transform.Find ("Player2").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player2").gameObject);
				}
			} else if (GameManager.Instance.player.seatIndex == 4) {
				if (GameManager.Instance.table.players [i].seatIndex == 5) {
					transform.Find ("Player4").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player4").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 1) {
					transform.Find ("Player5").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player5").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 2) {
					transform.Find ("Player1").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player1").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 3) {
					transform.Find ("Player2").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player2").gameObject);
				}
			} else if (GameManager.Instance.player.seatIndex == 5) {
				if (GameManager.Instance.table.players [i].seatIndex == 1) {
					transform.Find ("Player4").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player4").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 2) {
					transform.Find ("Player5").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player5").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 3) {
					transform.Find ("Player1").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player1").gameObject);
				}
				if (GameManager.Instance.table.players [i].seatIndex == 4) {
					transform.Find ("Player2").GetComponent<PlayerCtrl> ().AssignSeatToPlayer (GameManager.Instance.table.players [i]);
					seatList.Add (transform.Find ("Player2").gameObject);
				}
			}
		}
	}
}
