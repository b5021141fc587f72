/*
 * Lets the button named "CloseBtnTexture" ask the LobbyScreenCtrl two levels up to close the open
 * panel.
 */
using UnityEngine;

public class AchievementOptCtrl : MonoBehaviour
{  // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
         if (name == "CloseBtnTexture")
        {
            transform.parent.parent.GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
        }
    }
}
