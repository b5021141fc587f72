/*
 * Shows the parent LobbyScreenCtrl's ClaimValue and credits it two seconds later. Meanwhile it
 * spawns a SpinPrefab copy every fourth frame. After eleven spawns it hides ChipSprite. Then, 1.2
 * seconds later, it restores the parent's chip icon and springs itself down; SpringPosition's
 * finish callback destroys it. OnPlaySpinAnimCompleted swaps the parent's chip icon for the glow
 * effect only when the glow is not already active.
 */
using UnityEngine;

public class DailyLoginBonusCtrl : MonoBehaviour {

	public GameObject SpinPrefab;
	int TotalCoin = 0;
	int counter = 0;
	bool ShowAnim = false;
	// Use this for initialization
	void Start () {
		
		// With no positive claim nothing is shown, credited or animated, and this script never
		// starts its closing path.
		if (transform.parent.GetComponent<LobbyScreenCtrl> ().ClaimValue > 0) {
			transform.Find("BonusLabel").GetComponent<UILabel> ().text = transform.parent.GetComponent<LobbyScreenCtrl> ().ClaimValue + "";
			ShowAnim = true;
			Invoke ("ShowClaimAnim",2f);
		}
	}

	void ShowClaimAnim()
	{
		transform.parent.GetComponent<LobbyScreenCtrl> ().IncrementChips (transform.parent.GetComponent<LobbyScreenCtrl> ().ClaimValue);
	}

	void Update()
	{
		// counter reaches 4 and resets, so TotalCoin climbs 1, 2 … 11 over 44 frames with one
		// spawn each; at 11 the run stops.
		if (ShowAnim && TotalCoin<=30) {
			counter++;
			if (counter > 3) {
				counter = 0;
				TotalCoin++;
				PlaySpinAnimation ();
			}
			if (TotalCoin > 10) {
				ShowAnim = false;
				TotalCoin = 0;
				transform.Find("ChipSprite").gameObject.SetActive(false);
				Invoke("ResetParticalAnim",1.2f);
			}
		}
	}

	void ResetParticalAnim()
	{
		transform.parent.Find("ChipGlowEffect").gameObject.SetActive(false);
		transform.parent.Find("ChipsIconSprite").gameObject.SetActive(true);
		transform.GetComponent<SpringPosition> ().target = new Vector3 (0f, -405f, 0f);
		transform.GetComponent<SpringPosition> ().callWhenFinished = "OnCloseAnimCompletion";
		transform.GetComponent<SpringPosition> ().enabled = true;
	}

	void PlaySpinAnimation()
	{
		GameObject singleCard = NGUITools.AddChild (this.gameObject, SpinPrefab);
		singleCard.transform.localPosition = new Vector3 (-200, -210, 0);
	}

	public void OnPlaySpinAnimCompleted()
	{
		if (!transform.parent.Find ("ChipGlowEffect").gameObject.activeSelf) {
			transform.parent.Find ("ChipGlowEffect").gameObject.SetActive (true);
			transform.parent.Find ("ChipsIconSprite").gameObject.SetActive (false);
		}
	}

	void OnCloseAnimCompletion()
	{
		Destroy(this.gameObject);
	}
}
