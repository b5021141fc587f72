/*
 * The turn in play at a table: whose turn it is, its bet limits and time, what the player may do, and
 * the turn before it.
 */
using UnityEngine;

public class TpCurrentTurnData {
	public string turn_player_id;
	public int turn_seat;
	public uint turn_time;
	public int min_bet;
	public int max_bet;
	public int last_bet;
	public string last_bet_type;
	public int current_pot_bal;
	public bool can_show;
	public bool can_side_show;
	public string last_turn_id;
	public bool last_turn_timedout;
	public TpPreviousTurnData previous_turn;
}
