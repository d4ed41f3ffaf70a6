/*
 * A collected power-up button. It glides to the slot position that PowerUpHandler assigns, grows
 * in from a small scale, and when pressed starts one of three effects chosen by powerNumber. While
 * it is active, its panel fills over ten seconds of unpaused real time; PowerUpHandler.removePower
 * then ends the effect through StopPowers and destroys the button. The no-beam and ball-removal
 * effects share counters on PowerUpHandler, so overlapping copies end cleanly.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class PowerUp : MonoBehaviour
{
    public int powerNumber;
    public RectTransform panel;
    float timeStamp;
    public bool isActive;
    public Transform buttonPowerInfo;
    RectTransform rectTransform;
    public Vector3 targetPosition = new Vector3();
    Vector3 refVel = new Vector3();
    float speed = 0.4f;
    float scaleTime = 3;

    void Start()
    {
        rectTransform = transform.GetComponent<RectTransform>();
        rectTransform.localScale = Vector3.one * 0.05f;
    }

    void Update()
    {
        // Unscaled time keeps the motion and the fill running at normal speed while the slow power
        // lowers Time.timeScale.
        rectTransform.anchoredPosition = Vector3.SmoothDamp(rectTransform.anchoredPosition, targetPosition, ref refVel, speed, Mathf.Infinity, Time.unscaledDeltaTime);

        rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, Vector3.one, scaleTime * Time.unscaledDeltaTime);

        if (isActive)
        {
            if (Time.timeScale != 0 && !GameChecker.instance.gamePaused)
            {
                // The fill height is 148 times the elapsed seconds over 10, so 5 s gives 74. While
                // paused or at time scale 0, the start stamp moves forward by each frame's time,
                // which freezes the elapsed value.
                panel.sizeDelta = new Vector2(panel.sizeDelta.x, Mathf.Clamp(148 * ((Time.unscaledTime - timeStamp) / 10), 0, 148));
            }
            else
            {
                timeStamp += Time.unscaledDeltaTime;
            }
            if (panel.sizeDelta.y >= 148)
            {
                PlayerHandler.instance.powerHandler.removePower(this);
            }
        }
    }

    public void PowerPressed()
    {
        // Pressing an active power while the game runs unpaused ends it early. Any other press
        // while paused, stopped or already active does nothing.
        if (GameChecker.instance.gamePaused || !GameChecker.instance.gameRunning || isActive)
        {
            if (isActive && GameChecker.instance.gameRunning && !GameChecker.instance.gamePaused)
            {
                PlayerHandler.instance.powerHandler.removePower(this);
            }

            return;
        }

        // Logs a view-item analytics event named after the effect, but only when Firebase is
        // flagged as available.
        if (UserHandler.firebaseIsAvailible)
        {
            string powerUp = string.Empty;

            if (powerNumber == 0)
                powerUp = "SlowPower";
            else if (powerNumber == 1)
                powerUp = "NoBeam";
            else if (powerNumber == 2)
                powerUp = "Tap";

            FirebaseAnalytics.LogEvent(
              FirebaseAnalytics.EventViewItem,
                    FirebaseAnalytics.ParameterItemName, powerUp
            );
        }

        timeStamp = Time.unscaledTime;
        isActive = true;

        if (powerNumber == 0)
        {
            StartSlowPower();
        }
        else if (powerNumber == 1)
        {
            StartNoBeam();
        }
        else if (powerNumber == 2)
        {
            StartBallRemoval();
        }
    }

    public void StopPowers()
    {
        // Guards against undoing an effect that never started, since removePower also calls this
        // for buttons that were never pressed.
        if (!isActive)
        {
            return;
        }

        if (powerNumber == 0)
        {
            StopSlowPower();
        }
        else if (powerNumber == 1)
        {
            StopNoBeam();
        }
        else if (powerNumber == 2)
        {
            StopBallRemoval();
        }
    }

    void StartSlowPower()
    {
        // Halves the tracked time scale, so two stacked slow powers go 1, 0.5, 0.25. StopSlowPower
        // doubles it back, capped at 1.
        Time.timeScale = GameChecker.instance.currentTimescale / 2;
        GameChecker.instance.currentTimescale = Time.timeScale;
    }

    void StopSlowPower()
    {
        Time.timeScale = Mathf.Clamp(GameChecker.instance.currentTimescale * 2, 0, 1);
        GameChecker.instance.currentTimescale = Time.timeScale;
    }

    void StartNoBeam()
    {
        // noBeamCount counts active no-beam powers. Beams turn invisible and become triggers so
        // that balls pass through, and StopNoBeam restores them only when the count drops to zero.
        PlayerHandler.instance.powerHandler.noBeamCount++;
        if (PlayerHandler.instance.powerHandler.noBeamCount > 0)
        {
            foreach (BeamHandlerNew beam in GameChecker.instance.beams)
            {
                Color temp = beam.spriteRenderer.color;
                temp.a = 0;
                beam.spriteRenderer.color = temp;
                beam.boxCollider.isTrigger = true;
            }
        }
    }

    void StopNoBeam()
    {
        PlayerHandler.instance.powerHandler.noBeamCount--;
        if (PlayerHandler.instance.powerHandler.noBeamCount <= 0)
        {
            foreach (BeamHandlerNew beam in GameChecker.instance.beams)
            {
                Color temp = beam.spriteRenderer.color;
                temp.a = 1;
                beam.spriteRenderer.color = temp;
                beam.boxCollider.isTrigger = false;
            }
        }
    }

    void StartBallRemoval()
    {
        // Uses the same counting as the no-beam power, so allowBallRemoval stays true until the
        // last removal power ends.
        PlayerHandler.instance.powerHandler.removalCount++;
        if (PlayerHandler.instance.powerHandler.removalCount > 0)
        {
            PlayerHandler.instance.powerHandler.allowBallRemoval = true;
        }
    }

    void StopBallRemoval()
    {
        PlayerHandler.instance.powerHandler.removalCount--;
        if (PlayerHandler.instance.powerHandler.removalCount <= 0)
        {
            PlayerHandler.instance.powerHandler.allowBallRemoval = false;
        }
    }

    public void ShowInfoButton()
    {
        // Copies the icon colour from the score info button so that the two buttons match.
        buttonPowerInfo.GetChild(0).GetComponent<Image>().color = PlayerHandler.instance.GUIHandler.buttonScoreInfo.GetChild(0).GetComponent<Image>().color;
        buttonPowerInfo.gameObject.SetActive(true);
    }

    public void HideInfoButton()
    {
        buttonPowerInfo.gameObject.SetActive(false);
    }

    public void InfoDown()
    {
        // Pressing shows the info for this power, and releasing hides it.
        PlayerHandler.instance.GUIHandler.ShowPowerInfo(powerNumber);
    }

    public void InfoUp()
    {
        PlayerHandler.instance.GUIHandler.HidePowerInfo(powerNumber);
    }
}
