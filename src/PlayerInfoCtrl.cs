/*
 * Fills the player info strip from GameManager.Instance.player with the upper-cased name, the
 * level and the formatted chips. The profile picture is drawn through the ProfilePicture particle
 * renderer's material. avatarId 1–10 loads a bundled texture from Resources/Avatar. Higher ids, or
 * a Facebook id, use the cached player.fb_texture, or else download the picture, which both
 * coroutines then store back in fb_texture. UpdateProfilePic repeats the picture choice after an
 * avatar change, and UpdateForLobby hides the level, chips and VIP elements.
 */
using UnityEngine;
using System.Collections;

public class PlayerInfoCtrl : MonoBehaviour {
	
	void Start () 
	{
		// Particle size scales with the camera's orthographic size, for example startSize 1 with
		// size 5 becomes 5.
		float cameraSize = GameObject.Find("Camera").GetComponent<Camera>().orthographicSize;
		(transform.Find("ProfilePicture").GetComponent<ParticleSystem>()).startSize *= cameraSize;

		transform.Find("PlayerName").GetComponent<UILabel>().text = GameManager.Instance.player.name.ToUpper();
		transform.Find("Level").GetComponent<UILabel>().text = GameManager.Instance.player.level.ToString();
		transform.Find("Chips").GetComponent<UILabel>().text = GameManager.Instance.GetFormatedChips(GameManager.Instance.player.chipsBal);

		// avatarId must hold integer text; int.Parse throws FormatException otherwise.
		if(int.Parse(GameManager.Instance.player.avatarId) > 0 &&
		   int.Parse(GameManager.Instance.player.avatarId) <= 10) {
			Texture avatarTex = Resources.Load("Avatar/" + GameManager.Instance.player.avatarId) as Texture;
			Debug.Log("---- pic "+avatarTex);
			(transform.Find("ProfilePicture").GetComponent<ParticleSystem>()).GetComponent<Renderer>().sharedMaterial.mainTexture = avatarTex;
		}
		// A null fbId or the literal text "null" counts as having no Facebook account.
		if(GameManager.Instance.player.fbId == null ||
		   GameManager.Instance.player.fbId.Equals("null")) {
		   	int _avatarId = int.Parse(GameManager.Instance.player.avatarId);
			// Without Facebook, only ids above 1000 get a remote picture. For example avatarId
			// "1005" with no cache fetches /img/prof/1005.jpg from config.app_url. Ids 11–1000 and
			// ids of 0 or less leave the texture unchanged.
			if(_avatarId > 1000) {
				if(GameManager.Instance.player.fb_texture != null) {
					(transform.Find("ProfilePicture").GetComponent<ParticleSystem>()).GetComponent<Renderer>().sharedMaterial.mainTexture = GameManager.Instance.player.fb_texture;
				}
				else {
					StartCoroutine(GetOpponentS3PictureById(GameManager.Instance.player.avatarId));
				}
			}
			
		}
		else {
			int _avatarId = int.Parse(GameManager.Instance.player.avatarId);
			// With Facebook, a bundled avatar 1–10 was already applied above and takes priority
			// over the Facebook picture.
			if(_avatarId>=1 && _avatarId<=10) {
				return;
			}

			// fb_texture caches whichever remote picture was last downloaded, whether it came from
			// Facebook or the app server.
			if(GameManager.Instance.player.fb_texture != null) {
				(transform.Find("ProfilePicture").GetComponent<ParticleSystem>()).GetComponent<Renderer>().sharedMaterial.mainTexture = GameManager.Instance.player.fb_texture;
			}
			else {
				StartCoroutine(GetOpponentFbPictureById(GameManager.Instance.player.fbId));
			}
		}		
	}

	/// <summary>
	/// Same picture choice as Start, but it returns right after applying a bundled avatar and does
	/// not refresh the text labels.
	/// </summary>
	public void UpdateProfilePic () {
		if(int.Parse(GameManager.Instance.player.avatarId) > 0 &&
		   int.Parse(GameManager.Instance.player.avatarId) <= 10) {
			Texture avatarTex = Resources.Load("Avatar/" + GameManager.Instance.player.avatarId) as Texture;
			(transform.Find("ProfilePicture").GetComponent<ParticleSystem>()).GetComponent<Renderer>().sharedMaterial.mainTexture = avatarTex;
			return;
		}

		if(GameManager.Instance.player.fbId == null ||
		   GameManager.Instance.player.fbId.Equals("null")) {
		   	int _avatarId = int.Parse(GameManager.Instance.player.avatarId);
			if(_avatarId > 1000) {
				if(GameManager.Instance.player.fb_texture != null) {
					(transform.Find("ProfilePicture").GetComponent<ParticleSystem>()).GetComponent<Renderer>().sharedMaterial.mainTexture = GameManager.Instance.player.fb_texture;
				}
				else {
					StartCoroutine(GetOpponentS3PictureById(GameManager.Instance.player.avatarId));
				}
			}
			
		}
		else {
			int _avatarId = int.Parse(GameManager.Instance.player.avatarId);
			if(_avatarId>=1 && _avatarId<=10) {
				return;
			}

			if(GameManager.Instance.player.fb_texture != null) {
				(transform.Find("ProfilePicture").GetComponent<ParticleSystem>()).GetComponent<Renderer>().sharedMaterial.mainTexture = GameManager.Instance.player.fb_texture;
			}
			else {
				StartCoroutine(GetOpponentFbPictureById(GameManager.Instance.player.fbId));
			}
		}
	}

	public void UpdateForLobby () {
		transform.Find("StarTexture").gameObject.SetActive(false);
		transform.Find("Level").gameObject.SetActive(false);
		transform.Find("CoinTexture").gameObject.SetActive(false);
		transform.Find("Chips").gameObject.SetActive(false);

		transform.Find("VipDays").gameObject.SetActive(false);
		transform.Find("VipRemaining").gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits for the download. On error it keeps the current texture; on success it caches and
	/// applies the image. The request is disposed either way.
	/// </summary>
	IEnumerator GetOpponentFbPictureById(string fb_id) {
		string url = "http://graph.facebook.com/" + fb_id + "/picture?type=large";
		WWW www = new WWW(url);
		www.threadPriority = ThreadPriority.Normal;
        yield return www;
        if(string.IsNullOrEmpty(www.error)) {
        	GameManager.Instance.player.fb_texture = www.texture;
        	(transform.Find("ProfilePicture").GetComponent<ParticleSystem>()).GetComponent<Renderer>().sharedMaterial.mainTexture = GameManager.Instance.player.fb_texture;
        }
        www.Dispose();
	}

	IEnumerator GetOpponentS3PictureById(string id) {
		// Picture URL is config.app_url plus /img/prof/<id>.jpg.
		string url = GameManager.Instance.config.app_url+"/img/prof/"+id+".jpg";
        WWW www = new WWW(url);
        www.threadPriority = ThreadPriority.Normal;
        yield return www;
        if(string.IsNullOrEmpty(www.error)) {
        	GameManager.Instance.player.fb_texture = www.texture;
        	(transform.Find("ProfilePicture").GetComponent<ParticleSystem>()).GetComponent<Renderer>().sharedMaterial.mainTexture = GameManager.Instance.player.fb_texture;
        }
        www.Dispose();
	}
}
