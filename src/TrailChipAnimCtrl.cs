/*
 * Animates a trail of five chips flying from a seat toward a target on the table. Start picks
 * start and end points from the seat name (Player1 to Player5) and the ForTip and ForWin flags. It
 * then replays the trail every 1.5 seconds, RepeatAnim times. Each play resets the five TrailChip
 * children, and Update releases one chip every second frame so they fly in sequence.
 */
using UnityEngine;

public class TrailChipAnimCtrl : MonoBehaviour {

    /// <summary>
    /// Index of the next TrailChip child to release, 1 to 5; above 5 means all chips are moving.
    /// </summary>
    int CurrentChipCounter = 1;
    /// <summary>
    /// Frames since the last chip was released.
    /// </summary>
    int Counter;
    bool IsAnimStart;

    /// <summary>
    /// Plays left before the object destroys itself; the default of 1 gives one play, and zero or
    /// less gives none.
    /// </summary>
    public int RepeatAnim = 1;

    float StartX;
    float StartY;
    float EndX;
    float EndY;

    public bool ForTip;
    public bool ForWin;

	// Use this for initialization
	void Start () {
        UpdatePostion();

    }

    void OnTrailChipanimCompleted()
    {
        // Plain bet trails, neither tip nor win, feed the pot chip animation and the boot sound.
        // Win trails chain the gold chip animation only when the local player is the round's
        // winner. Tip trails trigger nothing.
        if(!ForTip && !ForWin)
        {
            transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager>().PlayPotChipsAnim();
            transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager>().PlaySound("boot");
        }        
        else if(ForWin && GameManager.Instance.player.tpId.Equals(GameManager.Instance.table.gameOverData.winner_id))
        {
            transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager>().PlayGoldChipAnim();
        }
    }

    void UpdatePostion()
    {
        // Start is this object's local position; End is the chips' tween target relative to it.
        // Every non-win trail starts at (-80, -130), while win trails start at a seat-specific
        // point.
        if (transform.parent.parent.parent.name == "Player1")
        {
            if(ForWin)
            {
                StartX = -405;
                StartY = -182;
            }
            else
            {
                StartX = -80;
                StartY = -130;
            }
            
            if (ForTip)
            {
                EndX = -190;
                EndY = 20;
            }
            else if(ForWin)
            {
                EndX = 323;
                EndY = 47;
            }
            else
            {
                EndX = -326;
                EndY = -60;
            }
                
        }
        else if (transform.parent.parent.parent.name == "Player2")
        {
            if (ForWin)
            {
                StartX = -645;
                StartY = -182;
            }
            else
            {
                StartX = -80;
                StartY = -130;
            }

            if (ForTip)
            {
                EndX = -427;
                EndY = 23;
            }
            else if(ForWin)
            {
                EndX = 563;
                EndY = 48;
            }
            else
            {
                EndX = -565;
                EndY = -60;
            }
                
        }
        else if (transform.parent.parent.parent.name == "Player3")
        {
            if (ForWin)
            {
                StartX = -113;
                StartY = 127;
            }
            else
            {
                StartX = -80;
                StartY = -130;
            }

            if (ForTip)
            {
                EndX = 80;
                EndY = 319;
            }
            else if(ForWin)
            {
                EndX = 34;
                EndY = 337;
            }
            else
            {
                EndX = -32;
                EndY = 258;
            }
                
        }
        else if (transform.parent.parent.parent.name == "Player4")
        {
            if (ForWin)
            {
                StartX = 374;
                StartY = -181;
            }
            else
            {
                StartX = -80;
                StartY = -130;
            }

            if (ForTip)
            {
                EndX = 590;
                EndY = 21;
            }
            else if(ForWin)
            {
                EndX = -457;
                EndY = 47;
            }
            else
            {
                EndX = 454;
                EndY = -61;
            }
                
        }
        else if (transform.parent.parent.parent.name == "Player5")
        {
            if (ForWin)
            {
                StartX = 145;
                StartY = -182;
            }
            else
            {
                StartX = -80;
                StartY = -130;
            }

            if (ForTip)
            {
                EndX = 360;
                EndY = 15;
            }
            else if(ForWin)
            {
                EndX = -228;
                EndY = 49;
            }
            else
            {
                EndX = 224;
                EndY = -61;
            }              
                
        }
        // The first play happens at once, then one every 1.5 seconds; a seat name outside Player1
        // to Player5 leaves all points at 0 and the trail still plays.
        InvokeRepeating("PlayChipTrailAnimation", 0, 1.5f);
    }

    void PlayChipTrailAnimation()
    {
        RepeatAnim--;
        if (RepeatAnim >= 0)
        {
            // Each chip goes back to the trail's origin at scale 70, with its position tween
            // disabled and reset, so Update can restart it toward (EndX, EndY).
            transform.localPosition = new Vector3(StartX, StartY, 0);
            for (int i = 1; i <= 5; i++)
            {
                transform.Find("TrailChip" + i.ToString()).transform.localPosition = new Vector3(0, 0, 0);
                transform.Find("TrailChip" + i.ToString()).transform.localScale = new Vector3(70, 70, 1);
                transform.Find("TrailChip" + i.ToString()).GetComponent<TweenPosition>().enabled = false;
                transform.Find("TrailChip" + i.ToString()).GetComponent<TweenPosition>().Reset();
                transform.Find("TrailChip" + i.ToString()).GetComponent<TweenPosition>().from = new Vector3(0, 0, 0);
                transform.Find("TrailChip" + i.ToString()).GetComponent<TweenPosition>().to = new Vector3(EndX, EndY, 0);
            }
            // Resetting the counters rearms Update to release the chips again, starting from
            // TrailChip1.
            IsAnimStart = true;
            CurrentChipCounter = 1;
            Counter = 0;
        }
        else
        {
            CancelInvoke("PlayChipTrailAnimation");
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if(CurrentChipCounter > 5 || !IsAnimStart)
        {
            return;
        }

        Counter++;
        // A chip is released every second frame: the first frame only counts, and the second
        // enables its spin, position and scale tweens, so five chips take ten frames.
        if(Counter > 1)
        {
            transform.Find("TrailChip" + CurrentChipCounter.ToString()).GetComponent<Spin>().enabled = true;
            transform.Find("TrailChip" + CurrentChipCounter.ToString()).GetComponent<TweenPosition>().enabled = true;
            transform.Find("TrailChip" + CurrentChipCounter.ToString()).GetComponent<TweenScale>().enabled = true;
            Counter = 0;
            CurrentChipCounter++;
        }
    }
}
