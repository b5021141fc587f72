/*
 * Plays the dealing animation by switching on pre-placed card objects named Card_<round>_<seat>,
 * one card per timed step, with time counted in frames. Start collects the seat numbers of
 * non-idle players, sorts them ascending and shows the first card. Update moves on one seat per
 * step and wraps to the next round after the last seat. After three rounds it tells the parent's
 * GameplayManager that dealing is done. If no seat qualifies, Start reports completion straight
 * away.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDistAnimCtrl : MonoBehaviour {

	/// <summary>
	/// counter is a frame countdown: 7 frames before the second card, then 14 frames between later
	/// cards. round runs from 1 to 3, and cardNum is the seat number of the card being shown.
	/// </summary>
	int counter = 7,round = 1,cardNum = 1;
	List<int> SeatIndex = new List<int>();
	int SeatIndexCounter;
	bool isAnimComplete;

	void Start () {
		// With sound off, the AudioSource of every one of the 15 card slots (3 rounds by 5 seats)
		// is disabled before any card is activated.
		if(!GameManager.Instance.player.prefrences.soundOn){
			transform.Find("Card_1_3").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_1_1").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_1_2").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_1_4").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_1_5").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_2_1").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_2_2").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_2_3").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_2_4").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_2_5").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_3_1").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_3_2").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_3_3").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_3_4").GetComponent<AudioSource>().enabled = false;
			transform.Find("Card_3_5").GetComponent<AudioSource>().enabled = false;
		}

		// First-round cards start with the blurry Joker image. CardBlurCtrl later swaps in the
		// sharp Joker texture for these same names.
		if (GameManager.Instance.table.variation == "Joker") {
			
			transform.Find("Card_1_1").GetComponent<UITexture>().mainTexture = Resources.Load("Cards/BlurryJoker") as Texture;
			transform.Find("Card_1_2").GetComponent<UITexture>().mainTexture = Resources.Load("Cards/BlurryJoker") as Texture;
			transform.Find("Card_1_3").GetComponent<UITexture>().mainTexture = Resources.Load("Cards/BlurryJoker") as Texture;
			transform.Find("Card_1_4").GetComponent<UITexture>().mainTexture = Resources.Load("Cards/BlurryJoker") as Texture;
			transform.Find("Card_1_5").GetComponent<UITexture>().mainTexture = Resources.Load("Cards/BlurryJoker") as Texture;
		}

		for(int i=0;i< transform.parent.Find("Table").GetComponent<GameTableCtrl>().seatList.Count;i++){
			if(transform.parent.Find("Table").GetComponent<GameTableCtrl>().seatList[i].GetComponentInParent<PlayerCtrl>().PlayerData.state.Equals("Idle"))
				continue;
			// Seat objects must be named Player<n>, and the digits left after removing Player
			// become the seat number. A name without a number makes int.Parse throw.
			SeatIndex.Add(int.Parse(transform.parent.Find("Table").GetComponent<GameTableCtrl>().seatList[i].name.Replace("Player", string.Empty)));
		}
		SeatIndex.Sort();

		round =1;
		if (SeatIndex.Count > 0 && SeatIndexCounter >= 0 && SeatIndexCounter < SeatIndex.Count) {
			cardNum = SeatIndex [SeatIndexCounter];
			string cardnode = "Card_"+round.ToString()+"_"+cardNum.ToString();
			transform.Find (cardnode).gameObject.SetActive (true);
		} else {
			transform.parent.GetComponent<GameplayManager> ().OnCardDistAnimCompleted ();
			return;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isAnimComplete) {
			return;
		}
		counter--;
		if(counter <= 0){
			// Example with seats 1, 3 and 5: Start shows Card_1_1, then steps show Card_1_3,
			// Card_1_5, Card_2_1 (after the wrap) and so on up to Card_3_5. The next wrap sets
			// round to 4, which ends the deal.
			SeatIndexCounter++;
			if (SeatIndexCounter >= SeatIndex.Count) {
				round++;
				SeatIndexCounter = 0;
			}
			if (SeatIndex.Count > 0 && SeatIndexCounter >= 0 && SeatIndexCounter < SeatIndex.Count) {
				cardNum = SeatIndex [SeatIndexCounter];

				// This check runs after the wrap, so the deal ends one step after the last round-3
				// card is shown.
				if(round > 3){
					
					isAnimComplete = true;
					round = 1;
					cardNum = 1;
					counter = 14;

					// In Hukam, the extra card animation is requested before the completion
					// callback.
					if (GameManager.Instance.table.variation == "Hukam") {
						transform.parent.GetComponent<GameplayManager> ().AddHukamCardAnimation ();
					}

					transform.parent.GetComponent<GameplayManager>().OnCardDistAnimCompleted();
					return;
				}
				string cardNode = "Card_"+round.ToString()+"_"+cardNum.ToString();
				transform.Find(cardNode).gameObject.SetActive(true);
				counter = 14;
			} else {
				transform.parent.GetComponent<GameplayManager> ().OnCardDistAnimCompleted ();
			}
		}
	}
}
