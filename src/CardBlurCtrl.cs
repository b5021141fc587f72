/*
 * Picks the final face texture for a card image when OnBlurCompletion is called: in the Joker
 * variation, cards named Card_1_1 to Card_1_5 get the Joker texture, and all other cards get
 * CardTexture from the GameplayManager two levels up.
 */
using UnityEngine;

public class CardBlurCtrl : MonoBehaviour {
	
	void Start () {
		
	}
	
	public void OnBlurCompletion(){
		if (GameManager.Instance.table.variation == "Joker")
		{
			if(name == "Card_1_1" || name == "Card_1_2" || name == "Card_1_3" || name == "Card_1_4" || name == "Card_1_5"){

				transform.GetComponent<UITexture>().mainTexture = Resources.Load("Cards/Joker") as Texture;
			}else{

				transform.GetComponent<UITexture>().mainTexture = transform.parent.parent.GetComponent<GameplayManager>().CardTexture;
			} 
		} else
		{
			transform.GetComponent<UITexture>().mainTexture = transform.parent.parent.GetComponent<GameplayManager>().CardTexture;
		}
	}
}
