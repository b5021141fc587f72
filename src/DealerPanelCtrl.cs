using UnityEngine;
using GameAnalyticsSDK;

public class DealerPanelCtrl : MonoBehaviour {

	public GameObject SingleDealerPrefab;

	// Use this for initialization
	void Start () {
		Debug.Log ("** current width " + Screen.width + " & " + Screen.height);
		transform.Find ("CloseBtnTexture").transform.localPosition = new Vector3 (Screen.width * .5f, 0, 0);
		AddDealers ();
		if(GameManager.Instance.player.prefrences.soundOn)
		{
			transform.GetComponent<AudioSource> ().enabled = true;
		}
		GameManager.Instance.GoogleAnalytics.LogScreen (new AppViewHitBuilder ().SetScreenName ("DealerChangePanel"));
		#if UNITY_IOS && !UNITY_EDITOR && !UNITY_ANDROID
		GameAnalytics.NewDesignEvent ("Panel:DealerChangePanel");
		#endif
	}
		
	void AddDealers()
	{
		
		float posX = -528;
		float posY = 0;
		for (int i = 0; i < GameManager.Instance.TpDealersList.Count; i++) {
			GameObject singleCard = NGUITools.AddChild (transform.Find ("DealerScrollPanel").gameObject, SingleDealerPrefab);
			singleCard.transform.localPosition = new Vector3 (posX, posY, -7);
			singleCard.name = "Dealer" + GameManager.Instance.TpDealersList [i].id;
			singleCard.GetComponent<SingleDealerCtrl> ().UpdateDealerInfo (GameManager.Instance.TpDealersList[i].id,GameManager.Instance.TpDealersList[i].cost);
			posX += 224;
		}
	}

	void OnCloseAnimCompletion()
	{
		Destroy (gameObject);
		GameManager.Instance.GoogleAnalytics.LogScreen (new AppViewHitBuilder ().SetScreenName ("TableScreen"));
		#if UNITY_IOS && !UNITY_EDITOR && !UNITY_ANDROID
		GameAnalytics.NewDesignEvent ("Screen:TableScreen");
		#endif
	}
}
