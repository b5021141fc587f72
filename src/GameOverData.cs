/*
 * The result of a round: the winner, the pot, how and why it ended, and every player's state after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOverData {
	public string last_round_winner;
	public string hukum_card_value;
	public int pot_value;
	public string winner_id;
	public string game_over_reason;
	public string winner_hand_type;
	public string variation;
	public List<PlayerDataOnGameOver> pData;
}
