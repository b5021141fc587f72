/*
 * Fades a dance sprite once LevelUpEffectCtrl sets AddAlphaEffect, and reports the animation's
 * last frame back to that controller.
 */
using UnityEngine;

public class SunnyDanceCtrl : MonoBehaviour{

    SpriteRenderer spriteRenderer;
    Color startColor;
    Color fadedColor;
    float speed = 1.0f;
    public bool AddAlphaEffect = false;

    void Start ()
    {
		spriteRenderer = GetComponent<SpriteRenderer>();
		startColor = spriteRenderer.color;
		fadedColor = new Color(startColor.r, startColor.g, startColor.b, 0);
    }

    void Update ()
    {
		if(!AddAlphaEffect)
		{
			return;
		}
		spriteRenderer.color = Color.Lerp(spriteRenderer.color, fadedColor, Mathf.Min(Time.deltaTime* speed,1));
    }
	/// <summary>
	/// Resets sortingOrder to 0, then notifies the LevelUpEffectCtrl two levels up.
	/// </summary>
	void AtLastFrame()
	{
		transform.GetComponent<SpriteRenderer>().sortingOrder = 0;
		transform.parent.parent.GetComponent<LevelUpEffectCtrl>().OnSunnyAdded();
	}
}
