/*
 * An invite to the current table as the server made it: its id, table, link and expiry.
 */
using UnityEngine;

public struct GameInviteUrlStr {
	public string id;
	public string expire;
	public string table_id;
	public string uri;
}
