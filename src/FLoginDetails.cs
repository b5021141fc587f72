/*
 * What a Facebook login gives: the user's id and access token, and the profile fields read from the Graph.
 */
using UnityEngine;

public struct FLoginDetails {
	public string playerId;
	public string accessToken;
	public string name;
	public string email;
	public string gender;
	public string birthday;
}
