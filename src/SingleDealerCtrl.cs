using UnityEngine;
using GameAnalyticsSDK;

public class SingleDealerCtrl : MonoBehaviour {

	string dealer_id;

	// Use this for initialization
	void Start () {
		
	}

	void OnClick()
	{
		string dealerId = this.name.Replace ("Dealer", string.Empty);
		Debug.Log("Clickd on dealer "+dealerId+" already on table "+GameManager.Instance.table.dealerId);
		if (GameManager.Instance.table.dealerId.Equals (dealerId)) {
			return;
		}
		GameManager.Instance.GoogleAnalytics.LogEvent ("DealerChangePanel","DealerChangeActions" ,dealerId + " Selected",0);
		#if UNITY_IOS && !UNITY_EDITOR && !UNITY_ANDROID
		GameAnalytics.NewDesignEvent ("DealerChangePanel:"+dealerId + " Selected");
		#endif
		GameManager.Instance.ChangeDealer (dealerId);
		transform.parent.parent.parent.GetComponent<GameplayManager>().RemoveDealerPanel();
	}

	public void UpdateDealerInfo(string id,string cost)
	{
		dealer_id = id;
		transform.Find ("DealerTexture").GetComponent<UITexture> ().mainTexture = Resources.Load ("Dealer/" + dealer_id) as Texture;
		transform.Find("DealerTexture").transform.localScale =new Vector3(464,268);
		if (dealer_id.Equals ("1")) {
			transform.Find ("DealerTexture").transform.localPosition = new Vector3 (10f, 0, 0);
		} else if (dealer_id.Equals ("2")) {
			transform.Find ("DealerTexture").transform.localPosition = new Vector3 (60f, 0, 0);
		} else if (dealer_id.Equals ("3")) {
			transform.Find ("DealerTexture").transform.localPosition = new Vector3 (10f, 0, 0);
		} else if (dealer_id.Equals ("4")) {
			transform.Find ("DealerTexture").transform.localPosition = new Vector3 (40f, 0, 0);
		} else if (dealer_id.Equals ("5")) {
			transform.Find ("DealerTexture").transform.localPosition = new Vector3 (60f, 0, 0);
		}
		transform.Find ("CostLabel").GetComponent<UILabel> ().text = cost;
	}
}
