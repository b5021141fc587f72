/*
 * Closes the open gameplay panel only when the clicked object is named CloseBtnTexture.
 */
using UnityEngine;

public class DealerOptCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	void OnClick()
	{
		if (transform.name == "CloseBtnTexture")
		{
			transform.parent.parent.GetComponent<GameplayManager>().CloseOpendPanel();
		}
	}
}
