/*
 * Runs the stage loop of a ball game. Awake measures the screen in world units and Start places
 * the walls from it. StartStage moves every beam and starts WaitForBeams, which waits until
 * BeamReady has been called once per beam, then runs SenderScript.CustomUpdate as the spawn
 * coroutine. GoalReached stops spawning and starts a timeout. WaitForBalls calls StageCompleted
 * once no balls remain, and StageCompleted scores the stage and sends achievement data. The public
 * flags gamePaused and gameRunning, and the static instance, are the state that all of these
 * methods read and change.
 */
using System.Collections;
using System.Collections.Generic;
using MyJetWars.OnlineServices.HandlerComponents;
using UnityEngine;

public class GameChecker : MonoBehaviour
{
    //Basic variables
    public static readonly float lengthDivisible = 5.8f;
    public static readonly float positionDivisible = 5f;
    /// <summary>
    /// Set in Awake. ShowNewBallInfo reads its flags through this reference.
    /// </summary>
    public static GameChecker instance;
    public float screenWidth; //Used for center points and screen division 
    public float screenHeight; //Used for center points and screen division 
    public Transform[] walls; //Index 0 == Bottom, Index 1 == Left, Index 2 == Right
    public BeamHandlerNew[] beams; //Four beams where balls are ment to be sent to
    ScreenOrientation orientation;
    /// <summary>
    /// Goes back to zero each time it reaches beams.Length, and again in StartStage, so a new round
    /// of reports starts from zero.
    /// </summary>
    int readyBeams = 0; //See BeamReady(), counts how many beams have been set up
    //Stage Variabels
    Coroutine spawnTimer; //Current running coroutine for spawntimer
    public int currentStage = 0; //Which stage is currently running
    public int numberOfStages = 10; //What is the last, hardest stage
    public bool gamePaused = false; //Is the game paused?
    public bool gameRunning = false; //Is the game running or are we at the main menu?
    public float currentTimescale = 1; //TimeScale used for powerups that make it faster or slower
    /// <summary>
    /// Holds the multiplier that StartStage received while the total game score was zero. The speed
    /// achievements compare against it.
    /// </summary>
    float startSpeed;
    int pointsPerStage = 40;
    /// <summary>
    /// The speed added when stages wrap past numberOfStages, chosen by the truncated multiplier. A
    /// multiplier of 1 picks 0.5 and a multiplier of 1.5 also picks 0.5. Any multiplier above 4
    /// falls back to the last entry.
    /// </summary>
    float[] multiSpeedIncrease = { 1, 0.5f, 0.25f, 0.125f, 0.1f };
    /// <summary>
    /// Counts perfect stages in a row. Any stage below 100 accuracy sets it back to zero.
    /// </summary>
    int numPerfectStages = 0;
    /// <summary>
    /// Stops SendStageData from counting the same stage as perfect twice. StartStage clears it.
    /// </summary>
    bool hasAddedPerfectStage = false;
    Coroutine stageTimeOut;
    bool beamsReady = false;
    void Awake()
    {
        instance = this;
        // Runs in Awake so that screenWidth and screenHeight are ready before Start calls
        // SetGameWalls.
        FindScreenSize(Camera.main);
    }

    //Sets position of the walls to account for the differenses in screensize on different devices
    void Start()
    {
        SetGameWalls();

        // Enabled only after the walls are placed.
        PlayerHandler.instance.GetComponent<SenderScript>().enabled = true;
    }

    //Finds the size of the screen in world units
    void FindScreenSize(Camera camera)
    {
        // The difference between the viewport's far corner and its near corner gives the visible
        // width and height in world units.
        Vector3 size = camera.ViewportToWorldPoint(Vector3.one) - camera.ViewportToWorldPoint(Vector3.zero);
        screenWidth = size.x;
        screenHeight = size.y;
    }

    public void SetGameWalls()
    {
        // The side walls sit half a unit outside the screen edges. With a screen width of 6, the
        // left wall is at x = -3.5, so a wall one unit wide has its inner face at -3. They are
        // also twice the screen height tall.
        walls[1].position = new Vector3(-screenWidth / 2f - 0.5f, 0f, 0f);
        walls[1].localScale = new Vector3(1f, screenHeight * 2f, 1f);
        walls[2].position = new Vector3(screenWidth / 2f + 0.5f, 0f, 0f);
        walls[2].localScale = new Vector3(1f, screenHeight * 2f, 1f);
        // The bottom wall sits 2 units below the lower edge and spans the screen width. It is
        // tagged as the receiver.
        walls[0].position = new Vector3(0f, -screenHeight / 2f - 2f, 0f);
        walls[0].localScale = new Vector3(screenWidth, 1f, 1f);
        walls[0].tag = "Reciever";
    }

    //Simple check to make sure that all beams are working, once they have been going through the cycle it beams ready to be true for the stage to start
    public void BeamReady()
    {
        readyBeams++;

        if (readyBeams == beams.Length)
        {
            readyBeams = 0;

            // Readiness is recorded only while a game runs, so beams that report after StopGame do
            // not mark the next stage as ready.
            if (gameRunning)
            {
                beamsReady = true;
            }

        }

    }



    IEnumerator WaitForBeams()
    {
        // Uses real time, so the wait still runs while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1.8f);

        CheckForInfo();

        // Checks every 0.1 s of real time until all beams have reported.
        while (!beamsReady)
        {
            yield return new WaitForSecondsRealtime(0.1f);
        }

        gamePaused = false;

        PlayerHandler.instance.GUIHandler.HideFirstStagePanel();

        // Stops any earlier spawn coroutine so that only one CustomUpdate loop runs at a time.
        if (spawnTimer != null)
        {
            StopCoroutine(spawnTimer);
        }

        spawnTimer = StartCoroutine(PlayerHandler.instance.GetComponent<SenderScript>().CustomUpdate());
    }



    #region Stages
    //Start a stage when beams are ready
    public void StartStage(int stageNumber, float multiplier)
    {
        // Uses up one stored unlock per stage started, with a floor of zero.
        PlayerHandler.instance.unlocksReady = Mathf.Max(0, PlayerHandler.instance.unlocksReady - 1);
        hasAddedPerfectStage = false;

        gamePaused = true;
        gameRunning = true;

        //Clear the score and begin counting for this stage
        PlayerHandler.instance.ZeroScore();
        PlayerHandler.instance.UpdateScore(10);

        if (PlayerHandler.instance.GetTotalGameScore() == 0)
        {
            startSpeed = multiplier;
            PlayerHandler.instance.GUIHandler.ChangeRetryButtons(0);
        }

        // Stages beyond numberOfStages wrap back to stage 1 at a higher speed. For example,
        // StartStage(11, 1) plays stage 1, shows an increase of 0.5 and sets the speed to the
        // current multiplier plus 0.5.
        if (stageNumber <= numberOfStages)
        {
            currentStage = stageNumber;

            if (currentStage == 1)
            {
                PlayerHandler.instance.GUIHandler.ShowFirstStagePanel(multiplier, 0f);
                PlayerHandler.instance.SaveStageOneScore();
            }
        }
        else
        {
            currentStage = 1;
            float increaseAmmount;

            if (multiplier > multiSpeedIncrease.Length - 1)
                increaseAmmount = multiSpeedIncrease[multiSpeedIncrease.Length - 1];
            else
                increaseAmmount = multiSpeedIncrease[(int)multiplier];

            PlayerHandler.instance.GUIHandler.ShowFirstStagePanel(multiplier, increaseAmmount);
            PlayerHandler.instance.SetSpeedMultiplier(PlayerHandler.instance.GetSpeedMultiplier() + increaseAmmount);
            UserAchievementHandler.instance.UpdateSpeedAchievements(startSpeed, PlayerHandler.instance.GetSpeedMultiplier());
            PlayerHandler.instance.SaveStageOneScore();

            // The retry buttons change only when the new speed is a whole number. A speed of 2.0
            // changes them, while 1.5 does not.
            if (PlayerHandler.instance.GetSpeedMultiplier() == Mathf.RoundToInt(PlayerHandler.instance.GetSpeedMultiplier()))
            {
                if (PlayerHandler.instance.retriesPurchased)
                {
                    PlayerHandler.instance.GUIHandler.ChangeRetryButtons(2);
                }
                else
                {
                    PlayerHandler.instance.GUIHandler.ChangeRetryButtons(1);
                }
            }
        }
        // Cleared before the beams are repositioned so that earlier reports do not count toward
        // this stage.
        readyBeams = 0;
        beamsReady = false;

        //Order for perceptage of balls in each stage, this is send to swapand sender scripts
        PlayerHandler.instance.GetComponent<SenderScript>().UpdatePercentageList(currentStage);


        //Changing "time" for each beam individually
        foreach (BeamHandlerNew b in beams)
        {
            b.setPosition(currentStage);
        }
        StartCoroutine(WaitForBeams());

        if (UserHandler.firebaseIsAvailible)
        {
            // Builds the stage name from the stage and speed, for example "stage3x1.5".
            string stageName = "stage" + currentStage + "x" + PlayerHandler.instance.GetSpeedMultiplier();
            Firebase.Analytics.FirebaseAnalytics.LogEvent(
              Firebase.Analytics.FirebaseAnalytics.EventLevelStart,
              Firebase.Analytics.FirebaseAnalytics.ParameterLevelName,
              stageName
            );
        }
    }


    void CheckForInfo()
    {
        // The info flag goes from 0 to 1 to 2. On the first call, info 6 is shown. The second
        // check then already sees 1, so info 7 is also shown at once if the stage is 2 or higher.
        if (PlayerPrefs.GetInt("BeamBallsInfo", 0) == 0)
        {
            StartCoroutine(ShowNewBallInfo(6));
            PlayerPrefs.SetInt("BeamBallsInfo", 1);
        }

        if (PlayerPrefs.GetInt("BeamBallsInfo", 0) == 1)
        {
            if (currentStage >= 2)
            {
                StartCoroutine(ShowNewBallInfo(7));
                PlayerPrefs.SetInt("BeamBallsInfo", 2);
            }
        }
    }

    //Let the game know when a stage is finished
    public void StageCompleted()
    {
        gamePaused = true;
        Time.timeScale = 0f;
        PlayerHandler.instance.GUIHandler.OpenInGameMenu(0);

        int accuracyBonus = 0;

        // Having bought the unlock, or having unlocks left, adds 10 accuracy points. The total is
        // then clamped to 0–100.
        if (PlayerHandler.instance.unlockPurchased || PlayerHandler.instance.unlocksReady > 0)
        {
            accuracyBonus = 10;
        }

        float accuracy = Mathf.Clamp(PlayerHandler.instance.GetAccuracy() + accuracyBonus, 0, 100);

        // Example: a score of 200 with accuracy 85 plus the 10 bonus gives 95%, which rounds to
        // 190.
        int scoreGotten = Mathf.RoundToInt(PlayerHandler.instance.GetScore() * accuracy / 100);
        PlayerHandler.instance.SetTotalGameScore(scoreGotten);

        //Update scoreboard
        SendStageData();

        RemoveAllBalls();
    }

    public void GoalReached()
    {
        StopCoroutine(spawnTimer);
        stageTimeOut = StartCoroutine(CompletedStageTimeOut());
    }

    IEnumerator CompletedStageTimeOut()
    {
        // The timeout grows with speed. At a multiplier of 1.5 it lasts 8.1 s of real time, and
        // then every ball left is removed.
        yield return new WaitForSecondsRealtime(5.4f * PlayerHandler.instance.GetSpeedMultiplier());
        RemoveAllBalls();
    }

    public void WaitForBalls()
    {
        // Needs both an empty ball list and a reached goal. goalReached is cleared before
        // StageCompleted runs, so later calls do not complete the stage a second time.
        if (SenderScript.dequedBalls.Count <= 0 && PlayerHandler.instance.goalReached)
        {
            if (stageTimeOut != null)
            {
                StopCoroutine(stageTimeOut);
            }
            PlayerHandler.instance.goalReached = false;
            StageCompleted();
        }
    }

    public void PauseGame(bool stageCompleted)
    {
        gamePaused = true;
        Time.timeScale = 0f;
        PlayerHandler.instance.GUIHandler.OpenInGameMenu(1);
    }

    public void ContinueGame()
    {
        gamePaused = false;
        // Restores currentTimescale rather than 1, so speed powerups that are active stay in
        // effect.
        Time.timeScale = currentTimescale;
    }

    public void GameLost()
    {
        gamePaused = true;
        PlayerHandler.instance.GUIHandler.OpenInGameMenu(2);
        // StopGame sets gamePaused back to false after the lost menu is opened.
        StopGame();
    }

    public void StopGame()
    {
        gameRunning = false;
        numPerfectStages = 0;
        // Ends the spawn loop, WaitForBeams, the stage timeout and any ball info that is still
        // waiting.
        StopAllCoroutines();
        foreach (BeamHandlerNew beam in beams)
        {
            beam.setPosition(0);
        }
        RemoveAllBalls();
        PlayerHandler.instance.powerHandler.ClearAllPowerups();
        currentTimescale = 1;
        Time.timeScale = 1f;
        gamePaused = false;
        PlayerHandler.instance.ClearScore();
    }

    /// <summary>
    /// Clears balls, powerups and score but does not start a stage. currentStage stays as it was.
    /// </summary>
    public void RetryStage()
    {
        StopCoroutine(spawnTimer);
        numPerfectStages = 0;
        PlayerHandler.instance.goalReached = false;
        RemoveAllBalls();
        PlayerHandler.instance.powerHandler.ClearAllPowerups();
        currentTimescale = 1;
        Time.timeScale = 1f;
        gamePaused = false;
        PlayerHandler.instance.ClearScore();
    }

    public void RemoveAllBalls()
    {
        // Always removes the first entry. Each removeBall call has to take that ball out of
        // dequedBalls for the loop to end.
        while (SenderScript.dequedBalls.Count != 0)
        {
            SenderScript.removeBall(SenderScript.dequedBalls[0].GetComponent<BallHandler>().percentage, SenderScript.dequedBalls[0].gameObject);
        }
    }
    #endregion
    //Getters
    public int GetPointsPerStage()
    {
        return pointsPerStage;
    }

    public void CheckForNewBall(int ballIndex)
    {
        int ballscheck = PlayerPrefs.GetInt("BallsSeen", 0);

        // Shows info only for the ball whose index equals the stored count of seen balls, then
        // raises the count by one. Balls are therefore introduced strictly in index order.
        if (ballscheck == ballIndex)
        {
            StartCoroutine(ShowNewBallInfo(ballIndex));
            PlayerPrefs.SetInt("BallsSeen", ballIndex + 1);
        }
    }

    IEnumerator ShowNewBallInfo(int ballIndex)
    {
        bool done = false;

        // Checks every 0.5 s of real time until the game is running and not paused. It ends
        // without showing anything if the game stops first.
        while (!done)
        {
            yield return new WaitForSecondsRealtime(0.5f);

            if (instance.gameRunning)
            {
                if (!instance.gamePaused)
                {
                    PlayerHandler.instance.GUIHandler.ShowBallInfo(ballIndex);
                    done = true;
                }
            }
            else
            {
                done = true;
            }
        }
    }

    public void SendStageData()
    {
        float accuracy = PlayerHandler.instance.GetAccuracy();

        // Adds the same 10-point bonus as StageCompleted but does not clamp. A raw 92 becomes 102,
        // which counts as perfect.
        if (PlayerHandler.instance.unlockPurchased || PlayerHandler.instance.unlocksReady > 0)
        {
            accuracy += 10;
        }

        // A perfect stage raises the streak only once per stage. Any stage below 100 resets it.
        if (accuracy >= 100f && !hasAddedPerfectStage)
        {
            numPerfectStages++;
            hasAddedPerfectStage = true;
        }
        else if (accuracy < 100f)
        {
            numPerfectStages = 0;
        }

        UserAchievementHandler.instance.UpdateAccuracyAchievements(numPerfectStages, PlayerHandler.instance.GetSpeedMultiplier());
        UserAchievementHandler.instance.UpdateScoreAchievement(Mathf.RoundToInt(PlayerHandler.instance.GetTotalGameScore()));
        UserAchievementHandler.instance.ReportLeaderboardScore(Mathf.RoundToInt(PlayerHandler.instance.GetTotalGameScore()));
    }



    //Setters
    #region Setters

    //Codes the beamsign for each beam to start with what number Barier/Pocket/Empty the beam should start with.
    public void CheckBeams(int beamNumber, int removedBeam = -1)
    {
        // Forwards the call to every beam whose beam number matches. removedBeam defaults to -1.
        foreach (BeamHandlerNew beam in beams)
        {
            if (beam.beam == beamNumber)
            {
                beam.CheckBeams(removedBeam);
            }
        }
    }
    #endregion

}
