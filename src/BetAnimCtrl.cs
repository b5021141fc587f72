/*
 * Animates one bet chip from a player seat toward the pot. At Start it writes the last bet from
 * the table's turn data into its label, picks start and end points by the seat object three levels
 * up, and starts its TweenPosition. OnBetChipanimCompleted then asks the GameplayManager five
 * levels up to play the pot chip animation and the boot sound, and destroys the chip.
 */
using UnityEngine;
public class BetAnimCtrl : MonoBehaviour
{
    private float StartX;
    private float StartY;
    private float EndX;
    private float EndY;
    void Start ()
    {
        UpdatePosition();
    }
    void UpdatePosition()
    {
        transform.Find("ChipsVal").GetComponent<UILabel>().text = GameManager.Instance.GetFormatedChips(GameManager.Instance.table.turnData.last_bet);
        // Seats Player1 to Player5 each have their own path. For any other name, the four fields
        // keep their default of 0, so the chip tweens from (0, 0) to (0, 0).
        if (transform.parent.parent.parent.name == "Player1")
        {
            StartX = -84;
            StartY = -133;
            EndX = -407;
            EndY = -182;
        }
        else if (transform.parent.parent.parent.name == "Player2")
        {
            StartX = -84;
            StartY = -134;

            EndX = -647;
            EndY = -182;
        }
        else if (transform.parent.parent.parent.name == "Player3")
        {
            StartX = -82;
            StartY = -135;
            EndX = -114;
            EndY = 128;
        }
        else if (transform.parent.parent.parent.name == "Player4")
        {
            StartX = -84;
            StartY = -133;

            EndX = 372;
            EndY = -182;
        }
        else if (transform.parent.parent.parent.name == "Player5")
        {
            StartX = -84;
            StartY = -134;

            EndX = 143;
            EndY = -183;
        }
        PlayBetChipAnimation();
    }
    void PlayBetChipAnimation()
    {
        // The chip is placed at the start point before the tween is set up, and it keeps z -101
        // along the whole path.
        transform.localPosition = new Vector3(StartX, StartY, -101);
        transform.GetComponent<TweenPosition>().Reset();
        transform.GetComponent<TweenPosition>().from = new Vector3(StartX, StartY, -101);
        transform.GetComponent<TweenPosition>().to = new Vector3(EndX, EndY, -101);
        transform.GetComponent<TweenPosition>().enabled = true;
    }
    void OnBetChipanimCompleted()
    {
        transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager>().PlayPotChipsAnim();
        transform.parent.parent.parent.parent.parent.GetComponent<GameplayManager>().PlaySound("boot");
        Destroy(gameObject);
    }
}
