/*
 * Handles the buttons of a network error panel. Both buttons hide the panel. OK also recovers
 * based on which screen sits beside the panel: the lobby rechecks the host, gameplay returns to
 * the lobby, and otherwise the network is checked again.
 */
using UnityEngine;

public class NetErrorMsgCtrl : MonoBehaviour {

	void Start () {
	
	}

	void OnClick () {
		if(name == "CloseTexture") {
			transform.parent.gameObject.SetActive(false);
		}
		if(name == "OkTexture") {
			transform.parent.gameObject.SetActive(false);
			if(transform.parent.parent.Find("LobbyScreen(Clone)")) {
				transform.parent.parent.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().CheckConnectionWithHost();
			}
			else if(transform.parent.parent.Find("GameplayScreen(Clone)")) {
				// Player joining is allowed again before switching to the lobby and destroying the
				// gameplay screen.
				GameManager.Instance.CanPlayerJoin = true;
				GameManager.Instance.UpdateScreen("lobbyScreen");
				Destroy(transform.parent.parent.Find("GameplayScreen(Clone)").gameObject);
			}
			else {
				GameManager.Instance.CheckNetConnection();
			}
		}
	}
}
