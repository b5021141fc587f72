/*
 * When the spin finishes, it notifies the owning PlayerCtrl, plays the boot sound and destroys
 * itself.
 */
using UnityEngine;

public class SpinAnimationCtrl : MonoBehaviour {

    void SpinAnimCompleted()
    {
        transform.parent.parent.parent.GetComponent<PlayerCtrl>().OnSpinAnimCompleted();
        transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager>().PlaySound("boot");
        Destroy(transform.gameObject);
    }
}
