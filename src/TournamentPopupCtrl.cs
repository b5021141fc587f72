/*
 * Shows the current tournament's mode name, score and a countdown, and removes the popup when the
 * time runs out. Start takes the tournament from GameManager.Instance.TpTournaments and draws the
 * first countdown. After that, FixedUpdate subtracts one second every 60 calls and redraws the
 * labels.
 */
using System;
using UnityEngine;


public class TournamentPopupCtrl : MonoBehaviour
{

    private TpTournament tournament;
    /// <summary>
    /// Counts FixedUpdate calls since the last one-second step, from 0 to 60.
    /// </summary>
    private int counter;
    void Start() {
        tournament = GameManager.Instance.TpTournaments;
        transform.Find("ModeName").GetComponent<UILabel>().text = tournament.variation.ToUpper();
        transform.Find("ScoreVal").GetComponent<UILabel>().text = tournament.score.ToString();
        UpdateRemainingTime();
    }


    /// <summary>
    /// The three label pairs show days, hours and minutes when at least one day remains, and
    /// otherwise hours, minutes and seconds. For example, 90061 seconds shows "01 DAY 01 HOUR 01
    /// MIN", and 3725 seconds shows "01 HOUR 02 MINS 05 SECS". Units use the singular for 0 and 1,
    /// because the check is greater than 1.
    /// </summary>
    private void UpdateRemainingTime() {
        TimeSpan t = TimeSpan.FromSeconds(tournament.time_remains);
        if (t.Days > 0) {

            transform.Find("DayLabel").GetComponent<UILabel>().text = string.Format("{0:D2}", t.Days);
            if (t.Days > 1)
                transform.Find("DayLbl").GetComponent<UILabel>().text = "DAYS";
            else
                transform.Find("DayLbl").GetComponent<UILabel>().text = "DAY";

            transform.Find("HrLabel").GetComponent<UILabel>().text = string.Format("{0:D2}", t.Hours);
            if (t.Hours > 1)
                transform.Find("HrLbl").GetComponent<UILabel>().text = "HOURS";
            else
                transform.Find("HrLbl").GetComponent<UILabel>().text = "HOUR";

            transform.Find("MinLabel").GetComponent<UILabel>().text = string.Format("{0:D2}", t.Minutes);
            if (t.Minutes > 1)
                transform.Find("MinLbl").GetComponent<UILabel>().text = "MINS";
            else
                transform.Find("MinLbl").GetComponent<UILabel>().text = "MIN";

        }
        else {

            transform.Find("DayLabel").GetComponent<UILabel>().text = string.Format("{0:D2}", t.Hours);
            if (t.Hours > 1)
                transform.Find("DayLbl").GetComponent<UILabel>().text = "HOURS";
            else
                transform.Find("DayLbl").GetComponent<UILabel>().text = "HOUR";

            transform.Find("HrLabel").GetComponent<UILabel>().text = string.Format("{0:D2}", t.Minutes);
            if (t.Minutes > 1)
                transform.Find("HrLbl").GetComponent<UILabel>().text = "MINS";
            else
                transform.Find("HrLbl").GetComponent<UILabel>().text = "MIN";


            transform.Find("MinLabel").GetComponent<UILabel>().text = string.Format("{0:D2}", t.Seconds);
            if (t.Seconds > 1)
                transform.Find("MinLbl").GetComponent<UILabel>().text = "SECS";
            else
                transform.Find("MinLbl").GetComponent<UILabel>().text = "SEC";
        }

        // At zero or below, the GameManager tournament id is cleared and the popup destroys
        // itself, after showing all-zero labels.
        if (tournament.time_remains <= 0) {
            GameManager.Instance.TpTournaments.id = null;
            Destroy(gameObject);
        }

    }

    private void FixedUpdate() {

        counter++;
        if (counter >= 60) {

            // The time is decremented both on the GameManager tournament and on the stored field,
            // and the redraw then reads the stored field.
            GameManager.Instance.TpTournaments.time_remains -= 1;
            tournament.time_remains -= 1;
            UpdateRemainingTime();
            counter = 0;
        }


    }
}
