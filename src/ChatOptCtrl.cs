/*
 * Lets the "CloseBtnTexture" button ask the GameplayManager two levels up to close the open panel.
 */
using UnityEngine;

public class ChatOptCtrl : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
	}
	
	void OnClick()
    {
        if (name == "CloseBtnTexture")
        {
            transform.parent.parent.GetComponent<GameplayManager>().CloseOpendPanel();
        }
    }
}
