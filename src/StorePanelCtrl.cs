/*
 * Runs the store panel in one of two modes picked by GameManager.OpenStoreForAll: a chip store
 * with a timed free-bonus entry, or only the first-purchase offer. In store mode GetRealData asks
 * for the store items and the daily login bonus; each reply raises CallResponseCounter, and
 * whichever comes second builds the list, so their order doesn't matter. The bonus entry is added
 * last, so the child item(StoreItems.Count - 1) is the bonus row. FixedUpdate ticks TimeLeft and
 * the claim coin animation; OnCloseAnimCompletion restores store mode and destroys the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StorePanelCtrl : MonoBehaviour {
	
	public GameObject SpinPrefab;
	public GameObject StoreSinglePrefab;
	int XpForClaim;
	/// <summary>
	/// Seconds left on the shown countdown: the first-purchase offer in offer mode, the bonus entry
	/// in store mode.
	/// </summary>
	int TimeLeft = 0;
	public bool StartTimer = false;
	bool IsFirstTime = true;
	//these variable used for getting two api in async
	int counter = 0;
	/// <summary>
	/// Reaches 2 once both the store items and the daily bonus reply are in; only then is the list
	/// built.
	/// </summary>
	int CallResponseCounter = 0;
	/// <summary>
	/// Server items in reply order, with the bonus entry appended last; an entry's index is its
	/// itemN child name.
	/// </summary>
	List<TpStoreItem> StoreItems = new List<TpStoreItem>();
	int TotalCoin;
	int animcounter;
	bool ShowAnim;
	int ShowClaimAnimation;
	string FirstPurchaseOfferSKU;
	int FirstPurchaseOfferTime;
	public GameObject DailyLoginEffectPrefab;
	GameObject DailyLoginEffect;
	// Use this for initialization
	void Start () {
		
		if(GameManager.Instance.player.prefrences.soundOn){
			transform.GetComponent<AudioSource>().enabled = true;
		}

		// Store mode shows a preloader and requests data after half a second; offer mode hides the
		// store parts and leaves only FirstPurchaseOffer, filled later by
		// UpdateFirstPurchaseOffer.
		if(GameManager.Instance.OpenStoreForAll){
			GameManager.Instance.GoogleAnalytics.LogScreen (new AppViewHitBuilder().SetScreenName("StorePanel"));
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Panel:StorePanel");
			transform.Find("PreloaderTexture").gameObject.SetActive(true);
				Invoke("GetRealData", 0.5f);
		}else{
			transform.Find("StoreScrollerTexture").gameObject.SetActive(false);
			transform.Find("StoreScroller").gameObject.SetActive(false);
			transform.Find("HeadingTexture").gameObject.SetActive(false);
			transform.Find("SunnyTexture").gameObject.SetActive(false);
			transform.Find("FirstPurchaseOffer").gameObject.SetActive(true);
		}
	}

	public void BuyFirstOffer(){
		// No SKU is known until UpdateFirstPurchaseOffer runs, so a click before that does
		// nothing.
		if(FirstPurchaseOfferSKU != null){
			GameManager.Instance.BuyIAP(FirstPurchaseOfferSKU, true);
			GameManager.Instance.GoogleAnalytics.LogEvent("OfferPanel",
			                                              "OfferPanelAction",
			                                              FirstPurchaseOfferSKU,
			                                              0L);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("OfferPanel:OfferPanelAction:"+FirstPurchaseOfferSKU);
		}
	}

	public void UpdateFirstPurchaseOffer(string chips, string price, string sku, string time_remain, string cap, string cta, string sub){


		// Unity reports a destroyed component as null, so a reply arriving after the panel closed
		// stops here.
		if(this == null){
			return;
		}
		FirstPurchaseOfferSKU = sku;
		// time_remain must be an integer string; a positive value starts the FixedUpdate
		// countdown.
		TimeLeft = int.Parse(time_remain);
		if(TimeLeft > 0){
			StartTimer = true;
		}
		// A non-empty localized store price wins; otherwise the raw price gets a "$ " prefix, e.g.
		// "4.99" shows as "$ 4.99".
		string localizedPrice = Unibiller.GetPurchasableItemById(FirstPurchaseOfferSKU).localizedPriceString;
		if(localizedPrice != null && localizedPrice.Length > 0){
		string Localprice = Unibiller.GetPurchasableItemById(FirstPurchaseOfferSKU).localizedPriceString;
		price = Localprice;
		}else{
		price = "$ "+price;
		}
		// Hyphens become spaces before upper-casing, so "10-million" and "$ 4.99" give "10 MILLION
		// FOR ONLY $ 4.99".
		chips = chips.Replace("-", " ");
		transform.Find("FirstPurchaseOffer/PriceLabel").GetComponent<UILabel>().text = chips.ToUpper()+" FOR ONLY "+price;
		transform.Find("FirstPurchaseOffer/SpecialOfferLabel").GetComponent<UILabel>().text = cap;
		if(GameManager.Instance.player.IsBusted){
			transform.Find("FirstPurchaseOffer/Videolabel").gameObject.SetActive(true);
			transform.Find("FirstPurchaseOffer/VideoPlayBtn").gameObject.SetActive(true);
		}
		if(TimeLeft == 0){
			transform.Find("FirstPurchaseOffer/WatchIcon").gameObject.SetActive(false); 
			transform.Find("FirstPurchaseOffer/24OnlyLbl").gameObject.SetActive(false);
			transform.Find("FirstPurchaseOffer/HrOnlyLbl").gameObject.SetActive(false);
			transform.Find("FirstPurchaseOffer/TimeLabel").gameObject.SetActive(false);
		}else{
			transform.Find("FirstPurchaseOffer/WatchIcon").gameObject.SetActive(true); 
			transform.Find("FirstPurchaseOffer/24OnlyLbl").gameObject.SetActive(true);
			transform.Find("FirstPurchaseOffer/HrOnlyLbl").gameObject.SetActive(true);
			transform.Find("FirstPurchaseOffer/TimeLabel").gameObject.SetActive(true);
		}
				
	}

	void GetRealData(){
		// Subscribes before asking, so the store items reply reaches GetStoreItemsSuccess; the
		// daily bonus check is started alongside.
		GameManager.Instance.onGetStoreItemSuccess+=new GameManager.GET_STORE_ITEMS_SUCCESS(GetStoreItemsSuccess);
		GameManager.Instance.GetStoreItems();
		GameManager.Instance.CheckDailyLoginBonus();
	}


	void GetStoreItemsSuccess(SimpleJSON.JSONNode list){
		// Unsubscribes at once so a later store items reply doesn't add the items to this panel a
		// second time.
		GameManager.Instance.onGetStoreItemSuccess-=new GameManager.GET_STORE_ITEMS_SUCCESS(GetStoreItemsSuccess);
		CallResponseCounter ++;
		bool AnyOffer = false;
		if(this == null){
			return;
		}
		for (int i = 0; i < list.Count; i++){
			TpStoreItem storeItem = new TpStoreItem();
			storeItem.id = list[i]["id"];
			storeItem.sku = list[i]["sku"];
			storeItem.name = list[i]["name"];
			// chips and the four flags go through int.Parse and bool.Parse, which throw on a
			// malformed value.
			storeItem.qty = int.Parse(list[i]["chips"]);
			storeItem.beg_date = list[i]["beg_date"];
			storeItem.end_date = list[i]["end_date"];
			storeItem.gp = bool.Parse(list[i]["gp"]);
			storeItem.amz = bool.Parse(list[i]["amz"]);
			storeItem.ios = bool.Parse(list[i]["ios"]);
			storeItem.enabled = bool.Parse(list[i]["enabled"]);
			storeItem.price = list[i]["price"]; 
			// An offer counts when the field exists and isn't the text "null"; its chips and tag
			// are stored and its sku replaces the item's own.
			if(list[i]["offer"] != null && list[i]["offer"].Value != "null"){
				storeItem.anyOffer = true;
				AnyOffer = true;
				storeItem.offer = new StoreOffer();
				storeItem.offer.chips = int.Parse(list[i]["offer"]["chips"]);
				storeItem.offer.tag = list[i]["offer"]["tag"];
				storeItem.sku = list[i]["offer"]["sku"];
			}else{
				storeItem.anyOffer = false;
			}
			StoreItems.Add(storeItem);
		}
		if(AnyOffer){
			transform.Find("OfferLabel").gameObject.SetActive(true);
		}else{
			transform.Find("OfferLabel").gameObject.SetActive(false);
		}
		if(CallResponseCounter == 2){
			AddItemsInScroller();
		}
	}


	void FixedUpdate(){
		
		// Ticks once per 60 calls: with TimeLeft 3662 it drops to 3661 and shows 01:01:01.
		if((++counter) >= 60){
			if(StartTimer){
					TimeLeft --;
					// On expiry, offer mode blanks its timer; store mode turns the bonus entry
					// into FREE with its qty and effect shown.
					if(TimeLeft <= 0){
						if(!GameManager.Instance.OpenStoreForAll){
							transform.Find("FirstPurchaseOffer/TimeLabel").GetComponent<UILabel>().text = string.Empty;
							StartTimer = false;
						}else{
							transform.Find("StoreScroller/item"+(StoreItems.Count - 1)+"/ChipsBtn/Label").GetComponent<UILabel>().text = "FREE";
							transform.Find("StoreScroller/item"+(StoreItems.Count - 1)+"/ChipsLbl").GetComponent<UILabel>().text = transform.Find("StoreScroller/item"+(StoreItems.Count - 1)).GetComponent<StoreSingleCtrl>().ItemDetail.qty.ToString();
							transform.Find("StoreScroller/item"+(StoreItems.Count - 1)+"/FreeButtoneffect").gameObject.SetActive(true);
							StartTimer = false;
						}
					}else if(!GameManager.Instance.OpenStoreForAll){
						TimeSpan ts = TimeSpan.FromSeconds(TimeLeft);
						string hrs;
						if(ts.Hours.ToString().Length<2){
							hrs = "0"+ts.Hours;
						}else{
							hrs = ""+ts.Hours;
						}
					    string min;
						if(ts.Minutes.ToString().Length<2){
							min = "0"+ts.Minutes;
						}else{
							min = ""+ts.Minutes;
						}
						string sec;
						if(ts.Seconds.ToString().Length<2){
							sec = "0"+ts.Seconds;
						}else{
							sec = ""+ts.Seconds;
						}

						transform.Find("FirstPurchaseOffer/TimeLabel").GetComponent<UILabel>().text = hrs+":"+min+":"+sec;
					}else{
						TimeSpan ts = TimeSpan.FromSeconds(TimeLeft);
						string hrs;
						if(ts.Hours.ToString().Length<2){
							hrs = "0"+ts.Hours;
						}else{
							hrs = ""+ts.Hours;
						}
						string min;
						if(ts.Minutes.ToString().Length<2){
							min = "0"+ts.Minutes;
						}else{
							min = ""+ts.Minutes;
						}
						string sec;
						if(ts.Seconds.ToString().Length<2){
							sec = "0"+ts.Seconds;
						}else{
							sec = ""+ts.Seconds;
						}

						transform.Find("StoreScroller/item"+(StoreItems.Count - 1)+"/ChipsBtn/Label").GetComponent<UILabel>().text = hrs+":"+min+":"+sec;
					}
			}
			counter = 0;
		}
		// Claim coin animation: TotalCoin climbs from 0 to 21 with one coin spawned per step, then
		// the spin sprite hides and ResetParticalAnim runs 1.2 seconds later.
		if(ShowAnim && TotalCoin <= 30){
			animcounter ++;
			if(animcounter > 3){
				animcounter = 0;
				TotalCoin ++;
				PlaySpinAnimation();
			}
			if(TotalCoin > 20){
				ShowAnim = false;
				TotalCoin = 0;
				transform.Find("BonusChipSpinSprite(Clone)").gameObject.SetActive(false);
				Invoke("ResetParticalAnim", 1.2f);
			}
		}
	}

	public void OnClaimSuccessfully(string time_left, string next_bonus_val){
		// Resets the bonus entry after a claim, restarts its countdown from time_left and starts
		// the coin animation in FixedUpdate.
		try{
		transform.Find("StoreScroller/item"+(StoreItems.Count - 1)+"/ChipsLbl").GetComponent<UILabel>().text = "FREE CHIPS";
		transform.Find("StoreScroller/item"+(StoreItems.Count - 1)+"/FreeButtoneffect").gameObject.SetActive(false);
		TimeLeft = int.Parse(time_left);
		StartTimer = true;
		ShowAnim = true;
		}catch(UnityException){}
	}

	public void DailyBonusResponse(int xp, int time_left){
		// In offer mode this is ignored, so no list is built from a bonus reply there.
		if(!GameManager.Instance.OpenStoreForAll)
		{
			return;
		}

		CallResponseCounter ++;
		XpForClaim = xp;
		TimeLeft = time_left;
		if(CallResponseCounter == 2){
			AddItemsInScroller();
		}
	}
	
	void AddItemsInScroller(){
		if(this == null){
			return;
		}
		// The bonus entry has only qty and, when ready, the price "Free"; it is appended after the
		// server items.
		var offerItem = new TpStoreItem();
		offerItem.qty = XpForClaim;
		TimeSpan ts;
		if(TimeLeft <= 0){
			offerItem.price = "Free";
			StartTimer = false;
		}else{
			
			ts = TimeSpan.FromSeconds(TimeLeft);
			StartTimer = true; 
		}
		
		StoreItems.Add(offerItem);
		float posX = -190f;
		float posY = 230f;
		float YInc = 99f;
		for (int i = 0; i < StoreItems.Count; i++){
			GameObject storeItem = NGUITools.AddChild(transform.Find("StoreScroller").gameObject, StoreSinglePrefab.gameObject);
			storeItem.transform.localPosition = new Vector3(posX, posY, 0);
			storeItem.GetComponent<StoreSingleCtrl>().UpdateWithData(StoreItems[i]);
			// With exactly four entries a three-step gap follows the third, putting the bonus row
			// at -265 instead of -67 (rows at 230, 131, 32).
			if(StoreItems.Count == 4 && i == 2){
				posY -= YInc*3;
			}else{
				posY -= YInc;
			}
			storeItem.name = "item"+i;
		}
		if(TimeLeft <= 0){
			transform.Find("StoreScroller/item"+(StoreItems.Count - 1)+"/FreeButtoneffect").gameObject.SetActive(true);
		}else{
			ts = TimeSpan.FromSeconds(TimeLeft);
			// This first text is unpadded, e.g. 3661 seconds shows 1:1:1, until FixedUpdate's next
			// tick writes the padded form.
			transform.Find("StoreScroller/item"+(StoreItems.Count - 1)+"/ChipsBtn/Label").GetComponent<UILabel>().text = ts.Hours+":"+ts.Minutes+":"+ts.Seconds;
			transform.Find("StoreScroller/item"+(StoreItems.Count - 1)+"/FreeButtoneffect").gameObject.SetActive(false);
		}
		transform.Find("PreloaderTexture").gameObject.SetActive(false);
	}

	void PlaySpinAnimation(){
		float Baseposy = 175f;
		float yinc = 100f;
		// Coins start near the bonus row: with four entries y = 175 - 3*100 - 200 = -325, and each
		// flies to (-109, 337).
		Baseposy -= yinc * (StoreItems.Count - 1);
		if(StoreItems.Count == 4){
			Baseposy -= yinc * 2;
		}
		GameObject spinItem = NGUITools.AddChild(gameObject, SpinPrefab.gameObject);
		spinItem.GetComponent<UISprite>().depth = 40;
		spinItem.GetComponent<TweenPosition>().from = new Vector3(320f, Baseposy, 0f);
		spinItem.GetComponent<TweenPosition>().to = new Vector3(-109f, 337f, 0f);
		spinItem.GetComponent<TweenPosition>().enabled = true;
	}
	
	/// <summary>
	/// Each call plays the parent screen's gold chip animation; only the first refreshes the
	/// gameplay top bar or adds the lobby's ClaimValue to its chips.
	/// </summary>
	public void OnPlaySpinAnimCompleted(){

		if(transform.parent.name.Equals("GameplayScreen(Clone)")){
			transform.parent.GetComponent<GameplayManager>().PlayGoldChipAnim();
			ShowClaimAnimation ++;
			if(ShowClaimAnimation == 1){
				transform.parent.GetComponent<GameplayManager>().UpdateTopBarDetail();
			}
		}else{
			transform.parent.GetComponent<LobbyScreenCtrl>().PlayGoldChipAnim();
			ShowClaimAnimation ++;
			if(ShowClaimAnimation == 1){
			transform.parent.GetComponent<LobbyScreenCtrl>().IncrementChips(transform.parent.GetComponent<LobbyScreenCtrl>().ClaimValue);
			}
		}
	}
	void OnCloseAnimCompletion(){
		if(TimeLeft <= 0 && GameManager.Instance.OpenStoreForAll ){
			GameManager.Instance.GoogleAnalytics.LogEvent("StorePanel",
			                                              "StoreActions", 
			                                              "BonusNotCollected",
			                                              0L);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StorePanel:StoreActions:BonusNotCollected");
		}

		if(transform.parent.name == "GameplayScreen(Clone)"){
			GameManager.Instance.GoogleAnalytics.LogScreen (new AppViewHitBuilder().SetScreenName("TableScreen"));
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:TableScreen");
		}else{
			GameManager.Instance.GoogleAnalytics.LogScreen (new AppViewHitBuilder().SetScreenName("LobbyScreen"));
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:LobbyScreen");
		}
		// Restores store mode, so the next panel opens as the full store, then removes this panel.
		GameManager.Instance.OpenStoreForAll = true;
		Destroy(gameObject);
	}

}
