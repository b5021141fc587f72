/*
 * One line of table chat: who sent it and what they said.
 */
using UnityEngine;

public struct ChatMessage {
	public string playerId;
	public string playerName;
	public string msg;
}
