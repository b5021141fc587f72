/*
 * Closes the gameplay screen's open panel when the object named CloseBtnTexture is clicked.
 */
using UnityEngine;

public class GiftOptCtrl : MonoBehaviour {

	void Start () {
		
	}

    void OnClick()
    {
        if(name == "CloseBtnTexture")
        {
            transform.parent.parent.GetComponent<GameplayManager>().CloseOpendPanel();
        }
    }
}
