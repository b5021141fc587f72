/*
 * Tooltip popup that turns on its sound if the player allows it and destroys itself when closed.
 */
using UnityEngine;

public class ToolTipPopupCtrl : MonoBehaviour {

    void Start()
    {
        if (GameManager.Instance.player.prefrences.soundOn)
        {
            transform.GetComponent<AudioSource>().enabled = true;
        }
    }

    void OnCloseAnimCompleted()
    {
        Destroy(gameObject);
    }
}
