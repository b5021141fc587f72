/*
 * Shows a dealer message in DealerChatLabel, uppercased. ShowMsgWithTimer counts %SEC down once
 * every 60 fixed steps and closes at zero. ShowMsg can instead close after three seconds. RemoveMe
 * springs the panel to y 465, and SpringPosition's finish callback destroys it.
 */
using UnityEngine;

public class DealerChatCtrl : MonoBehaviour {

	bool IsTimerRunning =false;
	int counter=0;
	string msg = string.Empty;
	int TimerVal = 10;
	// Use this for initialization
	void Start () {
		
	}

	public void ShowMsgWithTimer(string msg,int timerVal){
		this.msg = msg;
		TimerVal = timerVal;
		IsTimerRunning = true;
		transform.Find ("DealerChatLabel").GetComponent<UILabel> ().text = (this.msg.Replace ("%SEC", TimerVal.ToString ())).ToUpper ();
	}

	void FixedUpdate() {
		if (!IsTimerRunning) {
			return;
		}
		counter++;
		// With timerVal 3 the label reads 3, 2, 1, 0 and then closes. A timerVal of 0 shows 0,
		// then -1, then closes. counter is never reset by ShowMsgWithTimer.
		if (counter >= 60) {
			TimerVal--;
			transform.Find ("DealerChatLabel").GetComponent<UILabel> ().text = (msg.Replace ("%SEC", TimerVal.ToString ())).ToUpper ();
			counter = 0;
			if (TimerVal <= 0) {
				IsTimerRunning = false;
				RemoveMe ();
			}
		}
	}

	public void ShowMsg(string msg,bool autoDelete)
	{
		transform.Find ("DealerChatLabel").GetComponent<UILabel> ().text = msg.ToUpper();
		if (autoDelete) {
			Invoke ("RemoveMe", 3f);
		}
	}

	void RemoveMe()
	{
		transform.GetComponent<SpringPosition> ().target = new Vector3 (0f, 465f, 0f);
		transform.GetComponent<SpringPosition> ().callWhenFinished = "OnCloseAnimCompletion";
		transform.GetComponent<SpringPosition> ().enabled = true;
	}

	void OnCloseAnimCompletion()
	{
		Destroy(this.gameObject);
	}
}
