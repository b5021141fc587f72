/*
 * Closes the avatar panel when "CloseBtnTexture" is clicked, but only if the object two levels up
 * is the lobby clone carrying LobbyScreenCtrl.
 */
using UnityEngine;

public class AvatarOtpCtrl : MonoBehaviour
{
    // Use this for initialization
    void Start () {
		
	}

    void OnClick()
    {
        if (name == "CloseBtnTexture")
        {
            if (transform.parent.parent.name == "LobbyScreen(Clone)")
            {
                transform.parent.parent.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
            }
        }
    }
}
