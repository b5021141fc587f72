/*
 * Runs the slide-in back menu and its buttons; the same script sits on the menu and on each
 * button, which are told apart by object name. The spawned menu hides the switch button on private
 * tables and schedules its own dismissal after six seconds. Button clicks log to analytics and
 * pass exit_table or switch_table to the GameplayManager two levels up.
 */
using UnityEngine;

public class GameBackMenuCtrl : MonoBehaviour {

	void Start () {
		if (transform.name == "GameBackMenu(Clone)") {
			if (GameManager.Instance.table.is_private_table) {
				transform.Find ("SwitchTableBtn").gameObject.SetActive (false);
			} else {
				transform.Find ("SwitchTableBtn").gameObject.SetActive (true);
			}

			// Only the menu clone gets here; button instances skip all of Start.
			Invoke ("RemoveMe",6);
		}
	}

	void OnClick(){
		Debug.Log ("GameBackMenuCtrl::OnClick "+name);
		switch (name) {
		case "ExitTableBtn":
			GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","TableExit",0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:TableExit");
			transform.parent.parent.GetComponent<GameplayManager>().BackMenuAction("exit_table");
			break;
		case "SwitchTableBtn":
			GameManager.Instance.SwitchReque = true;
			GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen","TableActions","TableSwitch",0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:TableSwitch");
			transform.parent.parent.GetComponent<GameplayManager>().BackMenuAction("switch_table");
			break;
		default:break;
		}
	}

	public void RemoveMe(){
		transform.GetComponent<SpringPosition> ().target = new Vector3 (0, 465, 0);
		// SpringPosition calls OnCloseAnimCompletion by name when the spring reaches y 465, and
		// that call destroys the menu.
		transform.GetComponent<SpringPosition> ().callWhenFinished = "OnCloseAnimCompletion";
		transform.GetComponent<SpringPosition> ().enabled = true;
	}

	void OnCloseAnimCompletion(){
		Destroy (gameObject);
	}
}
