/*
 * Runs the card-table screen: it sets the table's look from the dealer and variation, turns button
 * presses into calls on the shared GameManager, and opens or closes the slide-in panels, popups
 * and effects that sit over the table. Most panels are spawned from prefabs with
 * NGUITools.AddChild, slide in with SpringPosition, and slide out with OnCloseAnimCompletion named
 * as the finish callback. CloseOpendPanel is run before a new panel opens, so usually only one is
 * on screen, and each private GameObject field is the handle for one live panel. Sounds are gated
 * on the player's sound preference. Timed Invoke calls add delayed tooltips, auto-close the info
 * panel and check the connection every 30 seconds.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameplayManager : MonoBehaviour {

	/// <summary>
	/// Prefab for the small achievement popup that slides up at the bottom left; its live copy is
	/// InGameAchievementPopup.
	/// </summary>
	public GameObject InGameAchievementPopupPrefab;
	
	public GameObject ChatPanelPrefab;
	private GameObject ChatPanel;
	
	public GameObject StorePanelPrefab;
	private GameObject StorePanel;
	private GameObject InGameAchievementPopup;

	public GameObject WinAnimationPrefab;
	public GameObject SideShowPanelPrefab;
	private GameObject SideShowPanel;

	public GameObject InfoPanelPrefab;
	private GameObject InfoPanel;

	public GameObject DealerChatPrefab;
	private GameObject DealerChat;

	public GameObject BackMenuPrefab;
	private GameObject GameBackMenu;

	public GameObject GiftPanelprefab;
	private GameObject GiftPanel;

	public GameObject ProfilePanelprefab;
	private GameObject ProfilePanel;

	public GameObject InvitePanelPrefab;
	private GameObject InvitePanel;

	public GameObject CardDistAnimPrefab;
	private GameObject CardDistAnim;

	public GameObject DealerPanelPrefab;
	private GameObject DealerPanel;

	public GameObject MsgPopupPrefab;
	public GameObject ToolTipPopupPrefab;
	private GameObject MsgPopup;

	public GameObject AchievementDetailedPrefab;
	private GameObject AchievementDetailedPanel;

	public Texture2D CardTexture;
	public GameObject TrailAnimPrefab;
	public GameObject BetAnimPrefab;
	public GameObject LevelUpStarAnimPrefab;
	public GameObject LevelUpAnimPrefab;
	public GameObject HukamCardAnimPrefab;
	private GameObject HukamCardAnim;
	public GameObject LevelUpAnim;

	public AudioClip TimerSnd;
	public AudioClip TimerShortSnd;
	public AudioClip SeeCardSnd;
	public AudioClip PackedSnd;
	public AudioClip RevealCardSnd;
	public AudioClip WinMeSnd;
	public AudioClip TurnStartSnd;
	public AudioClip OppTurnStartSnd;
	public AudioClip SideShowSnd;
	public AudioClip BootSnd;
	public AudioClip Gift1Snd;
	public AudioClip Gift2Snd;
	public AudioClip Gift3Snd;
	public AudioClip Gift4Snd;
	public AudioClip Gift5Snd;
	public AudioClip Gift6Snd;
	public AudioClip Gift7Snd;
	public AudioClip Gift8Snd;
	public AudioClip Gift9Snd;
	public AudioClip Gift10Snd;
	public AudioClip Gift11Snd;
	public AudioClip Gift12Snd;
	/// <summary>
	/// Starts at -1 and goes up by one each time a card deal animation finishes, so it reads 0
	/// after the first deal.
	/// </summary>
	public int CanShowSeeBtn = -1;
	/// <summary>
	/// Loaded in Start from PlayerPrefs: true when the stored "tp_acted_first_time" int is nonzero,
	/// false when it is 0 or was never stored.
	/// </summary>
	public bool PlayerActedFirstTime;
	private GameObject TipMsgPopup;
	public GameObject BigWinEffectPrefab;
	private GameObject BigWinEffect;
	/// <summary>
	/// Index of the next entry in DealerChatMessages.PlayerTip to show. AddToolTipPopup reads it,
	/// may step it over tips that do not fit the player's state, and moves it on after showing a
	/// tip.
	/// </summary>
	public int UserTipCounter;

	/// <summary>
	/// Counts this table visit first, since the tooltip check at the end of Start needs
	/// PlayerGameCounter to be exactly 1 on a new user's first table.
	/// </summary>
	void Start(){
		GameManager.Instance.PlayerGameCounter++;
		if(PlayerPrefs.GetInt("tp_acted_first_time")==0)
		{
			this.PlayerActedFirstTime = false;
		}else{
			this.PlayerActedFirstTime = true;
		}

		GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen", "TableActions", "TableJoined", 0);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:TableActions:TableJoined");

		this.UpdateTopBarDetail();
		// Opens the info panel with auto-remove set, so it slides away on its own after 5 seconds.
		this.AddInfoPanel(true);
		GameManager.Instance.GoogleAnalytics.LogScreen((new AppViewHitBuilder()).SetScreenName("TableScreen"));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:TableScreen");

		// The dealer art is loaded from Resources by dealer id; scale and position below are tuned
		// per id and must match the table in OnDealerChange.
		this.transform.Find("DealerTexture").GetComponent<UITexture>().mainTexture = Resources.Load("Dealer/"+GameManager.Instance.table.dealerId) as Texture;
		this.transform.Find("DealerTexture").transform.localScale = new Vector3(464,268,0);

		// Ids "1" to "5" each get a fixed offset; any other id keeps the position the prefab
		// already had.
		if(GameManager.Instance.table.dealerId.Equals("1"))
		{
			this.transform.Find("DealerTexture").transform.localPosition = new Vector3(0,123,-2);
		}else if(GameManager.Instance.table.dealerId.Equals("2")){
			this.transform.Find("DealerTexture").transform.localPosition = new Vector3(50,136,-2);
		}else if(GameManager.Instance.table.dealerId.Equals("3")){
			this.transform.Find("DealerTexture").transform.localPosition = new Vector3(0,133,-2);
		}else if(GameManager.Instance.table.dealerId.Equals("4")){
			this.transform.Find("DealerTexture").transform.localPosition = new Vector3(40,135,-2);
		}else if(GameManager.Instance.table.dealerId.Equals("5")){
			this.transform.Find("DealerTexture").transform.localPosition = new Vector3(50,136,-2);
		}

		// Tints the right background by variation name; an unknown variation leaves the prefab's
		// colour as is.
		if(GameManager.Instance.table.variation.Equals("Classic")){
			Color ccol = new Color();
			ColorUtility.TryParseHtmlString("#25742C",out ccol);
			this.transform.Find("BgContainer/BgTextureRight").GetComponent<UITexture>().color = ccol;
		}else if(GameManager.Instance.table.variation.Equals("Joker")){
			Color ccol = new Color();
			ColorUtility.TryParseHtmlString("#7A45A1",out ccol);
			this.transform.Find("BgContainer/BgTextureRight").GetComponent<UITexture>().color = ccol;
		}else if(GameManager.Instance.table.variation.Equals("Muflis")){
			Color ccol = new Color();
			ColorUtility.TryParseHtmlString("#888888",out ccol);
			this.transform.Find("BgContainer/BgTextureRight").GetComponent<UITexture>().color = ccol;
		}else if(GameManager.Instance.table.variation.Equals("Hukam")){
			Color ccol = new Color();
			ColorUtility.TryParseHtmlString("#7B6543",out ccol);
			this.transform.Find("BgContainer/BgTextureRight").GetComponent<UITexture>().color = ccol;
		}else if(GameManager.Instance.table.variation.Equals("Fast")){
			Color ccol = new Color();
			ColorUtility.TryParseHtmlString("#2C5EB0",out ccol);
			this.transform.Find("BgContainer/BgTextureRight").GetComponent<UITexture>().color = ccol;
		}else if(GameManager.Instance.table.variation.Equals("VIP") || GameManager.Instance.table.variation.Equals("AllIn")){
			Color ccol = new Color();
			ColorUtility.TryParseHtmlString("#19A8D7",out ccol);
			this.transform.Find("BgContainer/BgTextureRight").GetComponent<UITexture>().color = ccol;
		}
		
		// Runs after the variation tint on purpose, so a private table always shows its own colour
		// whatever its variation.
		if(GameManager.Instance.table.is_private_table==true){
			Color ccol = new Color();
			ColorUtility.TryParseHtmlString("#B91818",out ccol);
			this.transform.Find("BgContainer/BgTextureRight").GetComponent<UITexture>().color = ccol;
		}


		// The tip list is cleared and rebuilt on every table join, so the six tips never stack up
		// across visits. AddToolTipPopup reads them by index 0 to 5 and its skip rules expect this
		// order.
		GameManager.Instance.DealerChatMessages.PlayerTip.Clear();
		NewUserTip tip1;
		tip1 = default(NewUserTip);
		tip1.xPos = 0;
		tip1.yPos = -37;
		tip1.tipMsg = "This is you";
		GameManager.Instance.DealerChatMessages.PlayerTip.Add(tip1);

		NewUserTip tip2;
		tip2 = default(NewUserTip);
		tip2.xPos = 340;
		tip2.yPos = -205;
		tip2.tipMsg = "Let's Bet without seeing your cards";
		GameManager.Instance.DealerChatMessages.PlayerTip.Add(tip2);

		NewUserTip tip3;
		tip3 = default(NewUserTip);
		tip3.xPos = 215;
		tip3.yPos = -230;
		tip3.tipMsg = "Raise your bet amount";
		GameManager.Instance.DealerChatMessages.PlayerTip.Add(tip3);

		NewUserTip tip4;
		tip4 = default(NewUserTip);
		tip4.xPos = 0;
		tip4.yPos = -210;
		tip4.tipMsg = "Let's see your cards";
		GameManager.Instance.DealerChatMessages.PlayerTip.Add(tip4);

		NewUserTip tip5;
		tip5 = default(NewUserTip);
		tip5.xPos = 340;
		tip5.yPos = -205;
		tip5.tipMsg = "Let's bet with seen cards";
		GameManager.Instance.DealerChatMessages.PlayerTip.Add(tip5);

		NewUserTip tip6;
		tip6 = default(NewUserTip);
		tip6.xPos = 480;
		tip6.yPos = -200;
		tip6.tipMsg = "Show your cards to see who wins";
		GameManager.Instance.DealerChatMessages.PlayerTip.Add(tip6);

		// Starts the connection check chain; CheckHostConnection schedules the next check only
		// after a successful reply.
		this.Invoke("CheckConnectionWithHost",30.0f);
		// Tooltips start only for a new user on the first table of the session who has played no
		// hand yet, and the first shows after 5 seconds.
		if(GameManager.Instance.IsNewUser == true && GameManager.Instance.PlayerGameCounter==1){
			if(GameManager.Instance.player.handsPlayed<1)
			{
				this.Invoke("AddToolTipPopup",5.0f);
			}
		}

		this.transform.Find("VariationTexture").GetComponent<UITexture>().mainTexture = Resources.Load("Variations/"+GameManager.Instance.table.variation) as Texture;
	}

	/// <summary>
	/// The effect is parented to this object's parent, not to the table screen, and is destroyed 3
	/// seconds later by RemoveBigWinEffect.
	/// </summary>
	public void AddBigWinEffect()
	{
		this.BigWinEffect = NGUITools.AddChild(this.transform.parent.gameObject, this.BigWinEffectPrefab);
		this.BigWinEffect.transform.Find("BigEffect").transform.localPosition = new Vector3(5.0f,-99.0f,-200.0f);
		this.BigWinEffect.transform.Find("BigEffect").transform.localEulerAngles = new Vector3(270.0f,0.0f,0.0f);
		this.BigWinEffect.transform.Find("BigEffect").transform.localScale = new Vector3(400.0f,100.0f,400.0f);
		// Both particle start sizes are multiplied by the orthographic size of the object named
		// "Camera", so the burst scales with the camera's view.
		this.BigWinEffect.transform.Find("BigEffect").GetComponent<ParticleSystem>().startSize*=GameObject.Find("Camera").GetComponent<Camera>().orthographicSize;
		this.BigWinEffect.transform.Find("BigEffect/BigWinCoins").GetComponent<ParticleSystem>().startSize*=GameObject.Find("Camera").GetComponent<Camera>().orthographicSize;
		this.Invoke("RemoveBigWinEffect",3.0f);
	}

	/// <summary>
	/// Runs from the Invoke in AddBigWinEffect and clears the field, so the next big win starts
	/// from an empty handle.
	/// </summary>
	private void RemoveBigWinEffect()
	{
		Debug.Log("** RemoveBigWinEffect");
		Destroy(this.BigWinEffect);
		this.BigWinEffect = null;
	}

	/// <summary>
	/// Closes other panels and achievement popups first, then springs the invite panel in from
	/// below with the target the prefab already has.
	/// </summary>
	public void ShowInvitePanel()
	{
		this.CloseOpendPanel();
		this.RemoveInGameAchievementPopup();
		this.InvitePanel = NGUITools.AddChild(gameObject,this.InvitePanelPrefab);
		this.InvitePanel.transform.localPosition = new Vector3(0,-405,-130);
		this.InvitePanel.GetComponent<SpringPosition>().enabled=true;
	}

	/// <summary>
	/// Slides the small achievement popup back down before showing the full view. Unlike
	/// RemoveInGameAchievementPopup, it does not destroy a detailed panel that is already open.
	/// </summary>
	public void AddAchievementDetailedPanel(TpAchievement data)
	{
		this.CloseOpendPanel();
		if(this.InGameAchievementPopup != null)
		{
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.InGameAchievementPopup.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.InGameAchievementPopup.transform.GetComponent<AudioSource>().Play();
			}
			this.InGameAchievementPopup.GetComponent<SpringPosition>().target = new Vector3(-420,-550,0); 
			this.InGameAchievementPopup.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.InGameAchievementPopup.GetComponent<SpringPosition>().enabled = true;
		}
		// The detailed panel is placed at z -7 and filled from the achievement data given.
		this.AchievementDetailedPanel = NGUITools.AddChild(gameObject,AchievementDetailedPrefab);
		this.AchievementDetailedPanel.transform.localPosition = new Vector3(0.0f,0.0f,-7.0f);
		this.AchievementDetailedPanel.GetComponent<AchievementDetailCtrl>().UpdateCardDetails(data);
	}

	/// <summary>
	/// Only one level-up animation exists at a time: an older one is destroyed before the new one
	/// is added. The top bar is refreshed so level and xp show the new values.
	/// </summary>
	private void AddLevelUpAnimation()
	{
		if(this.LevelUpAnim != null)
		{
			Destroy(this.LevelUpAnim);
		}
		this.LevelUpAnim = NGUITools.AddChild(gameObject, this.LevelUpAnimPrefab);
		this.UpdateTopBarDetail();
	}

	/// <summary>
	/// Shown at 60% scale, slightly right of centre; RemoveHukamCardAnimation destroys it and
	/// clears the handle.
	/// </summary>
	public void AddHukamCardAnimation()
	{
		this.HukamCardAnim = NGUITools.AddChild(gameObject,this.HukamCardAnimPrefab);
		this.HukamCardAnim.transform.localScale = new Vector3(.6f,.6f,1);
		this.HukamCardAnim.transform.localPosition = new Vector3(50,0,-1);
	}

	public void RemoveHukamCardAnimation()
	{
		Destroy(this.HukamCardAnim);
		this.HukamCardAnim = null;
	}

	/// <summary>
	/// Only passes new chat messages on while the chat panel is open; otherwise nothing happens and
	/// the panel reads its history when it next opens.
	/// </summary>
	public void UpdateChatHistory()
	{
		if(this.ChatPanel != null)
		{
			this.ChatPanel.transform.GetComponent<ChatPanelCtrl>().UpdateOnNewMessage();
		}
	}

	/// <summary>
	/// Turns on the star glow, particles and bar fill effect, then turns them off after 1 second in
	/// ResetLevelupAnim.
	/// </summary>
	public void LevelupStarAnimCompleted()
	{
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/StarGlowSprite").GetComponent<UISpriteAnimation>().enabled=true;
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/Particle System").gameObject.SetActive(true);
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/LevelProgressBar/FillAnimCont").gameObject.SetActive(true);
		this.Invoke("ResetLevelupAnim",1.0f);
	}

	/// <summary>
	/// Resets the sprite animation before disabling it, so the next level-up plays it from the
	/// first frame, then refreshes the top bar values.
	/// </summary>
	private void ResetLevelupAnim()
	{
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/Particle System").gameObject.SetActive(false);
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/StarGlowSprite").GetComponent<UISpriteAnimation>().Reset();
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/StarGlowSprite").GetComponent<UISpriteAnimation>().enabled=false;
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/LevelProgressBar/FillAnimCont").gameObject.SetActive(false);
		this.UpdateTopBarDetail();
	}

	/// <summary>
	/// The level-up animation plays only when the new level is above 1; level 1 or below just logs.
	/// </summary>
	public void OnPlayerLevelUp()
	{
		if(GameManager.Instance.player.level > 1)
		{
			this.AddLevelUpAnimation();
		}else{
			Debug.Log("** Need to check level up value, something went worng here.. **");
		}
	}

	//Sound Control here based on screen action name.
	public void PlaySound(string action)
	{
		// With sound turned off, every action, gift sounds included, returns here without touching
		// any audio source.
		if(GameManager.Instance.player.prefrences.soundOn == false){
			return;
		}
		switch(action)
		{
			// Most clips play on this object's own AudioSource, so a new sound cuts off the one
			// before. The "Table" child's AudioSource is kept for the turn timer.
			case "boot":
				this.GetComponent<AudioSource>().clip = this.BootSnd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "win":
				// Win and both turn-start sounds pause and disable the table's timer source first,
				// so the ticking timer stops when a turn ends or the hand is won.
				this.transform.Find("Table").GetComponent<AudioSource>().Pause();
				this.transform.Find("Table").GetComponent<AudioSource>().enabled=false;
				this.GetComponent<AudioSource>().clip = this.WinMeSnd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "pack":
				this.GetComponent<AudioSource>().clip = this.PackedSnd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "reveal":
				this.GetComponent<AudioSource>().clip = this.RevealCardSnd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "turn_start":
				this.transform.Find("Table").GetComponent<AudioSource>().Pause();
				this.transform.Find("Table").GetComponent<AudioSource>().enabled=false;
				this.GetComponent<AudioSource>().clip = this.TurnStartSnd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "opp_turn_start":
				this.transform.Find("Table").GetComponent<AudioSource>().Pause();
				this.transform.Find("Table").GetComponent<AudioSource>().enabled=false;
				this.GetComponent<AudioSource>().clip = this.OppTurnStartSnd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "see_card":
				this.GetComponent<AudioSource>().clip = this.SeeCardSnd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "side_show":
				this.GetComponent<AudioSource>().clip = this.SideShowSnd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			// The timer plays on the "Table" child's source; Fast tables get the short timer clip
			// and all other variations the normal one.
			case "timer":
				if(GameManager.Instance.table.variation.Equals("Fast")){
					this.transform.Find("Table").GetComponent<AudioSource>().clip = this.TimerShortSnd;
				}else{
					this.transform.Find("Table").GetComponent<AudioSource>().clip = this.TimerSnd;
				}
				this.transform.Find("Table").GetComponent<AudioSource>().enabled=true;
				this.transform.Find("Table").GetComponent<AudioSource>().Play();
				break;
			// Gift ids "1" to "12", as passed from SendGiftToPlayer, pick the matching gift clip;
			// any other string falls to default and plays nothing.
			case "1":
				this.GetComponent<AudioSource>().clip = this.Gift1Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "2":
				this.GetComponent<AudioSource>().clip = this.Gift2Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "3":
				this.GetComponent<AudioSource>().clip = this.Gift3Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "4":
				this.GetComponent<AudioSource>().clip = this.Gift4Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "5":
				this.GetComponent<AudioSource>().clip = this.Gift5Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "6":
				this.GetComponent<AudioSource>().clip = this.Gift6Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "7":
				this.GetComponent<AudioSource>().clip = this.Gift7Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "8":
				this.GetComponent<AudioSource>().clip = this.Gift8Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "9":
				this.GetComponent<AudioSource>().clip = this.Gift9Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "10":
				this.GetComponent<AudioSource>().clip = this.Gift10Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "11":
				this.GetComponent<AudioSource>().clip = this.Gift11Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			case "12":
				this.GetComponent<AudioSource>().clip = this.Gift12Snd;
				this.GetComponent<AudioSource>().enabled=true;
				this.GetComponent<AudioSource>().Play();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Uses the same dealer id to position table as Start. It then names the player who made the
	/// change in the dealer chat by putting their name in place of %NAME.
	/// </summary>
	public void OnDealerChange(string changed_by, string dealer_id)
	{
		this.transform.Find("DealerTexture").GetComponent<UITexture>().mainTexture = Resources.Load("Dealer/"+dealer_id) as Texture;
		this.transform.Find("DealerTexture").transform.localScale = new Vector3(464,268,0);

		if(dealer_id.Equals("1"))
		{
			this.transform.Find("DealerTexture").transform.localPosition = new Vector3(0,123,-2);
		}else if(dealer_id.Equals("2")){
			this.transform.Find("DealerTexture").transform.localPosition = new Vector3(50,136,-2);
		}else if(dealer_id.Equals("3")){
			this.transform.Find("DealerTexture").transform.localPosition = new Vector3(0,133,-2);
		}else if(dealer_id.Equals("4")){
			this.transform.Find("DealerTexture").transform.localPosition = new Vector3(40,135,-2);
		}else if(dealer_id.Equals("5")){
			this.transform.Find("DealerTexture").transform.localPosition = new Vector3(50,136,-2);
		}

		string player_name = string.Empty;
		// Looks up the name of the player who made the change by id; if no seated player matches,
		// %NAME is replaced with an empty string.
		for(int i=0; i< GameManager.Instance.table.players.Count; i++)
		{
			if(GameManager.Instance.table.players[i].tpId.Equals(changed_by))
			{
				player_name = GameManager.Instance.table.players[i].name;
				break;
			}
		}
		string msg = GameManager.Instance.DealerChatMessages.DealerChange.Replace("%NAME", player_name);
		this.AddDealerChat(msg,0);
		this.UpdateTopBarDetail();
	}

	//Action on game button click.
	public void OnGameControlAction(string actionName)
	{
		// Blind and Chaal both bet the table's current bet value, and Show and SideShow both call
		// ShowCards with it.
		switch(actionName)
		{
			case "BlindBtn":
				GameManager.Instance.Bet(GameManager.Instance.table.currentBetVal);
				break;
			case "ChaalBtn":
				GameManager.Instance.Bet(GameManager.Instance.table.currentBetVal);
				break;
			case "PackBtn":
				GameManager.Instance.Pack();
				break;
			case "SeeCardBtn":
				GameManager.Instance.SeeCards();
				break;
			case "ShowBtn":
				GameManager.Instance.ShowCards(GameManager.Instance.table.currentBetVal);
				break;
			case "SideShowBtn":
				GameManager.Instance.ShowCards(GameManager.Instance.table.currentBetVal);
				break;
			default:
				break;
		}

		// Hides the control bar after Blind, Chaal, Pack or SideShow, but not after SeeCard or
		// Show. The seven buttons' position, alpha and scale tweens are reset so they replay from
		// the start when the controls come back.
		if(actionName.Equals("BlindBtn") || actionName.Equals("ChaalBtn") || actionName.Equals("PackBtn") || actionName.Equals("SideShowBtn"))
		{
			this.transform.Find("GameControl").gameObject.SetActive(false);
			this.transform.Find("GameControl/IncreaseBtn").GetComponent<TweenPosition>().Reset();
			this.transform.Find("GameControl/DecreaseBtn").GetComponent<TweenPosition>().Reset();
			this.transform.Find("GameControl/PackBtn").GetComponent<TweenPosition>().Reset();
			this.transform.Find("GameControl/ShowBtn").GetComponent<TweenPosition>().Reset();
			this.transform.Find("GameControl/SideShowBtn").GetComponent<TweenPosition>().Reset();
			this.transform.Find("GameControl/ChaalBtn").GetComponent<TweenPosition>().Reset();
			this.transform.Find("GameControl/BlindBtn").GetComponent<TweenPosition>().Reset();
			this.transform.Find("GameControl/IncreaseBtn").GetComponent<TweenAlpha>().Reset();
			this.transform.Find("GameControl/DecreaseBtn").GetComponent<TweenAlpha>().Reset();
			this.transform.Find("GameControl/PackBtn").GetComponent<TweenAlpha>().Reset();
			this.transform.Find("GameControl/ShowBtn").GetComponent<TweenAlpha>().Reset();
			this.transform.Find("GameControl/SideShowBtn").GetComponent<TweenAlpha>().Reset();
			this.transform.Find("GameControl/ChaalBtn").GetComponent<TweenAlpha>().Reset();
			this.transform.Find("GameControl/BlindBtn").GetComponent<TweenAlpha>().Reset();
			this.transform.Find("GameControl/IncreaseBtn").GetComponent<TweenScale>().Reset();
			this.transform.Find("GameControl/DecreaseBtn").GetComponent<TweenScale>().Reset();
			this.transform.Find("GameControl/PackBtn").GetComponent<TweenScale>().Reset();
			this.transform.Find("GameControl/ShowBtn").GetComponent<TweenScale>().Reset();
			this.transform.Find("GameControl/SideShowBtn").GetComponent<TweenScale>().Reset();
			this.transform.Find("GameControl/ChaalBtn").GetComponent<TweenScale>().Reset();
			this.transform.Find("GameControl/BlindBtn").GetComponent<TweenScale>().Reset();
		}
	}

	//On card distribution complete called.
	public void OnCardDistAnimCompleted()
	{
		// Destroys the deal animation and clears the handle before the table redraws the real
		// cards, then counts the finished deal in CanShowSeeBtn.
		Destroy(this.CardDistAnim);
		this.CardDistAnim = null;
		this.transform.Find("Table").GetComponent<GameTableCtrl>().UpdateCardsOnTable();
		this.CanShowSeeBtn++;
	}

	//Update top bar chips and level related detail here.
	public void UpdateTopBarDetail()
	{
		this.transform.Find("TopBarCont/CenterAnchor/ChipsDetail/Balance").GetComponent<UILabel>().text = GameManager.Instance.GetFormatedChips(GameManager.Instance.player.chipsBal);
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/LevelVal").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.level);
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/PointsLabel").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.xp);
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/LevelUpInVal").GetComponent<UILabel>().text = string.Format("{0:n0}", GameManager.Instance.player.levelup_xp_in);
		// Bar fill is xp / ((levelup_xp_in - 1) + xp). For example xp 300 with levelup_xp_in 101
		// gives 300 / 400 = 0.75. The "- 1f" makes the sum a float, so the division is not done in
		// integers.
		float currentXpprogress = (GameManager.Instance.player.xp/((GameManager.Instance.player.levelup_xp_in-1f)+GameManager.Instance.player.xp));
		this.transform.Find("TopBarCont/LeftAnchor/LevelDetail/LevelProgressBar").GetComponent<UISlider>().sliderValue = currentXpprogress;
	}

	//play chip trail animation on the given seat.
	private void PlayChipTrailAnimation(string seatName)
	{
		// The trail prefab is added under the seat's ProfileDetail node, so seatName must be a
		// child name under "Table", such as "Player1".
		NGUITools.AddChild(this.transform.Find("Table/"+seatName+"/PlayingState/ProfileDetail").gameObject, this.TrailAnimPrefab);
	}

	//play gold chips animation on chips change.
	public void PlayGoldChipAnim()
	{
		// Resets the gold chip sprite animation before enabling it, so each change of chips plays
		// it from the first frame.
		this.transform.Find("TopBarCont/CenterAnchor/ChipsDetail/GoldChipSprite").GetComponent<UISpriteAnimation>().Reset();
		this.transform.Find("TopBarCont/CenterAnchor/ChipsDetail/GoldChipSprite").GetComponent<UISpriteAnimation>().enabled=true;
	}

	//Play pot chips animation on pot change.
	public void PlayPotChipsAnim()
	{
		this.transform.Find("Table/PotChipsIcon").GetComponent<UISpriteAnimation>().Reset();
		this.transform.Find("Table/PotChipsIcon").GetComponent<UISpriteAnimation>().enabled=true;
		// While boot collection is starting the pot icon only animates; at any other state the
		// table detail is also refreshed.
		if(GameManager.Instance.table.state != TableStates.BootCollectionStart)
		{
			this.transform.Find("Table").GetComponent<GameTableCtrl>().UpdateTableDetail();
		}
	}

	/// <summary>
	/// The flying gift sprite is named "&lt;from seat&gt;TO&lt;to seat&gt;". Seat names like
	/// "Player1" are seven characters, so Substring(9) drops "Player1TO" and leaves the receiver's
	/// seat, e.g. "Player3". The receiver gets the gift only if that seat has a PlayerCtrl, and the
	/// sprite is always destroyed.
	/// </summary>
	private void OnGiftAnimCompletion(UITweener tweenerObj)
	{
		Transform receiver = this.transform.Find("Table/"+tweenerObj.name.Substring(9));
		if(receiver != null && receiver.GetComponent<PlayerCtrl>() != null)
		{
			receiver.GetComponent<PlayerCtrl>().OnGetGift(tweenerObj.GetComponent<UISprite>().spriteName);
		}
		Destroy(tweenerObj.gameObject);
	}

	//Send Gift to player.
	public void SendGiftToPlayer(string giftId, string sendFrom, string sendTo)
	{
		// The sender's own client closes its open panels, such as the gift panel it sent from.
		// Other clients keep their panels open.
		if(GameManager.Instance.player.tpId.Equals(sendFrom)){
			this.CloseOpendPanel();
		}
		this.PlaySound(giftId);
		string sendFromSeat = this.transform.Find("Table").GetComponent<GameTableCtrl>().GetVisibleSeatName(sendFrom);
		string sendToSeat = this.transform.Find("Table").GetComponent<GameTableCtrl>().GetVisibleSeatName(sendTo);

		Vector3 sendFromPos = new Vector3(0,0,0);
		// Start points are fixed per visible seat; a null or unknown seat leaves the start at the
		// origin.
		if(sendFromSeat != null)
		{
			switch(sendFromSeat)
			{
				case "Player1":
					sendFromPos =  new Vector3(190,150,0); 
					break;
				case "Player2":
					sendFromPos =  new Vector3(420,150,0); 
					break;
				case "Player3":
					sendFromPos =  new Vector3(-105,-205,0); 
					break;
				case "Player4":
					sendFromPos =  new Vector3(-600,150,0); 
					break;
				case "Player5":
					sendFromPos =  new Vector3(-370,150,0); 
					break;
				default:
					break;
			}
		}

		Vector3 sendToPos = new Vector3(0,0,0);
		// End points are separate from the start points, offset for where the gift lands on each
		// seat; a null or unknown seat ends at the origin.
		if(sendToSeat != null)
		{
			switch(sendToSeat)
			{
				case "Player1":
					sendToPos =  new Vector3(340,140,0); 
					break;
				case "Player2":
					sendToPos =  new Vector3(590,150,0); 
					break;
				case "Player3":
					sendToPos =  new Vector3(71,-170,0); 
					break;
				case "Player4":
					sendToPos =  new Vector3(-440,140,0); 
					break;
				case "Player5":
					sendToPos =  new Vector3(-210,140,0); 
					break;
				default:
					break;
			}
		}
		
		// The existing "GiftSprite" child is only a template for its atlas; a new sprite widget is
		// made for each gift so several can fly at once.
		GameObject Gift = this.transform.Find("GiftSprite").gameObject;
		UISprite GiftSprite = NGUITools.AddWidget<UISprite>(gameObject);
		GiftSprite.name = sendFromSeat+"TO"+sendToSeat;
		GiftSprite.atlas = Gift.GetComponent<UISprite>().atlas;
		GiftSprite.spriteName = giftId;
		GiftSprite.transform.localPosition = sendFromPos;
		GiftSprite.depth = 8;
		GiftSprite.transform.localScale = new Vector3(100,100,0);
		// The seat named Player3 gets a larger gift, 120 instead of 100.
		if("Player3".Equals(sendToSeat))
		{
			GiftSprite.transform.localScale = new Vector3(120,120,0);
		}
		// The tween waits 0.2 s, moves over 0.5 s with ease-in-out, then calls
		// OnGiftAnimCompletion on this object with the tweener.
		GiftSprite.gameObject.AddComponent<TweenPosition>();
		GiftSprite.GetComponent<TweenPosition>().from = sendFromPos;
		GiftSprite.GetComponent<TweenPosition>().to = sendToPos;
		GiftSprite.GetComponent<TweenPosition>().duration = 0.5f;
		GiftSprite.GetComponent<TweenPosition>().delay = 0.2f;
		GiftSprite.GetComponent<TweenPosition>().method = UITweener.Method.EaseInOut;
		GiftSprite.GetComponent<TweenPosition>().eventReceiver = gameObject;
		GiftSprite.GetComponent<TweenPosition>().callWhenFinished = "OnGiftAnimCompletion";
	}

	//Set card dist animation.
	public void AddCardDistributionAnim()
	{
		// Only one deal animation is kept: a leftover one is destroyed before the new one is
		// added, so CardDistAnim always refers to the current one.
		if(this.CardDistAnim != null)
		{
			Debug.Log("***** AddCardDistributionAnim:: Card already there so removing first that.. And will add new one..");
			Destroy(this.CardDistAnim);
		}
		this.CardDistAnim = NGUITools.AddChild(gameObject,this.CardDistAnimPrefab);
	}

	//Show player profile part here.
	public void AddPlayerProfilePanel(string player_id)
	{
		// The profile panel starts off-screen at y -420 and springs up to y 0, after other panels
		// and achievement popups are closed.
		this.CloseOpendPanel();
		this.RemoveInGameAchievementPopup();
		this.ProfilePanel = NGUITools.AddChild(gameObject,this.ProfilePanelprefab);
		this.ProfilePanel.transform.localPosition = new Vector3(0,-420,-130);
		this.ProfilePanel.GetComponent<PlayerProfileCtrl>().UpdatePlayerProfile(player_id);
		this.ProfilePanel.GetComponent<SpringPosition>().target = new Vector3(0,0,-130);
		this.ProfilePanel.GetComponent<SpringPosition>().enabled=true;
		Debug.Log("Table type "+GameManager.Instance.table.variation);
		// On VIP tables another player's balance is hidden, and the level row moves up into its
		// place; the player's own profile shows in full.
		if(GameManager.Instance.table.variation.Equals("VIP") && player_id.Equals(GameManager.Instance.player.tpId)==false)
		{
			this.ProfilePanel.transform.Find("ProfileInfo/BalanceLabel").gameObject.SetActive(false);
			this.ProfilePanel.transform.Find("ProfileInfo/BalanceVal").gameObject.SetActive(false);
			this.ProfilePanel.transform.Find("ProfileInfo/LevelLabel").transform.localPosition = new Vector3(-120,-140,0);
			this.ProfilePanel.transform.Find("ProfileInfo/LevelVal").transform.localPosition = new Vector3(5,-140,0);
			this.ProfilePanel.transform.Find("ProfileInfo/HalfSprite").transform.localPosition = new Vector3(-15,-142,0);
		}
	}

	//Remove Dealer chat part here.
	private void RemoveDealerChat()
	{
		// Slides the dealer chat up off the top to y 465; the handle is left set, so it still
		// refers to the object until it is destroyed.
		if(this.DealerChat != null)
		{
			this.DealerChat.GetComponent<SpringPosition>().target = new Vector3(0,465,-130); 
			this.DealerChat.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
			this.DealerChat.GetComponent<SpringPosition>().enabled=true;
		}
	}

	/// <summary>
	/// Closes open panels, then springs the popup up from y -550 to y -272 at the bottom left.
	/// RemoveInGameAchievementPopup and AddAchievementDetailedPanel slide it back down.
	/// </summary>
	public void AddInGameAchiePopup(TpAchievement data)
	{
		this.CloseOpendPanel();
		this.InGameAchievementPopup = NGUITools.AddChild(gameObject,this.InGameAchievementPopupPrefab);
		this.InGameAchievementPopup.transform.localPosition = new Vector3(-420,-550,-1);
		this.InGameAchievementPopup.GetComponent<InGameAchievementCtrl>().UpdateSnapChat(data);
		this.InGameAchievementPopup.GetComponent<SpringPosition>().target = new Vector3(-420,-272,-1); 
		this.InGameAchievementPopup.GetComponent<SpringPosition>().enabled=true;
	}

	/// <summary>
	/// Named "Store" on creation; it slides up from y -830 to the centre.
	/// </summary>
	private void AddStorePanel()
	{
		this.CloseOpendPanel();
		this.StorePanel = NGUITools.AddChild(gameObject,this.StorePanelPrefab);
		this.StorePanel.name = "Store";
		this.StorePanel.transform.localPosition = new Vector3(0,-830,-130);
		this.StorePanel.transform.GetComponent<SpringPosition>().target = new Vector3(0,0,-130);
		this.StorePanel.GetComponent<SpringPosition>().enabled=true;
	}

	private void RemoveStorePanel()
	{
		if(this.StorePanel != null)
		{
			// The close button is hidden first so it cannot be pressed again while the panel
			// slides down to y -850.
			this.StorePanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
			this.StorePanel.gameObject.GetComponent<SpringPosition>().target = new Vector3(0,-850,-130); 
			this.StorePanel.gameObject.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
			this.StorePanel.gameObject.GetComponent<SpringPosition>().enabled=true;
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.StorePanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.StorePanel.transform.GetComponent<AudioSource>().Play();
			}
		}
	}

	/// <summary>
	/// Removes the dealer chat first, since both use the same slide from y 465 to y 365, and
	/// replaces any back menu that is already open.
	/// </summary>
	public void AddGameBackMenu()
	{
		this.RemoveDealerChat();
		if(GameBackMenu != null)
		{
			Destroy(this.GameBackMenu.gameObject);
		}
		this.GameBackMenu = NGUITools.AddChild(gameObject,this.BackMenuPrefab);
		GameBackMenu.transform.localPosition = new Vector3(0,465,0);
		GameBackMenu.GetComponent<SpringPosition>().target = new Vector3(0,365,0);
		GameBackMenu.GetComponent<SpringPosition>().enabled=true;
	}

	//Show dealer chat message:
	public void AddDealerChat(string msg, int timerVal)
	{
		// No dealer chat is shown while the back menu is open, because both would take the same
		// space at the top.
		if(GameBackMenu != null){
			return;
		}
		this.RemoveDealerChat();
		this.DealerChat = NGUITools.AddChild(gameObject,this.DealerChatPrefab);
		this.DealerChat.transform.localPosition = new Vector3(0,465,0);
		this.DealerChat.GetComponent<SpringPosition>().target = new Vector3(0,365,0);
		this.DealerChat.GetComponent<SpringPosition>().enabled=true;
		// A positive timerVal shows the message with a countdown; zero or less shows it plainly.
		if(timerVal > 0){
			this.DealerChat.GetComponent<DealerChatCtrl>().ShowMsgWithTimer(msg,timerVal);
		}else{
			this.DealerChat.GetComponent<DealerChatCtrl>().ShowMsg(msg,true);
		}
	}

	//Add gift panel here, so user can send gift to over player.
	public void AddGiftPanel(string sendTo)
	{
		// The receiver's id is given to the panel before it slides in, so its send action knows
		// where the gift goes.
		this.CloseOpendPanel();
		this.RemoveInGameAchievementPopup();
		this.GiftPanel = NGUITools.AddChild(gameObject,this.GiftPanelprefab);
		this.GiftPanel.GetComponent<GiftPanelCtrl>().SendGiftTo = sendTo;
		this.GiftPanel.transform.localPosition = new Vector3(0,-420,-130);
		this.GiftPanel.GetComponent<SpringPosition>().enabled=true;
	}

	/// <summary>
	/// Counts as open only while one of these eight handles is non-null; Unity treats a destroyed
	/// object as equal to null. The back menu, dealer chat and achievement popups are not counted.
	/// </summary>
	public bool IsAnyPanelOpened()
	{
		if(this.ChatPanel != null || InfoPanel != null || this.GiftPanel != null || this.ProfilePanel != null || this.DealerPanel != null || this.SideShowPanel != null || this.InvitePanel != null || this.StorePanel != null ){
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Destroys the detailed achievement view at once, but slides the small popup down with the
	/// drawer sound so it can finish on OnCloseAnimCompletion.
	/// </summary>
	public void RemoveInGameAchievementPopup()
	{
		Debug.Log("here in RemoveInGameAchievementPopup");
		if(this.AchievementDetailedPanel != null)
		{
			Destroy(this.AchievementDetailedPanel);
		}
		if(this.InGameAchievementPopup != null)
		{
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.InGameAchievementPopup.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.InGameAchievementPopup.transform.GetComponent<AudioSource>().Play();
			}
			this.InGameAchievementPopup.GetComponent<SpringPosition>().target = new Vector3(-420,-550,0); 
			this.InGameAchievementPopup.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.InGameAchievementPopup.GetComponent<SpringPosition>().enabled = true;
		}
	}

	//Close all optinal panels those opend.
	public void CloseOpendPanel()
	{
		// Each open panel hides its close button, plays the drawer sound if sound is on, and
		// springs down off-screen. The targets differ by panel: -445, -460 or -500.
		if(GameBackMenu != null)
		{
			GameBackMenu.GetComponent<GameBackMenuCtrl>().RemoveMe();
		}
		if(this.InvitePanel != null)
		{
			this.InvitePanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.InvitePanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.InvitePanel.transform.GetComponent<AudioSource>().Play();
			}
			this.InvitePanel.GetComponent<SpringPosition>().target = new Vector3(0,-445,0); 
			this.InvitePanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.InvitePanel.GetComponent<SpringPosition>().enabled=true;
		}
		if(ChatPanel != null)
		{
			this.ChatPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.ChatPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.ChatPanel.transform.GetComponent<AudioSource>().Play();
			}
			this.ChatPanel.GetComponent<SpringPosition>().target = new Vector3(0,-445,0); 
			this.ChatPanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.ChatPanel.GetComponent<SpringPosition>().enabled=true;
		}
		if(this.InfoPanel != null)
		{
			this.InfoPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.InfoPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.InfoPanel.transform.GetComponent<AudioSource>().Play();
			}
			this.InfoPanel.GetComponent<SpringPosition>().target = new Vector3(0,-445,0); 
			this.InfoPanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.InfoPanel.GetComponent<SpringPosition>().enabled=true;
		}
		if(this.GiftPanel != null)
		{
			this.GiftPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.GiftPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.GiftPanel.transform.GetComponent<AudioSource>().Play();
			}
			this.GiftPanel.GetComponent<SpringPosition>().target = new Vector3(0,-460,0); 
			this.GiftPanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.GiftPanel.GetComponent<SpringPosition>().enabled=true;
		}
		if(this.ProfilePanel != null)
		{
			this.ProfilePanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.ProfilePanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.ProfilePanel.transform.GetComponent<AudioSource>().Play();
			}
			this.ProfilePanel.GetComponent<SpringPosition>().target = new Vector3(0,-460,0); 
			this.ProfilePanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.ProfilePanel.GetComponent<SpringPosition>().enabled=true;
		}
		if(this.DealerPanel != null)
		{
			this.DealerPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.DealerPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.DealerPanel.transform.GetComponent<AudioSource>().Play();
			}
			this.DealerPanel.GetComponent<SpringPosition>().target = new Vector3(0,-460,0); 
			this.DealerPanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.DealerPanel.GetComponent<SpringPosition>().enabled=true;
		}
		if(this.SideShowPanel != null)
		{
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.SideShowPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.SideShowPanel.transform.GetComponent<AudioSource>().Play();
			}
			// Closing a side show request panel that is not only a message sends a decline, so
			// dismissing it counts as refusing the side show.
			if(this.SideShowPanel.GetComponent<SideShowCtrl>().for_msg == false)
			{
				GameManager.Instance.DeclineSideShow();
			}
			this.SideShowPanel.GetComponent<SpringPosition>().target = new Vector3(0,-500,0); 
			this.SideShowPanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.SideShowPanel.GetComponent<SpringPosition>().enabled=true;
		}
		// The store is closed through its own method, which uses the -850 target and hides the
		// close button the same way.
		this.RemoveStorePanel();
	}

	//Info panel control below.
	private void AddInfoPanel(bool IsAutoRemove=false)
	{
		// With IsAutoRemove set, as in Start, RemoveInfoPanel runs after 5 seconds; from the Info
		// button the panel stays until closed.
		this.CloseOpendPanel();
		this.InfoPanel = NGUITools.AddChild(gameObject,this.InfoPanelPrefab);
		this.InfoPanel.transform.localPosition = new Vector3(0,-405,-130);
		this.InfoPanel.GetComponent<SpringPosition>().enabled=true;
		if(IsAutoRemove){
			this.Invoke("RemoveInfoPanel",5.0f);
		}
	}

	//Add sys message
	public void AddTipMsgpopup(string msg)
	{
		// Keeps only one tip message: the previous one is destroyed before a new one is placed at
		// y 295 with its text in upper case.
		if(this.TipMsgPopup != null)
		{
			Destroy(this.TipMsgPopup);
		}
		this.TipMsgPopup = NGUITools.AddChild(gameObject,this.MsgPopupPrefab);
		this.TipMsgPopup.transform.localScale = new Vector3(0,0,0);
		this.TipMsgPopup.transform.localPosition = new Vector3(0,295,0);
		this.TipMsgPopup.transform.Find("Label").GetComponent<UILabel>().text = msg.ToUpper();
	}

	//Add Msg popup.
	public void AddMsgpopup(string msg, string from_player)
	{
		// Message popups are named after the sender's id, so a new message from the same player
		// first destroys that player's last popup.
		if(this.transform.Find(from_player) != null) {Destroy(this.transform.Find(from_player).gameObject);}
		Vector3 seatPos;
		seatPos = default(Vector3);
		// Finds the sender's seat and places the popup relative to it. Player3 moves 78% toward
		// zero, so y -200 becomes -44. Other seats move 85% further out, so y 150 becomes 277.5.
		// If no seat matches, the popup sits at the origin.
		for(int i=0; i< this.transform.Find("Table").GetComponent<GameTableCtrl>().seatList.Count; i++)
		{
			if(from_player.Equals(this.transform.Find("Table").GetComponent<GameTableCtrl>().seatList[i].GetComponent<PlayerCtrl>().PlayerData.tpId)
				)
			{
				seatPos = this.transform.Find("Table").GetComponent<GameTableCtrl>().seatList[i].transform.localPosition;
				if(this.transform.Find("Table").GetComponent<GameTableCtrl>().seatList[i].name.Equals("Player3")){
					seatPos.y = seatPos.y - (seatPos.y*0.78f);
				}else{
					seatPos.y = seatPos.y + (seatPos.y*0.85f);
				}
			}
		}

		GameObject msgPopupObj = NGUITools.AddChild(gameObject,this.MsgPopupPrefab);
		msgPopupObj.transform.localScale = new Vector3(0,0,0);
		msgPopupObj.transform.localPosition = seatPos; 
		msgPopupObj.transform.Find("Label").GetComponent<UILabel>().text = msg.ToUpper();
		msgPopupObj.name = from_player;
	}


	public void AddToolTipPopup()
	{	
		// Tooltips stop for good once the player has played at least one hand, and none show after
		// all six have been used.
		if(GameManager.Instance.player.handsPlayed >= 1)
		{
			return;
		}
		if(this.UserTipCounter < GameManager.Instance.DealerChatMessages.PlayerTip.Count){

			// Skips to the tip that fits the player's state. If cards are seen, index 1 goes to 2
			// and index 3 goes to 4. If cards are not seen, index 4 goes back to 3. The checks run
			// in order, so one call moves the index at most one step.
			if(this.UserTipCounter==1 && GameManager.Instance.player.isSeen){
				this.UserTipCounter++;
			}

			if(this.UserTipCounter==3 && GameManager.Instance.player.isSeen)
			{
				this.UserTipCounter++;
			}
			if(this.UserTipCounter==4 && !GameManager.Instance.player.isSeen){
				this.UserTipCounter--;
			}

			// The last tip, index 5, waits until the turn allows a show; it returns without moving
			// the counter, so a later call can try again.
			if(this.UserTipCounter==5 && !GameManager.Instance.table.turnData.can_show)
			{
				return;
			}
			NewUserTip curTip = GameManager.Instance.DealerChatMessages.PlayerTip[this.UserTipCounter];
			GameObject tipObj;
			tipObj = NGUITools.AddChild(gameObject,ToolTipPopupPrefab);
			tipObj.transform.localScale = new Vector3(0,0,0);
			tipObj.transform.localPosition = new Vector3(curTip.xPos,curTip.yPos,-1); 
			tipObj.transform.Find("Label").GetComponent<UILabel>().text = curTip.tipMsg.ToUpper();


			// The counter moves on after the tip is placed, so the analytics label is 1-based: the
			// first tip logs as ToolTipShown1.
			this.UserTipCounter++;
			GameManager.Instance.GoogleAnalytics.LogEvent("TableScreen", "ToolTip", "ToolTipShown"+this.UserTipCounter, 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TableScreen:ToolTip:ToolTipShown"+this.UserTipCounter);

		}
	}

	/// <summary>
	/// Auto-remove path for the info panel, run 5 seconds after Start opens it; it slides to y -405
	/// without the drawer sound.
	/// </summary>
	private void RemoveInfoPanel()
	{
		if(this.InfoPanel != null)
		{
			this.InfoPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
			this.InfoPanel.GetComponent<SpringPosition>().target = new Vector3(0,-405,0); 
			this.InfoPanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.InfoPanel.GetComponent<SpringPosition>().enabled=true;
		}
	}

	//Show side show panel here.
	public void AddSideShowPanelForMsg(string msg)
	{
		// Sets for_msg so the panel is message-only; when CloseOpendPanel closes it, no decline is
		// sent.
		this.CloseOpendPanel();
		this.SideShowPanel = NGUITools.AddChild(gameObject,this.SideShowPanelPrefab);
		this.SideShowPanel.transform.localPosition = new Vector3(0,-500,-130);
		this.SideShowPanel.GetComponent<SideShowCtrl>().msg =  msg;
		this.SideShowPanel.GetComponent<SideShowCtrl>().for_msg = true;
		this.SideShowPanel.GetComponent<SideShowCtrl>().UpdateForMessage();
		this.SideShowPanel.GetComponent<SpringPosition>().target = new Vector3(0,-314.5f,-130);
		this.SideShowPanel.GetComponent<SpringPosition>().enabled=true;
	}

	/// <summary>
	/// A real side show request: for_msg is left as the prefab has it, so closing through
	/// CloseOpendPanel may send a decline, but closing through RemoveSideShowPanel never does.
	/// </summary>
	public void AddSideShowPanel(string requested_by, string requested_to,string msg)
	{
		this.CloseOpendPanel();
		this.SideShowPanel = NGUITools.AddChild(gameObject,this.SideShowPanelPrefab);
		this.SideShowPanel.transform.localPosition = new Vector3(0,-500,-130);
		this.SideShowPanel.GetComponent<SideShowCtrl>().requested_by =  requested_by;
		this.SideShowPanel.GetComponent<SideShowCtrl>().requested_to =  requested_to;
		this.SideShowPanel.GetComponent<SideShowCtrl>().msg =  msg;
		this.SideShowPanel.GetComponent<SideShowCtrl>().UpdateMsg();
		this.SideShowPanel.GetComponent<SpringPosition>().target = new Vector3(0,-314.5f,-130);
		this.SideShowPanel.GetComponent<SpringPosition>().enabled=true;
	}

	public void RemoveSideShowPanel()
	{
		if(this.SideShowPanel != null)
		{
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.SideShowPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.SideShowPanel.transform.GetComponent<AudioSource>().Play();
			}
			this.SideShowPanel.GetComponent<SpringPosition>().target = new Vector3(0,-500,0); 
			this.SideShowPanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion"; 
			this.SideShowPanel.GetComponent<SpringPosition>().enabled=true;
		}
		// Also destroys any detailed achievement view and clears its handle.
		if(this.AchievementDetailedPanel != null)
		{
			Destroy(this.AchievementDetailedPanel);
			this.AchievementDetailedPanel = null;
		}
	}

	//Show Dealer panel function here.
	public void AddDealerPanel()
	{
		this.CloseOpendPanel();
		this.DealerPanel = NGUITools.AddChild(gameObject,this.DealerPanelPrefab);
		this.DealerPanel.transform.localPosition = new Vector3(0,-405,-130);
		this.DealerPanel.GetComponent<SpringPosition>().enabled=true;
	}

	/// <summary>
	/// Plays the drawer sound before hiding the close button, the reverse of the order in
	/// CloseOpendPanel, then slides the panel down to y -405.
	/// </summary>
	public void RemoveDealerPanel()
	{
		if(this.DealerPanel != null)
		{
			if(GameManager.Instance.player.prefrences.soundOn==true){
				this.DealerPanel.transform.GetComponent<AudioSource>().clip = GameManager.Instance.DrawerCloseSound;
				this.DealerPanel.transform.GetComponent<AudioSource>().Play();
			}
			this.DealerPanel.transform.Find("CloseBtnTexture").gameObject.SetActive(false);
			this.DealerPanel.GetComponent<SpringPosition>().target = new Vector3(0,-405,0);
			this.DealerPanel.GetComponent<SpringPosition>().callWhenFinished = "OnCloseAnimCompletion";
			this.DealerPanel.GetComponent<SpringPosition>().enabled=true;
		}
	}

	//BackMenu ACtion perfomed here.
	public void BackMenuAction(string actionName)
	{
		switch(actionName)
		{
			// Leaving tells GameManager to leave the table and show the lobby, then destroys this
			// table screen.
			case "exit_table":
				GameManager.Instance.LeaveTable();
				GameManager.Instance.UpdateScreen("lobbyScreen");
				Destroy(gameObject);
				break;
			case "switch_table":
				// Switching asks for a new room with the same variation and boot amount. The
				// decrement offsets the increment in Start, so a switch does not count as a new
				// game on PlayerGameCounter.
				GameManager.Instance.SwitchReque = true;
				GameManager.Instance.PlayerGameCounter--;
				GameManager.Instance.CanPlayerJoin = true;
				GameManager.Instance.RoomJoinReq(GameManager.Instance.table.variation,GameManager.Instance.table.bootAmount.ToString());
				Destroy(gameObject);
				break;
			default:
				break;
		}

	}

	//Perform top bar actions here.
	public void OnTopBarAction(string actionName)
	{
		// Every top bar action first closes any achievement popup. The panel actions then close
		// other panels through their own add methods.
		this.RemoveInGameAchievementPopup();
		switch(actionName)
		{
			case "StoreBtn":
				this.AddStorePanel();
				break;
			case "BackBtn":
				AddGameBackMenu();
				break;
			// Chat is the only panel opened inline here; like the others it closes open panels
			// first and springs in from y -405.
			case "ChatBtn":
				this.CloseOpendPanel();
				this.ChatPanel = NGUITools.AddChild(gameObject,this.ChatPanelPrefab);
				this.ChatPanel.transform.localPosition = new Vector3(0,-405,-130);
				this.ChatPanel.GetComponent<SpringPosition>().enabled=true;
				break;
			case "InfoBtn":
				this.AddInfoPanel();
				break;
			case "Dealer":
				this.AddDealerPanel();
				break;
			default:
				break;
		}
	}
	
	/**===== Network Error Handling ========**/
	public void CheckConnectionWithHost()
	{
		Debug.Log("CheckConnectionWithHost..");
		this.StartCoroutine("CheckHostConnection");
	}
	
	private IEnumerator CheckHostConnection()
	{
		// Waits for the request to a fixed version address. On error it marks the network as down,
		// shows the error message and stops the chain. On success it marks the network up and
		// schedules the next check in 30 seconds.
		WWW www = new WWW("http://game.example/version/s");
		yield return www;  
		if (www.error != null) 
		{
			Debug.Log("Connection refused..");
			GameManager.Instance._netStatus = false;
			GameManager.Instance.ShowNetErrorMsg();
		} else {
			GameManager.Instance._netStatus = true;
			this.Invoke("CheckConnectionWithHost",30.0f);
		}
	}  

}
