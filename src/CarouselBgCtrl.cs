/*
 * Clicking the carousel background closes whichever lobby panel is open.
 */
using UnityEngine;

public class CarouselBgCtrl : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void OnClick()
	{
		GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().CloseOpenedPanel();
	}
}
