/*
 * Handles the two login buttons by GameObject name, logging the choice to both analytics services
 * before starting a Facebook or guest login.
 */
using UnityEngine;

public class LoginOptCtrl : MonoBehaviour
{
	void Start ()
	{
		
	}

	void OnClick()
	{
		Debug.Log("---- on click " + name);
		if(transform.name == "FLoginBtn")
		{
			GameManager.Instance.GoogleAnalytics.LogEvent("LoadingScreen", "LoadingActions", "FbLogin", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LoadingScreen:LoadingActions:FbLogin");
            // The shared preloader is shown before the Facebook login starts; the guest path does
            // not show it.
            GameManager.Instance.Preloader.SetActive(true);
            GameManager.Instance.FbLogin();
		}
		else if(transform.name == "GuestLoginBtn")
		{
			GameManager.Instance.GoogleAnalytics.LogEvent("LoadingScreen", "LoadingActions", "GuestLogin", 0);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LoadingScreen:LoadingActions:GuestLogin");
			Debug.Log("Calling registration");
			// Guest login registers with the same argument as the first-run path in
			// LoadingScreenController.
			GameManager.Instance.Registration("1");
		}
	}
}
