/*
 * A tip shown to a new player at the table, with where it stands on screen.
 */
using UnityEngine;

public struct NewUserTip {
	public int xPos;
	public int yPos;
	public string tipMsg;
}
