/*
 * Button handler for a message box: NoBtn destroys the parent box object.
 */
using UnityEngine;

public class MessageBoxCtrl : MonoBehaviour {

	void Start () {
	
	}

	void OnClick () {
			if(gameObject.name == "YesBtn"){
				
			}
			if(gameObject.name == "NoBtn"){
					Destroy(transform.parent.gameObject);
			}
	}
}
