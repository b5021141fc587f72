/*
 * Runs the opening sequence. On a first launch it shows the logo splash at one second, switches to
 * the game screen at four, then starts the spinner and the network check; a returning login skips
 * straight to the login buttons. StartTheGame asks the game manager for the version and, once it
 * arrives, registers, resumes a Facebook session or logs in as a guest, depending on stored
 * preferences. Loading tips cycle each time the tip label's fade completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingScreenController : MonoBehaviour {

	List<string> LoadingTxt = new List<string>();
	int TxtCounter=0;

	void Start ()
	{
		if(GameManager.Instance.isUserLoggingAgain)
		{
			transform.Find("GarrovanLogoTexture").gameObject.SetActive(false);
			transform.Find("GarrovanTxtTexture").gameObject.SetActive(false);
			transform.Find("GameCont").gameObject.SetActive(true);
			ShowLoginOption();
		}
		else{
			Invoke("ShowSplashWithDelay", 1);
			Invoke("ShowGameSplashScreen", 4);
		}

		GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName( "LoadingScreen" ));
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:LoadingScreen");
	}

	void ShowSplashWithDelay()
	{
		transform.Find("GarrovanLogoTexture").gameObject.SetActive(true);
		transform.Find("GarrovanTxtTexture").gameObject.SetActive(true);
	}

	void ShowGameSplashScreen()
	{
		transform.Find("GarrovanLogoTexture").gameObject.SetActive(false);
		transform.Find("GarrovanTxtTexture").gameObject.SetActive(false);

		transform.Find("GameCont").gameObject.SetActive(true);

		LoadingTxt.Add("Mixing the drinks");
		LoadingTxt.Add("Stacking the chips");
		LoadingTxt.Add("Shuffling the cards");
		LoadingTxt.Add("Calling friends over");
		LoadingTxt.Add("Best Teen Patti... on the internet");

		Invoke("StartPreloader", 0.2f);
	}

	public void StartTheGame()
	{
		// The handler is attached before the request, so GetVersionSuccess runs when the version
		// comes back.
		GameManager.Instance.onGetVersionSuccess += GetVersionSuccess;
		GameManager.Instance.GetVersion();
	}

	/// <summary>
	/// No stored player id means a first run, registered as a new user. A non-empty stored Facebook
	/// token resumes the Facebook session. Any other stored player logs in as a guest.
	/// </summary>
	void GetVersionSuccess()
	{
		//Check for fb login
		if(!PlayerPrefs.HasKey("tp_player_id"))
		{
			// Not Logged In
			GameManager.Instance.IsNewUser = true;
			GameManager.Instance.Registration("1");
		}
		else if(PlayerPrefs.HasKey("tp_player_fb_token") && PlayerPrefs.GetString("tp_player_fb_token").Length > 0)
		{
			// FB Login
			GameManager.Instance.OnFbUserReturning();
		}
		else{
			GameManager.Instance.Login("guest");
		}
	}

	void OnFadeOutCompletion()
	{
		UpdateLoadingText();
	}

	void UpdateLoadingText()
	{
		// The counter is advanced before use and wraps at the list size, so with the five tips the
		// label shows entries 1, 2, 3, 4, 0, 1 and so on.
		TxtCounter += 1;

		if(TxtCounter >= LoadingTxt.Count)
		{
			TxtCounter = 0;
		}

		// Both tweens are re-enabled and reset so the tip fades in again from alpha 0 with its new
		// text.
		transform.Find("GameCont/LoadingTxt").GetComponent<TweenAlpha>().enabled = true;
		transform.Find("GameCont/LoadingTxt").GetComponent<TweenAlphaCopy>().enabled = true;

		transform.Find("GameCont/LoadingTxt").GetComponent<TweenAlpha>().Reset();
		transform.Find("GameCont/LoadingTxt").GetComponent<TweenAlphaCopy>().Reset();

		transform.Find("GameCont/LoadingTxt").GetComponent<UILabel>().text = LoadingTxt[TxtCounter].ToUpper();
		transform.Find("GameCont/LoadingTxt").GetComponent<UILabel>().alpha = 0;
	}

	void StartPreloader()
	{
		transform.Find("GameCont/PreloaderTexture").GetComponent<Spin>().enabled = true;
		
		GameManager.Instance.CheckNetConnection();
	}
	
	public void ShowLoginOption()
	{		
		// Enables the screen's audio source, then swaps the spinner and tip for the login buttons.
		transform.Find("GameCont").GetComponent<AudioSource>().enabled = true;
		if(this != null)
		{
			transform.Find("GameCont/PreloaderTexture").gameObject.SetActive(false);
			transform.Find("GameCont/LoadingTxt").gameObject.SetActive(false);
			transform.Find("GameCont/LoginOptions").gameObject.SetActive(true);
		}
	}

}
