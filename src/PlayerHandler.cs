/*
 * Singleton component that owns the current stage score, the running total across stages, the ball
 * speed multiplier and the purchase and retry flags. Each frame it turns a finished touch into a
 * raycast that presses the beam under the finger, and maps the Escape key to pause, exit or quit
 * prompts depending on GameChecker state. UpdateScore applies score changes and reports a loss or
 * a reached goal to GameChecker. SaveStageOneScore and GetSavedScore snapshot and restore the
 * total and multiplier for a retry.
 */
using UnityEngine;

public class PlayerHandler : MonoBehaviour
{
    public static PlayerHandler instance;
    int score;
    int totalStageScore;
    float totalGameScore;
    float lastAddedScore;
    public GainedScoreHandler scoreHandler;
    public PowerUpHandler powerHandler;
    public MainMenuHandler GUIHandler;
    public bool goalReached;
    public bool unlockPurchased;
    public bool retriesPurchased;
    public bool retryAdWatched;
    public int numRetries;
    public int unlocksReady;
    float retryTotalGameScore;
    public AudioClip tapEffect;
    public AudioClip beamEffect;
    AudioSource source;
    float speedMultiplier = 3;
    float retrySpeedMultiplier = 1;

    void Awake()
    {
        // Set first so that SetSpeedMultiplier, which reads instance.GUIHandler, works when called
        // two lines later.
        instance = this;
        source = GetComponent<AudioSource>();
        Application.targetFrameRate = 60;
        SetSpeedMultiplier(3);
    }

    void Update()
    {
        bool useTouchInput = true;
        if (useTouchInput)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // The touch point is converted to world space and a ray is cast along +Z; the
                    // collider hit must sit under a parent carrying BeamHandlerNew. Taps only
                    // press beams while the game runs unpaused; while paused, a tap closes the
                    // ball info instead.
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    RaycastHit hit;
                    if (Physics.Raycast(pos, Vector3.forward, out hit) && !GameChecker.instance.gamePaused && GameChecker.instance.gameRunning)
                    {
                        hit.transform.parent.GetComponent<BeamHandlerNew>().BeamPressed();
                    }
                    else if (GameChecker.instance.gamePaused)
                    {
                        GUIHandler.EndBallInfo();
                    }
                }
            }

            // Escape, which Unity also reports for the Android back button, exits with
            // confirmation when paused in a game, pauses when playing, and asks to quit the app
            // outside a game.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (GameChecker.instance.gameRunning)
                {
                    if (GameChecker.instance.gamePaused)
                    {
                        instance.GUIHandler.ExitWithConfirmationPressed(0);
                    }
                    else
                    {
                        instance.GUIHandler.PauseButton();
                    }
                }
                else
                {
                    instance.GUIHandler.OpenQuitApplicationConfirmation();
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(pos, Vector3.forward, out hit) && !GameChecker.instance.gamePaused && GameChecker.instance.gameRunning)
                {
                    hit.transform.parent.GetComponent<BeamHandlerNew>().BeamPressed();
                }
                else if (GameChecker.instance.gamePaused)
                {
                    GUIHandler.EndBallInfo();
                }
            }
        }
    }

    public void UpdateScore(int x)
    {
        // Only gains feed totalStageScore, while score takes both gains and losses; after +10, -3,
        // +5, score is 12 and totalStageScore is 15.
        if (x > 0)
        {
            totalStageScore += x;
        }
        score += x;

        scoreHandler.DisplayScoreGained(score, x >= 0);

        // Any score at or below zero loses, including a penalty that arrives before the first
        // gain. The goal fires once per stage because goalReached is never cleared in this class.
        if (score <= 0)
        {
            GameChecker.instance.GameLost();
        }
        else if (score >= GameChecker.instance.GetPointsPerStage() && !GameChecker.instance.gamePaused && GameChecker.instance.gameRunning && !goalReached)
        {
            goalReached = true;
            GameChecker.instance.GoalReached();
        }
    }

    public float GetScore()
    {
        return score;
    }

    public float GetAccuracy()
    {
        // Score as a percentage of all points gained this stage, so 12 of 15 gives 80. With no
        // gains or a negative score the result is 0.
        if (totalStageScore <= 0 || score < 0)
        {
            return 0;
        }
        else
        {
            return 100 * score / (float)totalStageScore;
        }
    }

    public float GetSpeedMultiplier()
    {
        return speedMultiplier;
    }

    public float GetTotalGameScore()
    {
        return totalGameScore;
    }

    public void SetTotalGameScore(float stageScore)
    {
        // Swaps out the previous contribution for the new one so that repeated calls for one stage
        // don't stack: a total of 100 with last 20, then a call with 30, gives 110.
        totalGameScore -= lastAddedScore;
        lastAddedScore = stageScore;
        totalGameScore += stageScore;
    }

    public void SetSpeedMultiplier(float multi)
    {
        speedMultiplier = multi;
        // Also relabels the start button, so 3 shows as Start 3x.
        instance.GUIHandler.buttonStart.text = "Start " + multi.ToString() + "x";
    }

    public void ZeroScore()
    {
        score = 0;
        totalStageScore = 0;
        // Clearing lastAddedScore makes the next SetTotalGameScore add on top of the total instead
        // of replacing a stage's earlier value.
        lastAddedScore = 0;
    }

    public void ClearScore()
    {
        score = 0;
        totalStageScore = 0;
        SetSpeedMultiplier(3);
        totalGameScore = 0;
    }

    public void UnlimitedUnlockPurchased()
    {
        unlockPurchased = true;
        GUIHandler.buttonIncreaseAccuracy.gameObject.SetActive(false);
    }

    public void RetryPurchased()
    {
        retriesPurchased = true;
    }

    public void PlayTapEffect()
    {
        source.PlayOneShot(tapEffect, 1);
    }

    public void PlayBeamEffect()
    {
        source.PlayOneShot(beamEffect, 6);
    }

    public void SaveStageOneScore()
    {
        retryTotalGameScore = GetTotalGameScore();
        retrySpeedMultiplier = GetSpeedMultiplier();
    }

    public void GetSavedScore()
    {
        totalGameScore = retryTotalGameScore;
        SetSpeedMultiplier(retrySpeedMultiplier);
    }
}
