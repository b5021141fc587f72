/*
 * Plays a level-up star trail. Start sets the sound and schedules PlayChipTrailAnimation every
 * second, which resets five StarGlow children to the origin and aims their position tweens at
 * (-370, 440). Update then starts one star per frame. Once RepeatAnim runs out the object destroys
 * itself, and OnTrailStarAnimCompleted reports to the GameplayManager five parents up.
 */
using UnityEngine;

public class LevelUpAnimCtrl : MonoBehaviour
{
    private int Counter;
    /// <summary>
    /// Keeps Update idle until PlayChipTrailAnimation has reset the stars.
    /// </summary>
    private bool IsAnimStart;
    private int CurrentChipCounter = 1;
    private int RepeatAnim;
    private float StartX;
    private float StartY;
    private float EndX;
    private float EndY;

    void Start()
    {
        this.UpdatePostion();
        
        
        if(GameManager.Instance.player.prefrences.soundOn)
        {
            transform.GetComponent<AudioSource>().enabled = true;
        }
        else
        {
            transform.GetComponent<AudioSource>().enabled = false;
        }
    }

    void OnTrailStarAnimCompleted()
    {
        this.transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager>().LevelupStarAnimCompleted();
    }

    void UpdatePostion(int animateTime = 1)
    {
        // With the default of 1, the call at 0 s drops the count to 0 and plays the trail, and the
        // call at 1 s drops it to -1, cancels and destroys the object, so the trail plays once.
        this.RepeatAnim = animateTime;
        this.StartX = 0.0f;
        this.StartY = 30.0f;
        this.EndX = -370.0f;
        this.EndY = 440.0f;

        InvokeRepeating("PlayChipTrailAnimation", 0.0f, 1.0f);
    }

    void PlayChipTrailAnimation()
    {
        this.RepeatAnim--;
        if (this.RepeatAnim >= 0)
        {
            transform.localPosition = new Vector3(this.StartX, this.StartY, 0.0f);
            for (int i = 1; i <= 5; ++i)
            {
                transform.Find("StarGlow" + i).transform.localPosition = new Vector3(0f, 0f, 0f);
                transform.Find("StarGlow" + i).transform.localScale = new Vector3(41f,39f,1f);
                // The tween is disabled and reset before its endpoints are set, so Update can
                // start it fresh.
                transform.Find("StarGlow" + i).GetComponent<TweenPosition>().enabled = false;
                transform.Find("StarGlow" + i).GetComponent<TweenPosition>().Reset();
                transform.Find("StarGlow" + i).GetComponent<TweenPosition>().from = new Vector3(0f, 0f, 0f);
                transform.Find("StarGlow" + i).GetComponent<TweenPosition>().to = new Vector3(this.EndX, this.EndY, 0.0f);
            }
                

            this.IsAnimStart = true;
            this.CurrentChipCounter = 1;
            this.Counter = 0;
        }
        else
        {
            CancelInvoke("PlayChipTrailAnimation");
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (this.CurrentChipCounter > 5 || !this.IsAnimStart)
            return;

        this.Counter++;

        // After the increment Counter is always at least 1, so a star starts every frame: star 1
        // on the first, star 5 on the fifth, after which the guard above stops further work.
        if (this.Counter >= 1)
        {
            transform.Find("StarGlow" + this.CurrentChipCounter).GetComponent<Spin>().enabled = true;
            transform.Find("StarGlow" + this.CurrentChipCounter).GetComponent<TweenPosition>().enabled = true;
            transform.Find("StarGlow" + this.CurrentChipCounter).GetComponent<TweenScale>().enabled = true;

            this.Counter = 0;
            this.CurrentChipCounter++;
        }

    }
}
