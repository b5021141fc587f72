/*
 * Holds a carousel child's item index and handles taps on it. A tap on the child whose name
 * matches the controller's centred object dispatches on the name of its Texture child's texture.
 * Game modes call the lobby's OnModeSelection with "Mode" appended, while Leaderboard,
 * Achievements and Store log an analytics event and then open their panel. Every tap afterwards
 * asks the controller to spring this child to the centre.
 */
using UnityEngine;

public class CarouselData : MonoBehaviour 
{	
	/// <summary>
	/// Index into the controller's SpriteList; it is written when the child is filled or recycled
	/// and read to continue the item sequence.
	/// </summary>
	public int MySpriteIndex;
	
	public void OnClick()
	{
		// Matching is by name, so children need distinct names. A centred object must already be
		// set, either by Recenter or by SetFocus.
		if( (transform.parent.GetComponent<CarouselController>().mCenteredObject.name.Equals(this.name)) )
		{
			// Names that are not listed fall through and open nothing.
			switch( GetComponent<CarouselData>().transform.Find("Texture").GetComponent<UITexture>().mainTexture.name )
			{
			case "Classic":
				// The lobby is looked up by its instance name on every tap; for example, a texture
				// named Joker sends "JokerMode".
				GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().OnModeSelection( GetComponent<CarouselData>().transform.Find ("Texture").GetComponent<UITexture>().mainTexture.name + "Mode");
				break;
			case "Joker":
				GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().OnModeSelection( GetComponent<CarouselData>().transform.Find ("Texture").GetComponent<UITexture>().mainTexture.name + "Mode");
				break;
			case "Hukam":
				GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().OnModeSelection( GetComponent<CarouselData>().transform.Find ("Texture").GetComponent<UITexture>().mainTexture.name + "Mode");
				break;
			case "Muflis":
				GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().OnModeSelection( GetComponent<CarouselData>().transform.Find ("Texture").GetComponent<UITexture>().mainTexture.name + "Mode");
				break;
			case "VIP":
				GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().OnModeSelection( GetComponent<CarouselData>().transform.Find ("Texture").GetComponent<UITexture>().mainTexture.name + "Mode");
				break;
			case "Private":
				GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().OnModeSelection( GetComponent<CarouselData>().transform.Find ("Texture").GetComponent<UITexture>().mainTexture.name + "Mode");
				break;
			case "Leaderboard":
				GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "LeaderboardButtonClicked", 0);
				GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().ShowLeaderboardPanel();
				break;
			case "Achievements":
				GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "AchievementButtonClicked", 0);
				GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().ShowAchievementPanel();
				break;
			case "Store":
				GameManager.Instance.GoogleAnalytics.LogEvent("LobbyScreen", "LobbyActions", "StoreSelected-Carousel", 0);
				GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().ShowStorePanel();
				break;
			case "Fast":
				GameObject.Find("LobbyScreen(Clone)").GetComponent<LobbyScreenCtrl>().OnModeSelection( GetComponent<CarouselData>().transform.Find ("Texture").GetComponent<UITexture>().mainTexture.name + "Mode");
				break;
			}
		}
		// Runs for every tap, so the first tap on a side item brings it to the centre and a second
		// tap opens it.
		transform.parent.GetComponent<CarouselController>().SetFocus(gameObject);
	}
}
