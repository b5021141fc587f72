/*
 * When BonusChipAnimCompleted runs, it tells the parent's StorePanelCtrl and then destroys its own
 * object.
 */
using UnityEngine;

public class BonusChipAniCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	void BonusChipAnimCompleted()
	{
		transform.parent.GetComponent<StorePanelCtrl> ().OnPlaySpinAnimCompleted ();
		Destroy (this.gameObject);
	}
}
