/*
 * Drives a player's radial turn timer sprite. Starting resets the fill to the PlayerCtrl's
 * TimerVal and runs a coroutine that drains it to zero over the table's turn time. When the side
 * show effect is active, the side show turn time is used instead. The fill is mirrored into
 * TimerValForSound, and stopping sets a flag and stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimerCtrl : MonoBehaviour {

    UISprite timerSprite;
    bool IsStop;
	void Start () {
        timerSprite = GetComponent<UISprite>();
	}

    public void UpdateTimerAnim(bool start)
    {
        if(start)
        {
            IsStop = false;
            RestartAnimation();
            // The coroutine starts only while the sprite object is active; on an inactive one,
            // only the reset happens.
            if (timerSprite != null && timerSprite.gameObject.activeSelf)
            {
                StartCoroutine("AnimateTimer");
            }
        }
        else
        {
            IsStop = true;
            if (timerSprite != null && timerSprite.gameObject.activeSelf)
            {
                StopCoroutine("AnimateTimer");
            }
        }
    }

    void RestartAnimation()
    {
        if (timerSprite == null)
        {
            timerSprite = GetComponent<UISprite>();
        }
        timerSprite.color = new Color(252f / 255f, 252f / 255f, 88f / 255f);
        timerSprite.fillAmount = transform.parent.parent.parent.GetComponent<PlayerCtrl>().TimerVal;
        transform.parent.parent.parent.GetComponent<PlayerCtrl>().TimerValForSound = timerSprite.fillAmount;
    }

    IEnumerator AnimateTimer()
    {
        if(IsStop)
        {
            yield break;
        }
        float ratio = 0;
        float duration = GameManager.Instance.table.turn_time;
        if (transform.parent.parent.Find("SeenState/SideShowEffect").gameObject.activeSelf)
        {
            duration = GameManager.Instance.table.ssturn_time;
        }
        // ratio rises by deltaTime/duration each frame, so with a 20 second turn it reaches 1
        // after about 20 seconds.
        float multiplier = 1 / duration;
        float colorRatio = 0;
        while (ratio < 1)
        {
            ratio += Time.deltaTime * multiplier;
            timerSprite.fillAmount = Mathf.Lerp(transform.parent.parent.parent.GetComponent<PlayerCtrl>().TimerVal, 0, ratio);
            transform.parent.parent.parent.GetComponent<PlayerCtrl>().TimerValForSound = timerSprite.fillAmount;
            // From the halfway point the color blend advances at twice that rate, so it completes
            // as the fill reaches zero.
            if(ratio >= 0.5f)
            {
                colorRatio += Time.deltaTime * (multiplier * 2);
                timerSprite.color = Color.Lerp(Color.white, new Color(225, 0, 0), colorRatio);
            }
            if (timerSprite.fillAmount <= 0)
            {
                Invoke("RestartAnimation", 1);
            }
            yield return null;
        }
    }
}
