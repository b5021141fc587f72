/*
 * Any click shows a coming soon message and does nothing else.
 */
using UnityEngine;

public class LbFriendOptCtrl : MonoBehaviour {

	void Start () {
		
	}

    void OnClick()
    {
        GameManager.Instance.ShowErrorMsg("Coming soon...", false);
    }
}
