/*
 * Makes the CreateTableBtn and HistoryTableBtn tabs behave like radio buttons: clicking the off
 * tab turns it on, tells the parent PrivateTableCtrl which container to show, turns the sibling
 * tab off, and swaps OnTexture and OffTexture to match.
 */
using UnityEngine;

public class PrivateTabCtrl : MonoBehaviour {

	public bool isOn = false;

	// Use this for initialization
	void Start () {
		UpdateState ();
	}

	void OnClick(){
		// Clicking a tab that is already on is ignored, so OnAction is not repeated.
		if (isOn)
			return;
		
		isOn = !isOn;
		transform.parent.GetComponent<PrivateTableCtrl> ().OnAction (name);
		if (name == "CreateTableBtn") {
			transform.parent.Find ("HistoryTableBtn").GetComponent<PrivateTabCtrl> ().isOn = false;
			transform.parent.Find ("HistoryTableBtn").GetComponent<PrivateTabCtrl> ().UpdateState ();
		} else if (name == "HistoryTableBtn") {
			transform.parent.Find ("CreateTableBtn").GetComponent<PrivateTabCtrl> ().isOn = false;
			transform.parent.Find ("CreateTableBtn").GetComponent<PrivateTabCtrl> ().UpdateState ();
		}
			
		UpdateState ();
	}

	public void UpdateState(){
		
		if (isOn) {
			transform.Find ("OnTexture").gameObject.SetActive (true);
			transform.Find ("OffTexture").gameObject.SetActive (false);
		} else {
			transform.Find ("OnTexture").gameObject.SetActive (false);
			transform.Find ("OffTexture").gameObject.SetActive (true);
		}
	}
}
