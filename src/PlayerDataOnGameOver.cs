/*
 * One player's balance, level, xp, state and hand at the end of a round.
 */
using UnityEngine;
using System.Collections.Generic;

public struct PlayerDataOnGameOver {
	public string player_id;
	public int chips_balance;
	public int level;
	public int level_up_in;
	public string player_state;
	public int xp;
	public List<string> player_hand;
}
