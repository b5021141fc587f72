/*
 * Popup that plays its sound when sound is on and destroys itself once its close animation
 * completes.
 */
using UnityEngine;

public class MsgPopupCtrl : MonoBehaviour {

	void Start () {
		if(GameManager.Instance.player.prefrences.soundOn) {
			transform.GetComponent<AudioSource>().enabled = true;
		}
	}

	void OnCloseAnimCompleted () {
		Destroy(gameObject);
	}
}
