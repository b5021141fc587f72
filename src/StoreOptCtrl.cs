/*
 * Routes store clicks by object name: closing goes to the LobbyScreenCtrl or GameplayManager two
 * levels up, anything else selects via the parent StoreSingleCtrl.
 */
using UnityEngine;

public class StoreOptCtrl : MonoBehaviour {
	
	void OnClick(){
		if(name == "CloseBtnTexture"){
			if(transform.parent.parent.name == "LobbyScreen(Clone)"){
				transform.parent.parent.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
			}else if(transform.parent.parent.name == "GameplayScreen(Clone)"){
				transform.parent.parent.GetComponent<GameplayManager>().CloseOpendPanel();
			}
		}else{
			transform.parent.GetComponent<StoreSingleCtrl>().OnOptSelection();
		}
	}

}
