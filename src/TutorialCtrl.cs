/*
 * Runs a four-slide first-run tutorial. The same script sits on the "NUF" slide container and on
 * its buttons, and each instance branches on its GameObject name. The NUF instance lays the slides
 * side by side one screen-width apart and stores that width in the static Dimension. MoveSlides
 * then tweens the NUF object's x position to minus page times width. currentPage and Dimension are
 * static and shared by every instance, so the NUF Start must run before any slide moves.
 */
using UnityEngine;

public class TutorialCtrl : MonoBehaviour
{
    /// <summary>
    /// Current slide index, kept between 0 and 3 by MoveSlides. The NUF Start resets it, as each
    /// opening shows the first slide.
    /// </summary>
    static int currentPage;
    static Vector3 Dimension;
    void Start() {
        if (name == "NUF") {
            GameManager.Instance.GoogleAnalytics.LogScreen(new AppViewHitBuilder().SetScreenName("TutorialScreen"));
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Screen:TutorialScreen");
            // Slide size is the screen size in pixels times the orthographic size, so a
            // 1280-pixel-wide screen at ortho 1 gives a width of 1280.
            float picWidth = Screen.width * GameObject.Find("Camera").GetComponent<Camera>().orthographicSize;
            float picHeight = Screen.height * GameObject.Find("Camera").GetComponent<Camera>().orthographicSize;

            transform.Find("NUF1/ScalingTexture").transform.localScale = new Vector3(picWidth, picHeight, 1);
            transform.Find("NUF2/ScalingTexture").transform.localScale = new Vector3(picWidth, picHeight, 1);
            transform.Find("NUF3/ScalingTexture").transform.localScale = new Vector3(picWidth, picHeight, 1);
            transform.Find("NUF4/ScalingTexture").transform.localScale = new Vector3(picWidth, picHeight, 1);

            // Slides sit at x = 0, w, 2w and 3w. Moving the container to minus page times w brings
            // slide "page" to the origin.
            transform.Find("NUF1").transform.localPosition = new Vector3(0, 0, 0);
            transform.Find("NUF2").transform.localPosition = new Vector3(picWidth, 0, 0);
            transform.Find("NUF3").transform.localPosition = new Vector3(picWidth * 2, 0, 0);
            transform.Find("NUF4").transform.localPosition = new Vector3(picWidth * 3, 0, 0);

            // The collider spans all four slides, with its centre x at 1.5w. For example, w = 1000
            // gives size x 4000 and centre x 1500.
            transform.GetComponent<BoxCollider>().size = new Vector3(picWidth * 4, picHeight, 1);
            transform.GetComponent<BoxCollider>().center = new Vector3(picWidth * 3 * 0.5f, 1, 1);

            Dimension = new Vector3(picWidth, picHeight, 1);
            currentPage = 0;

        }
    }

    /// <summary>
    /// On the first slide, the back key records the tutorial as "0" and leaves for the lobby. On
    /// the second slide it leaves without recording. On the third or fourth slide it steps back one
    /// slide.
    /// </summary>
    public void OnBackKeyPress() {
        if (currentPage == 0) {
            GameManager.Instance.MarkTutorial("0");
            GameManager.Instance.UpdateScreen("lobbyScreen");
            Destroy(transform.parent.gameObject);
        }
        else if (currentPage == 1) {
            GameManager.Instance.UpdateScreen("lobbyScreen");
            Destroy(transform.parent.gameObject);
        }
        else if (currentPage == 2 || currentPage == 3) {
            MoveSlides(false);
        }
    }


    /// <summary>
    /// Each button name maps to one action. Names not listed do nothing.
    /// </summary>
    void OnClick() {
        switch (name) {
            case "LetsPlayBtn":
                // The collider is turned off so this button cannot start a second slide move.
                GetComponent<BoxCollider>().enabled = false;
                GameManager.Instance.GoogleAnalytics.LogEvent("TutorialScreen", "TutorialActions", "LetsGo", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TutorialScreen:TutorialActions:LetsGo");
                MoveSlides(true);
                GameManager.Instance.GoogleAnalytics.LogEvent("TutorialScreen", "TutorialActions", "NUF1", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TutorialScreen:TutorialActions:NUF1");

                break;
            case "DontWantBtn":
                GameManager.Instance.GoogleAnalytics.LogEvent("TutorialScreen", "TutorialActions", "Denied", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TutorialScreen:TutorialActions:Denied");
                GameManager.Instance.MarkTutorial("0");
                GameManager.Instance.UpdateScreen("lobbyScreen");
                // Destroys the object three levels up, so the button must sit at that depth under
                // the tutorial root.
                Destroy(transform.parent.parent.parent.gameObject);
                break;
            case "NUF2NextBtn":
                MoveSlides(true);
                GameManager.Instance.GoogleAnalytics.LogEvent("TutorialScreen", "TutorialActions", "NUF2", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TutorialScreen:TutorialActions:NUF2");
                break;
            case "NUF3NextBtn":
                MoveSlides(true);
                GameManager.Instance.GoogleAnalytics.LogEvent("TutorialScreen", "TutorialActions", "NUF3", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TutorialScreen:TutorialActions:NUF3");
                break;
            case "NUF3BackBtn":
                MoveSlides(false);
                GameManager.Instance.GoogleAnalytics.LogEvent("TutorialScreen", "TutorialActions", "NUF2Back", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TutorialScreen:TutorialActions:NUF2Back");
                break;
            case "NUF4BackBtn":
                MoveSlides(false);
                GameManager.Instance.GoogleAnalytics.LogEvent("TutorialScreen", "TutorialActions", "NUF3Back", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TutorialScreen:TutorialActions:NUF3Back");
                break;
            case "NUF4PlayBtn":

                // On the first completion, the tutorial is recorded as "1", the return flag is set
                // and a Classic room is joined. A repeat viewing only returns to the lobby.
                if (GameManager.Instance.player.nufCompleted == false) {
                    GameManager.Instance.ReturningFromTutorial = true;
                    GameManager.Instance.MarkTutorial("1");
                    GameManager.Instance.RoomJoinReq("Classic", string.Empty);
                }
                else
                    GameManager.Instance.UpdateScreen("lobbyScreen");
                // The static page is reset so the next tutorial opens on the first slide.
                currentPage = 0;
                Destroy(transform.parent.parent.parent.gameObject);

                return;
            // A tap on the container itself advances one slide, like the next buttons.
            case "NUF":
                MoveSlides(true);

                break;
        }
    }

    /// <summary>
    /// Moves the container one slide forward or back with a 0.8-second ease-out tween. Moves past
    /// slide 3 or before slide 0 are clamped and start no tween.
    /// </summary>
    private void MoveSlides(bool inNextDirection) {


        // The container is found by name, so exactly one object called "NUF" must exist.
        GameObject go = GameObject.Find("NUF");

        // The start x is taken before currentPage changes. Going from page 1 to 2 with w = 1000
        // tweens from -1000 to -2000.
        var from = currentPage * Dimension.x * -1;

        if (inNextDirection == true) {
            currentPage += 1;

            if (currentPage > 3) {
                currentPage = 3;
                return;
            }
        }
        else {

            currentPage -= 1;

            if (currentPage < 0) {
                currentPage = 0;
                return;
            }
        }

        var to = currentPage * Dimension.x * -1;

        // Any running tween is removed once a move is certain, so only one tween drives the
        // position; a clamped move leaves it running. The new tween starts from the current page's
        // resting x, not from a mid-tween spot.
        if (go.GetComponent<TweenPosition>() != null) {
            Destroy(go.GetComponent<TweenPosition>());
        }

        // Adding the TweenPosition starts it on this object with the from and to values set just
        // below.
        TweenPosition tp = go.AddComponent<TweenPosition>();
        tp.from = new Vector3(from, 0, 0);
        tp.to = new Vector3(to, 0, 0);
        tp.duration = 0.8f;
        tp.method = UITweener.Method.EaseOut;
    }
}
