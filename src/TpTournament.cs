/*
 * A running tournament: its id, variation, the player's score and the seconds left.
 */
using UnityEngine;

public struct TpTournament {
	public string id;
	public string variation;
	public uint time_remains;
	public uint score;
}
