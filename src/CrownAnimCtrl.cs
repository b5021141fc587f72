/*
 * Moves the crown from one seat to another with an NGUI TweenPosition. Seat names Player1 to
 * Player5 map to fixed local positions, and any other name leaves that end of the move at the
 * origin.
 */
using UnityEngine;

public class CrownAnimCtrl : MonoBehaviour {

	void Start () {
		
	}
	
	public void PlayCrownAnim(string seatFrom,string seatTo){

		float fromX = 0.0f,fromY = 0.0f,toX = 0.0f,toY = 0.0f;

		switch (seatFrom) {
		case "Player1":
			fromX = 196;
			fromY = 190;
			break;
		case "Player2":
			fromX = 436;
			fromY = 190;
			break;
		case "Player3":
			fromX = -91;
			fromY = -98;
			break;
		case "Player4":
			fromX = -585;
			fromY = 190;
			break;
		case "Player5":
			fromX = -354;
			fromY = 190;
			break;
		}

		switch (seatTo) {
		case "Player1":
			toX = 196;
			toY = 190;
			break;
		case "Player2":
			toX = 436;
			toY = 190;
			break;
		case "Player3":
			toX = -91;
			toY = -98;
			break;
		case "Player4":
			toX = -585;
			toY = 190;
			break;
		case "Player5":
			toX = -354;
			toY = 190;
			break;
		}
		// The tween is reset and the object is placed at the start point before it is set up
		// again, so a replay starts from the new seat and not from where the last tween stopped.
		transform.GetComponent<TweenPosition> ().Reset ();
		transform.localPosition = new Vector3 (fromX, fromY, 0);

		// The crown is 1.2 times larger when it goes to Player3: 84 by 58.8, against 70 by 49 for
		// the other seats.
		if (seatTo.Equals ("Player3")) {
			transform.localScale = new Vector3 (84, 58.8f, 0);
		} else {
			transform.localScale = new Vector3 (70, 49, 0);
		}

		transform.GetComponent<TweenPosition>().delay = 0.1f;
		transform.GetComponent<TweenPosition>().duration = 0.6f;
		transform.GetComponent<TweenPosition>().method = UITweener.Method.EaseInOut;
		transform.GetComponent<TweenPosition>().from = new Vector3(fromX,fromY,0);
		transform.GetComponent<TweenPosition>().to = new Vector3(toX,toY,0);
		transform.GetComponent<TweenPosition> ().enabled = true;
	}

	void OnAnimComplete(){
		gameObject.SetActive (false);
	} 

}
