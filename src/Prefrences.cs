/*
 * A player's settings as the server keeps them: language, music, sound and vibration, and which
 * notifications to get.
 */
using UnityEngine;

public struct Prefrences {
	public string lang;
	public bool musicOn;
	public bool soundOn;
	public bool vibrationOn;
	public bool notifyEmail;
	public bool notifyFreeChips;
	public bool notifyFriends;
	public bool notifyInvite;
	public bool notifyPromos;
}
