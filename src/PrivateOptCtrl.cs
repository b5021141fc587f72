/*
 * Routes clicks from private game panel buttons by the GameObject's own name. Variation buttons
 * store the choice on the PrivateTableCtrl three levels up and refresh its visuals, create and
 * buy-chips buttons forward to it, and the close button asks the LobbyScreenCtrl two levels up to
 * remove the panel.
 */
using UnityEngine;

public class PrivateOptCtrl : MonoBehaviour {

	void Start () {
	}

	void OnClick(){
		// Names not listed do nothing, so renaming a button in the scene silently drops its
		// action.
		switch(name){
		case "ClassicBtn":
			transform.parent.parent.parent.GetComponent<PrivateTableCtrl> ().SelectedVariation = "Classic";
			transform.parent.parent.parent.GetComponent<PrivateTableCtrl> ().UpdateVariation ();
			break;
		case "JokerBtn":
			transform.parent.parent.parent.GetComponent<PrivateTableCtrl> ().SelectedVariation = "Joker";
			transform.parent.parent.parent.GetComponent<PrivateTableCtrl> ().UpdateVariation ();
			break;
		case "HukamBtn":
			transform.parent.parent.parent.GetComponent<PrivateTableCtrl> ().SelectedVariation = "Hukam";
			transform.parent.parent.parent.GetComponent<PrivateTableCtrl> ().UpdateVariation ();
			break;
		case "MuflisBtn":
			transform.parent.parent.parent.GetComponent<PrivateTableCtrl> ().SelectedVariation = "Muflis";
			transform.parent.parent.parent.GetComponent<PrivateTableCtrl> ().UpdateVariation ();
			break;
		case "CreateBtn":
			transform.parent.parent.parent.GetComponent<PrivateTableCtrl> ().OnCreateTable ();
			break;
		case "BuyChipsBtn":
			transform.parent.parent.parent.GetComponent<PrivateTableCtrl> ().OnBuyChips ();
			break;
		case "CloseBtnTexture":
			transform.parent.parent.GetComponent<LobbyScreenCtrl>().RemovePrivateGamePanel();
			break;
		}
	}

}
