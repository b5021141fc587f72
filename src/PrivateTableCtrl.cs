/*
 * Drives the private table creation panel. Awake and Start both derive a maximum boot from the
 * configured percentage of the player's chip balance, rounded up to the configured round, and
 * split it into Step slider steps. OnSliderChange turns the slider position into a boot that is
 * shown in a label and also drives the max bet and pot limit labels. Child PrivateOptCtrl and
 * PrivateTabCtrl buttons call UpdateVariation, OnAction, OnCreateTable and OnBuyChips, and
 * OnCreateTable sends the chosen variation, fast flag and the label's boot to GameManager.
 */
using UnityEngine;
using System;
using GameAnalyticsSDK;

public class PrivateTableCtrl : MonoBehaviour {
	/// <summary>
	/// Holds one of Classic, Joker, Hukam or Muflis, as set by the option buttons; UpdateVariation
	/// shows only that button as on.
	/// </summary>
	public string SelectedVariation = "Classic";
	public bool IsFastTable = false;
	public uint BootAmount = 0;

	/// <summary>
	/// Rounded maximum boot, used only to derive Step.
	/// </summary>
	private float max_boot = 0;
	/// <summary>
	/// Number of slider steps; OnSliderChange divides by Step-1, so the slider's far end maps to
	/// index Step-1.
	/// </summary>
	private int Step = 0;

	/// <summary>
	/// Example with a max_boot setting of 10, chipsBal 10000 and Step 10: maxamt is 1000 and
	/// maxstep 1/9; a slider value of 1/3 gives currstep 3, currst ceil(3*111.1)=334, and the label
	/// shows ceil(334/50)*50=350. At value 1 the label shows 1000. maxamt here is the unrounded
	/// share, not the rounded max_boot field.
	/// </summary>
	void OnSliderChange(){
		float maxper = GameManager.Instance.config.private_table_data.max_boot / 100f;
		float maxamt = GameManager.Instance.player.chipsBal * maxper;

		float maxstep = 1f / (Step-1);
		float currstep = transform.Find ("CreateTableCont/SetAmountCont/BootSlider").GetComponent<UISlider> ().sliderValue / maxstep;

		float currst = Mathf.Ceil(currstep * (maxamt / (Step-1)));

		// The leftmost position shows min_boot as is instead of a rounded share.
		if (currstep == 0) {
			transform.Find ("CreateTableCont/SetAmountCont/BootAmountVal").GetComponent<UILabel> ().text = GameManager.Instance.config.private_table_data.min_boot.ToString();
		} else
			transform.Find ("CreateTableCont/SetAmountCont/BootAmountVal").GetComponent<UILabel> ().text = (Mathf.Ceil(currst/50f)*50f).ToString("0");

		// The label is the source for BootAmount, so what is shown is what gets used.
		BootAmount = uint.Parse(transform.Find ("CreateTableCont/SetAmountCont/BootAmountVal").GetComponent<UILabel> ().text);
		transform.Find ("CreateTableCont/SetAmountCont/MaxBetVal").gameObject.GetComponent<UILabel> ().text = (BootAmount * GameManager.Instance.config.max_bet).ToString ();
		transform.Find ("CreateTableCont/SetAmountCont/PotlimitVal").gameObject.GetComponent<UILabel> ().text = (BootAmount * GameManager.Instance.config.max_pot).ToString ();

	}

	/// <summary>
	/// Awake sets the slider's step count before any Start runs; Start recomputes Step the same way
	/// but does not touch the slider.
	/// </summary>
	void Awake(){
		float maxper = GameManager.Instance.config.private_table_data.max_boot / 100f;
		max_boot = GameManager.Instance.player.chipsBal * maxper;
		// Rounds up to a multiple of round: with a share of 1234 and round 100, max_boot becomes
		// 1300.
		max_boot = Mathf.Ceil (max_boot / GameManager.Instance.config.private_table_data.round) * GameManager.Instance.config.private_table_data.round;

		// With max_boot 1300 and multiple 100, Step is 13; the cast truncates any fraction.
		Step = (int)(max_boot / GameManager.Instance.config.private_table_data.multiple);
		GameManager.Instance.PT_SliderSteps = Step;
		transform.Find ("CreateTableCont/SetAmountCont/BootSlider").GetComponent<UISlider> ().numberOfSteps = GameManager.Instance.PT_SliderSteps;
	}

    
    // Use this for initialization
    void Start () {
		// The AudioSource is only enabled here, when the player has sound on.
		if (GameManager.Instance.player.prefrences.soundOn)
			transform.GetComponent<AudioSource> ().enabled = true;

		// GA SCREEN
			GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder ().SetScreenName ("PrivateGamePanel"));
			GameAnalytics.NewDesignEvent ("Panel:PrivateGamePanel");

			transform.Find ("CreateTableCont/SetAmountCont/MaxBetVal").gameObject.GetComponent<UILabel> ().text = 
		(GameManager.Instance.config.max_bet * GameManager.Instance.config.private_table_data.min_boot).ToString();
			transform.Find ("CreateTableCont/SetAmountCont/PotlimitVal").gameObject.GetComponent<UILabel> ().text = 
		(GameManager.Instance.config.max_pot * GameManager.Instance.config.private_table_data.min_boot).ToString();
			// The labels start at min_boot while BootAmount is reset to 0 below; OnCreateTable
			// re-reads the label, so an untouched slider sends min_boot.
			transform.Find ("CreateTableCont/SetAmountCont/BootAmountVal").gameObject.GetComponent<UILabel> ().text = GameManager.Instance.config.private_table_data.min_boot.ToString();
		
		// Calculating the configured share of available amount
		float maxper = GameManager.Instance.config.private_table_data.max_boot / 100f;
		max_boot = GameManager.Instance.player.chipsBal * maxper;
		max_boot = Mathf.Ceil (max_boot / GameManager.Instance.config.private_table_data.round) * GameManager.Instance.config.private_table_data.round;
		
		Step = (int)(max_boot / GameManager.Instance.config.private_table_data.multiple);
		SelectedVariation = "Classic";
		IsFastTable = false;
		BootAmount = 0;

		UpdateVariation ();
	}

	/// <summary>
	/// Any action other than CreateTableBtn shows the history container.
	/// </summary>
	public void OnAction(string action){
		if (action.Equals ("CreateTableBtn")) {
			transform.Find ("CreateTableCont").gameObject.SetActive (true);
			transform.Find ("HistoryCont").gameObject.SetActive (false);
		} else {
			transform.Find ("CreateTableCont").gameObject.SetActive (false);
			transform.Find ("HistoryCont").gameObject.SetActive (true);
		}
	}

	public void OnCreateTable(){
		IsFastTable = transform.Find ("CreateTableCont/ActionCont/Checkbox").GetComponent<UICheckbox>().isChecked;
		// Read from the label rather than the field; uint.Parse throws on text that is not a
		// non-negative integer.
		BootAmount = uint.Parse(transform.Find ("CreateTableCont/SetAmountCont/BootAmountVal").GetComponent<UILabel> ().text);

		GameManager.Instance.PrivateRoomJoinReq (SelectedVariation,IsFastTable,BootAmount);
	}

	public void OnBuyChips(){
		transform.parent.GetComponent<LobbyScreenCtrl>().ShowStorePanel();
	}

	/// <summary>
	/// Exactly one variation button shows its OnState; a value outside the four cases leaves the
	/// visuals unchanged.
	/// </summary>
	public void UpdateVariation() {
		switch (SelectedVariation) {
		case "Classic":
			transform.Find ("CreateTableCont/VariationCont/ClassicBtn/OnState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/ClassicBtn/OffState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/JokerBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/JokerBtn/OffState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/HukamBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/HukamBtn/OffState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/MuflisBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/MuflisBtn/OffState").gameObject.SetActive(true);
			break;
		case "Joker":
			transform.Find ("CreateTableCont/VariationCont/ClassicBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/ClassicBtn/OffState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/JokerBtn/OnState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/JokerBtn/OffState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/HukamBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/HukamBtn/OffState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/MuflisBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/MuflisBtn/OffState").gameObject.SetActive(true);
			break;
		case "Hukam":
			transform.Find ("CreateTableCont/VariationCont/ClassicBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/ClassicBtn/OffState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/JokerBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/JokerBtn/OffState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/HukamBtn/OnState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/HukamBtn/OffState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/MuflisBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/MuflisBtn/OffState").gameObject.SetActive(true);
			break;
		case "Muflis":
			transform.Find ("CreateTableCont/VariationCont/ClassicBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/ClassicBtn/OffState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/JokerBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/JokerBtn/OffState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/HukamBtn/OnState").gameObject.SetActive(false);
			transform.Find ("CreateTableCont/VariationCont/HukamBtn/OffState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/MuflisBtn/OnState").gameObject.SetActive(true);
			transform.Find ("CreateTableCont/VariationCont/MuflisBtn/OffState").gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Logs the lobby screen to both analytics services, then destroys the panel's GameObject.
	/// </summary>
	private void OnCloseAnimCompletion(){
		// GA SCREEN
		GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder ().SetScreenName ("LobbyScreen"));
		GameAnalytics.NewDesignEvent ("Screen:LobbyScreen");
		Destroy (gameObject);
	}
}
