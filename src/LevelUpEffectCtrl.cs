/*
 * Builds the level-up celebration from the player's level. Start chooses between an animated dance
 * sprite (levels 2, 6, 12, 18 and 29) and a static picture, fills the message and level labels,
 * and places the flash copy of the picture. OnSunnyAdded then brings in the flash, the dark
 * backdrop and the flash box. OnSmokeEffectCompletion shows the sharing options and fades the
 * picture and rays out. OnSharingSelection logs the chosen network and hands the message to the
 * game manager. Level and IsStaticAnim are set once in Start and read by the later steps.
 */
using UnityEngine;

public class LevelUpEffectCtrl : MonoBehaviour
{
	/// <summary>
	/// True when the level has no dance animation; it is chosen once in Start and also passed to
	/// the share call.
	/// </summary>
	bool IsStaticAnim = false;
	int Level = 2;
	/// <summary>
	/// Names the SunnyDance child to show; it is only assigned on the dance path and otherwise
	/// stays 2.
	/// </summary>
	int DanceLevel = 2;

	void Start()
	{
		Level = GameManager.Instance.player.level;
		// Only these five levels have a SunnyDance child and a matching flash layout below; every
		// other level uses the static texture.
		if(Level==2 || Level==6 || Level==12 || Level==18 || Level==29 )
		{
			IsStaticAnim = false;
			DanceLevel = Level;
		}
		else
		{
			IsStaticAnim = true;
		}
		string LevelMsg = "";
		// The message and picture tables stop at 30, so any higher level reuses entry 30: level 35
		// shows LevelUp[30] and LevelupSunny/30, with %NAME replaced by the player's name.
		if(Level > 30)
		{
			LevelMsg = GameManager.Instance.DealerChatMessages.LevelUp[30].Replace("%NAME", GameManager.Instance.player.name);
		}	
		else
		{
			LevelMsg = GameManager.Instance.DealerChatMessages.LevelUp[Level].Replace("%NAME", GameManager.Instance.player.name);
		}	
		// Both labels sit under SharingOptions, which stays hidden until OnSmokeEffectCompletion
		// activates it.
		transform.Find("SharingOptions/LevelupMsg").GetComponent<UILabel>().text = LevelMsg.ToUpper();
		transform.Find("SharingOptions/LevelupVal").GetComponent<UILabel>().text = "LEVEL " + Level;
		// Static path: the same picture goes on the base element and on the flash copy, and the
		// flash gets one fixed size and position for every static level.
		if(IsStaticAnim)
		{
			if(Level > 30)
			{
				transform.Find("BaseElements/SunnyTexture").GetComponent<UITexture>().mainTexture = Resources.Load("LevelupSunny/30") as Texture;
			}else{
				transform.Find("BaseElements/SunnyTexture").GetComponent<UITexture>().mainTexture = Resources.Load("LevelupSunny/"+Level) as Texture;
			}
			transform.Find("BaseElements/SunnyTexture").gameObject.SetActive(true);

			if(Level > 30)
			{
				transform.Find("FlashEffectCont/SunnyTexture").GetComponent<UITexture>().mainTexture = Resources.Load("LevelupSunny/30") as Texture;
			}
			else{
				transform.Find("FlashEffectCont/SunnyTexture").GetComponent<UITexture>().mainTexture = Resources.Load("LevelupSunny/"+Level) as Texture;
			}
			transform.Find("FlashEffectCont/SunnyTexture").transform.localPosition = new Vector3(0, -170, 0);
			transform.Find("FlashEffectCont/SunnyTexture").transform.localScale = new Vector3(456, 768, 0);
		}
		else{
			// Dance path: the static base picture is hidden and the SunnyDance child named by the
			// level is shown instead; level 12, for example, activates BaseElements/SunnyDance12
			// and sizes the flash to 320 by 640 at (10, -70).
			transform.Find("BaseElements/SunnyTexture").gameObject.SetActive(false);
			transform.Find("BaseElements/SunnyDance"+DanceLevel).gameObject.SetActive(true);

			transform.Find("FlashEffectCont/SunnyTexture").GetComponent<UITexture>().mainTexture = Resources.Load("LevelupSunny/" + DanceLevel) as Texture;
			transform.Find("FlashEffectCont/SunnyTexture").transform.localScale = new Vector3(1024,1024,1);
			// Each dance level gets its own flash scale and offset, so the flash copy lines up
			// with that level's animation.
			if(DanceLevel == 2){
				transform.Find("FlashEffectCont/SunnyTexture").transform.localScale = new Vector3(432,768,0);
				transform.Find("FlashEffectCont/SunnyTexture").transform.localPosition = new Vector3(60,-40,0);
			}
			else if(DanceLevel == 6){
				transform.Find("FlashEffectCont/SunnyTexture").transform.localScale = new Vector3(480,640,0);
				transform.Find("FlashEffectCont/SunnyTexture").transform.localPosition = new Vector3(20,-50,0);
			}
			else if(DanceLevel == 12){
				transform.Find("FlashEffectCont/SunnyTexture").transform.localScale = new Vector3(320,640,0);
				transform.Find("FlashEffectCont/SunnyTexture").transform.localPosition = new Vector3(10,-70,0);
			}
			else if(DanceLevel == 18){
				transform.Find("FlashEffectCont/SunnyTexture").transform.localScale = new Vector3(422,562,0);
				transform.Find("FlashEffectCont/SunnyTexture").transform.localPosition = new Vector3(10,-20,0);
			}
			else if(DanceLevel == 29){
				transform.Find("FlashEffectCont/SunnyTexture").transform.localScale = new Vector3(360,640,0);
				transform.Find("FlashEffectCont/SunnyTexture").transform.localPosition = new Vector3(35,-40,0);
			}
			else{
				transform.Find("FlashEffectCont/SunnyTexture").transform.localPosition = new Vector3(60,-40,0);
			}
		}
	}

	/// <summary>
	/// Called by SunnyDanceCtrl when its animation reaches the last frame; the flash box is raised
	/// to depth 108 so it draws above lower-depth widgets.
	/// </summary>
	public void OnSunnyAdded()
	{
		transform.Find("FlashEffectCont").gameObject.SetActive(true);
		transform.Find("BlackTexture").gameObject.SetActive(true);
		transform.Find("FlashBoxTexture").gameObject.SetActive(true);
		transform.Find("FlashBoxTexture").GetComponent<UITexture>().depth = 108;
	}

	/// <summary>
	/// Retargets and restarts the existing TweenAlpha components rather than adding new ones: the
	/// backdrop darkens from 0.5 to 0.8 alpha, and the picture and three rays fade from 1 to 0 in
	/// half a second. Clearing eventReceiver means these replays send no completion callback to a
	/// receiver.
	/// </summary>
	void OnSmokeEffectCompletion()
	{
		transform.Find("GreenBoxTexture").gameObject.SetActive(true);
		transform.Find("SharingOptions").gameObject.SetActive(true);

		transform.Find("BlackTexture").GetComponent<TweenAlpha>().from = 0.5f;
		transform.Find("BlackTexture").GetComponent<TweenAlpha>().to = 0.8f;
		transform.Find("BlackTexture").GetComponent<TweenAlpha>().duration = 0.5f;
		transform.Find("BlackTexture").GetComponent<TweenAlpha>().delay = 0;
		transform.Find("BlackTexture").GetComponent<TweenAlpha>().eventReceiver = null;
		transform.Find("BlackTexture").GetComponent<TweenAlpha>().Reset();

		// Only one of the two pictures is active. The static texture fades through its own tween,
		// while a dance sprite is a SpriteRenderer faded by its SunnyDanceCtrl once AddAlphaEffect
		// is set.
		if(transform.Find("BaseElements/SunnyTexture").gameObject.activeSelf)
		{
			transform.Find("BaseElements/SunnyTexture").GetComponent<TweenAlpha>().enabled = true;
			transform.Find("BaseElements/SunnyTexture").GetComponent<TweenAlpha>().from = 1;
			transform.Find("BaseElements/SunnyTexture").GetComponent<TweenAlpha>().to = 0;
			transform.Find("BaseElements/SunnyTexture").GetComponent<TweenAlpha>().delay = 0;
			transform.Find("BaseElements/SunnyTexture").GetComponent<TweenAlpha>().duration = 0.5f;
			transform.Find("BaseElements/SunnyTexture").GetComponent<TweenAlpha>().method = UITweener.Method.Linear;
			transform.Find("BaseElements/SunnyTexture").GetComponent<TweenAlpha>().eventReceiver = null;
			transform.Find("BaseElements/SunnyTexture").GetComponent<TweenAlpha>().Reset();
		}
		else if(transform.Find("BaseElements/SunnyDance"+DanceLevel).gameObject.activeSelf)
		{
			transform.Find("BaseElements/SunnyDance"+DanceLevel).GetComponent<SunnyDanceCtrl>().AddAlphaEffect=true;
		}

		transform.Find("BaseElements/Ray1").GetComponent<TweenAlpha>().enabled = true;
		transform.Find("BaseElements/Ray1").GetComponent<TweenAlpha>().from = 1;
		transform.Find("BaseElements/Ray1").GetComponent<TweenAlpha>().to = 0;
		transform.Find("BaseElements/Ray1").GetComponent<TweenAlpha>().delay = 0;
		transform.Find("BaseElements/Ray1").GetComponent<TweenAlpha>().duration = 0.5f;
		transform.Find("BaseElements/Ray1").GetComponent<TweenAlpha>().method = UITweener.Method.Linear;
		transform.Find("BaseElements/Ray1").GetComponent<TweenAlpha>().eventReceiver = null;
		transform.Find("BaseElements/Ray1").GetComponent<TweenAlpha>().Reset();

		transform.Find("BaseElements/Ray2").GetComponent<TweenAlpha>().enabled = true;
		transform.Find("BaseElements/Ray2").GetComponent<TweenAlpha>().from = 1;
		transform.Find("BaseElements/Ray2").GetComponent<TweenAlpha>().to = 0;
		transform.Find("BaseElements/Ray2").GetComponent<TweenAlpha>().delay = 0;
		transform.Find("BaseElements/Ray2").GetComponent<TweenAlpha>().duration = 0.5f;
		transform.Find("BaseElements/Ray2").GetComponent<TweenAlpha>().method = UITweener.Method.Linear;
		transform.Find("BaseElements/Ray2").GetComponent<TweenAlpha>().eventReceiver = null;
		transform.Find("BaseElements/Ray2").GetComponent<TweenAlpha>().Reset();

		transform.Find("BaseElements/Ray3").GetComponent<TweenAlpha>().enabled = true;
		transform.Find("BaseElements/Ray3").GetComponent<TweenAlpha>().from = 1;
		transform.Find("BaseElements/Ray3").GetComponent<TweenAlpha>().to = 0;
		transform.Find("BaseElements/Ray3").GetComponent<TweenAlpha>().delay = 0;
		transform.Find("BaseElements/Ray3").GetComponent<TweenAlpha>().duration = 0.5f;
		transform.Find("BaseElements/Ray3").GetComponent<TweenAlpha>().method = UITweener.Method.Linear;
		transform.Find("BaseElements/Ray3").GetComponent<TweenAlpha>().eventReceiver = null;
		transform.Find("BaseElements/Ray3").GetComponent<TweenAlpha>().Reset();

		// The particles are switched off at once instead of being faded.
		transform.Find("BaseElements/Particle System").gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds the message the same way Start does, with levels above 30 clamped to entry 30. It
	/// logs type plus "Clicked" to both analytics services, e.g.
	/// "Levelup:LevelupAction:twitterClicked". The default "fb" applies when no type is given.
	/// </summary>
	public void OnSharingSelection(string type = "fb")
	{
		GameManager.Instance.GoogleAnalytics.LogEvent("Levelup", "LevelupAction", type + "Clicked", 0);

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Levelup:LevelupAction:" + type + "Clicked");

		string LevelMsg = GameManager.Instance.DealerChatMessages.LevelUp[Level > 30 ? 30 : Level].Replace("%NAME", GameManager.Instance.player.name);
		GameManager.Instance.SocialShareLevelUp(type, Level, IsStaticAnim, LevelMsg);
	}
}
