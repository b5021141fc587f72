/*
 * Shows the table's hukum card: Start names the front sprite after it, and OnBlurCompletion swaps
 * the plain card texture for the back, front and hukum pieces.
 */
using UnityEngine;

public class HukamCardAnimCtrl : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{	
		transform.Find("FrontCardSprite").GetComponent<UISprite>().spriteName = 
            GameManager.Instance.table.hukumCardVal;
	}
	public void OnBlurCompletion()
	{
		transform.Find("CardTexture").gameObject.SetActive(false);
		transform.Find("BackCardTexture").gameObject.SetActive(true);
		transform.Find("FrontCardSprite").gameObject.SetActive(true);
		transform.Find("HukumTexture").gameObject.SetActive(true);    
	}
}
