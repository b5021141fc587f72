/*
 * A click on CloseBtnTexture asks the grandparent GameplayManager to close the open panel.
 */
using UnityEngine;

public class InfoOptCtrl : MonoBehaviour {

    void Start()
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
