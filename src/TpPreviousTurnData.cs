/*
 * What the player before the current turn did: their id, state, bet and whether they had seen their cards.
 */
using UnityEngine;

public struct TpPreviousTurnData {
	public string player_id;
	public string player_state;
	public int last_bet;
	public bool is_seen;
}
