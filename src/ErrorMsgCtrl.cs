/*
 * Shows an error panel whose message is upper-cased and whose OK button is optional. When the OK
 * button is shown, the panel hides itself after 6 seconds and runs FbUserFlow. The same script
 * also sits on the CloseTexture and OkTexture child objects. Their OnClick reaches the parent's
 * ErrorMsgCtrl, hides the panel, and runs the same flow when ShowOkBtn is set.
 */
using UnityEngine;

public class ErrorMsgCtrl : MonoBehaviour {

	/// <summary>
	/// Set by UpdateErrorMsg and read by the child buttons' OnClick to decide whether closing the
	/// panel also starts FbUserFlow.
	/// </summary>
	public bool ShowOkBtn;

	void Start () {

	}
	
	public void UpdateErrorMsg (string txt, bool showOkBtn = false) {

		ShowOkBtn = showOkBtn;
		transform.Find("ErrorMsgLabel").GetComponent<UILabel>().text = txt.ToUpper();

		if(ShowOkBtn) {
			transform.Find("OkTexture").gameObject.SetActive(true);
			transform.Find("OkLabel").gameObject.SetActive(true);
			// With the OK row shown, the message sits higher (y 25 instead of 10) to leave room
			// for it.
			transform.Find("ErrorMsgLabel").transform.localPosition = new Vector3(-160, 25, 0);
			// AutoRemove checks activeSelf, so the flow does not run from here if a click has
			// already hidden the panel.
			Invoke("AutoRemove", 6.0f);
		}
		else {
			transform.Find("OkTexture").gameObject.SetActive(false);
			transform.Find("OkLabel").gameObject.SetActive(false);
			transform.Find("ErrorMsgLabel").transform.localPosition = new Vector3(-160, 10, 0);
		}
	}

	void AutoRemove () {
		if(gameObject.activeSelf) {
			FbUserFlow();
			transform.gameObject.SetActive(false);
		}
	}

	public void FbUserFlow(){
		GameManager.Instance.GoogleAnalytics.LogEvent("LoadingScreen", "LoadingActions", "Fb2GuestLogin", 0);	
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LoadingScreen:LoadingActions:Fb2GuestLogin");
		
		GameManager.Instance.Registration("1");
	}

	/// <summary>
	/// Runs on the child button objects, not on the panel. The object name picks the branch, and
	/// transform.parent is the panel that holds the controller.
	/// </summary>
	void OnClick () {
		if(name == "CloseTexture") {
			if(transform.parent.GetComponent<ErrorMsgCtrl>().ShowOkBtn) {
				transform.parent.GetComponent<ErrorMsgCtrl>().FbUserFlow();
			}
			transform.parent.gameObject.SetActive(false);
		}
		if(name == "OkTexture") {
			if(transform.parent.GetComponent<ErrorMsgCtrl>().ShowOkBtn) {
				transform.parent.GetComponent<ErrorMsgCtrl>().FbUserFlow();
			}
			transform.parent.gameObject.SetActive(false);
		}
	}
}
