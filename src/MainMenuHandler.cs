/*
 * Drives the menu and in-game UI of one scene: four CanvasGroup panels fade each frame toward
 * target alphas that the button handlers set, while smaller panels and label collections are
 * switched with SetActive. Handlers change those targets and the interactable and blocksRaycasts
 * flags, then pass game flow to GameChecker.instance (start, continue, pause, retry, stop) and
 * read or change player state on PlayerHandler.instance. ShowScoreboard fills the stage, speed,
 * score and accuracy labels before the scoreboard fades in, and the in-game overlays (ball info,
 * power info, retry and accuracy offers, confirmations) hide one another so that only one shows at
 * a time. Analytics events are sent only when UserHandler.firebaseIsAvailible is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;
using Firebase.Analytics;

public class MainMenuHandler : MonoBehaviour
{
	public CanvasGroup panelSettings;
	public CanvasGroup panelMainMenu;
	public CanvasGroup panelGame;
	public CanvasGroup panelScoreboard;

	public Transform panelFirstStage;
	public Transform panelPausedGame;
	public Transform panelCompletedStage;
	public Transform panelGameOver;
	public Transform panelIncreaseAccuracy;
	public Transform panelIncreaseRetries;
	public Transform panelAuthenticationFailed;
	public Transform panelQuitConfirmation;

	public Transform collectionScore;
	public Transform collectionScoreInfo;
	public Transform collectionRetryConfirmation;
	public Transform collectionExitConfirmation;

	public TextMeshProUGUI labelSpeed;
	public TextMeshProUGUI labelStage;
	public TextMeshProUGUI labelScore;
	public TextMeshProUGUI labelAccuracy;
	public TextMeshProUGUI labelAccuracyInfo;
	public TextMeshProUGUI labelAccuracyAdInfo;
	public TextMeshProUGUI labelAccuracyPurchInfo;
	public TextMeshProUGUI labelTotalScore;
	public TextMeshProUGUI labelFirstStageSpeed;
	public TextMeshProUGUI labelRetryInfo;
	public TextMeshProUGUI labelRetryAdInfo;
	public TextMeshProUGUI labelRetryPurchaseInfo;
	public Transform labelNoAdsRetry;
	public Transform labelNoAdsAccuracy;

	public Button buttonIncreaseAccuracy;
	public Transform buttonScoreInfo;
	public Transform pauseButton;
	public TextMeshProUGUI buttonStart;

	public Button buttonRetry1;
	public Button buttonRetry2;
	public Button buttonRetry3;

	public Button buttonRetryAds;
	public Button buttonRetryPurchase;
	public Button buttonRetryAdInfo;
	public Button buttonRetryPurchaseInfo;

	public Button buttonAccAds;
	public Button buttonAccPurchase;

	public TextMeshProUGUI labelButtonRetry1;
	public TextMeshProUGUI labelButtonRetry2;
	public TextMeshProUGUI labelButtonRetry3;

	public Transform[] ballInfoArray;
	public Transform ballInfoPausedText;
	public Transform[] powerInfoArray;


	/// <summary>
	/// Fade targets for the four CanvasGroups. FadePanels moves each alpha toward its target every
	/// frame, but a target only changes visibility, so handlers set interactable and blocksRaycasts
	/// separately to control input.
	/// </summary>
	float scoreboardAlphaTarget = 0f;
	float mainMenuAlphaTarget = 0f;
	float settingsAlphaTarget = 0f;
	float gameAlphaTarget = 0f;

	/// <summary>
	/// Measured with realtimeSinceStartup because ShowBallInfo sets timeScale to 0. EndBallInfo
	/// ignores calls within 0.5 s of this value.
	/// </summary>
	private float timeWhenInfoShowed = 0f;
	bool ballInfoShowing = false;

	/// <summary>
	/// Holds the running speed-label coroutine so a new speed press can stop it before its delayed
	/// text reset overwrites the newer label.
	/// </summary>
	Coroutine displaySpeedChangeCo = null;


	private void Update()
    {
		FadePanels();
	}

	private void FadePanels()
	{
		// The lerp factor is 2.1 * 3 = 6.3 times unscaledDeltaTime, so at 60 fps t is about 0.105
		// and each frame closes about 10.5% of the remaining gap. The alpha approaches the target
		// without reaching it exactly. Unscaled time keeps fades running while timeScale is 0, and
		// Lerp clamps t, so a frame longer than about 0.16 s jumps straight to the target.
		panelScoreboard.alpha = Mathf.Lerp(panelScoreboard.alpha, scoreboardAlphaTarget, 2.1f * 3f * Time.unscaledDeltaTime);
		panelGame.alpha = Mathf.Lerp(panelGame.alpha, gameAlphaTarget, 2.1f * 3f * Time.unscaledDeltaTime);
		panelMainMenu.alpha = Mathf.Lerp(panelMainMenu.alpha, mainMenuAlphaTarget, 2.1f * 3f * Time.unscaledDeltaTime);
		panelSettings.alpha = Mathf.Lerp(panelSettings.alpha, settingsAlphaTarget, 2.1f * 3f * Time.unscaledDeltaTime);
	}

	public void StartButton()
	{
		mainMenuAlphaTarget = 0f;
		gameAlphaTarget = 1f;
		settingsAlphaTarget = 0f;
		scoreboardAlphaTarget = 0f;

		// The retry count resets on every new game: 2 if retries were purchased, otherwise 1.
		PlayerHandler.instance.numRetries = PlayerHandler.instance.retriesPurchased ? 2 : 1;

		panelScoreboard.interactable = false;
		panelGame.interactable = true;
		panelMainMenu.interactable = false;
		panelSettings.interactable = false;

		panelScoreboard.blocksRaycasts = false;
		panelGame.blocksRaycasts = true;
		panelMainMenu.blocksRaycasts = false;
		panelSettings.blocksRaycasts = false;

		panelQuitConfirmation.gameObject.SetActive(false);

		if (UserHandler.firebaseIsAvailible)
        {
			// The speed multiplier is embedded in the event name, so a multiplier of 3 logs
			// "starting3x". Float ToString follows the current culture.
			string eventName = "starting" + PlayerHandler.instance.GetSpeedMultiplier().ToString() + "x";
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart,
				FirebaseAnalytics.ParameterLevelName, eventName);
        }

		GameChecker.instance.StartStage(1, PlayerHandler.instance.GetSpeedMultiplier());
	}

	/// <summary>
	/// Only the main menu's own input flags are set here, so callers such as ExitButton must clear
	/// the game panel's flags themselves. The authentication-failed panel is closed as well.
	/// </summary>
	public void ShowMainMenu()
	{
		mainMenuAlphaTarget = 1f;
		gameAlphaTarget = 0f;
		settingsAlphaTarget = 0f;
		scoreboardAlphaTarget = 0f;

		panelMainMenu.interactable = true;

		panelMainMenu.blocksRaycasts = true;

		panelAuthenticationFailed.gameObject.SetActive(false);

	}

	public void SettingsButton()
	{
		panelQuitConfirmation.gameObject.SetActive(false);

		// The target is toggled, not the alpha, because a fading alpha never lands exactly on 0 or
		// 1. blocksRaycasts is copied from interactable so the two stay in step.
		settingsAlphaTarget = (settingsAlphaTarget == 0f ? 1 : 0);

		panelSettings.interactable = !panelSettings.interactable;
		panelSettings.blocksRaycasts = panelSettings.interactable;
	}

	/// <summary>
	/// The state codes are 0 completed, 1 paused and 2 failed. Rebuilding the stage text for any
	/// state of 0 or more keeps an earlier suffix from stacking. A negative state leaves the stage
	/// label unchanged and adds no suffix.
	/// </summary>
	void ShowScoreboard(int state)
	{
		if(state >= 0)
        {
			labelStage.text = "Stage " + GameChecker.instance.currentStage.ToString();

		}

		collectionScore.gameObject.SetActive(true);

		// This condition is the negation of the one at 185, so the increase-accuracy button shows
		// exactly when no accuracy bonus applies.
		if (PlayerHandler.instance.unlocksReady <= 0 && !PlayerHandler.instance.unlockPurchased)
		{
			buttonIncreaseAccuracy.gameObject.SetActive(true);
		}
		else
        {
			buttonIncreaseAccuracy.gameObject.SetActive(false);
		}

		if (state == 0)
		{
			labelStage.text = labelStage.text + " - Completed";
		}
		else if (state == 1)
		{
			labelStage.text = labelStage.text + " - Paused";
		}
		else if (state == 2)
		{
			labelStage.text = labelStage.text + " - Failed";
		}

		float accuracyBonus = 0f;
		if (PlayerHandler.instance.unlockPurchased || PlayerHandler.instance.unlocksReady > 0)
        {
			accuracyBonus = 10f;
        }

		labelSpeed.text = string.Format("Speed : {0:N2}x", PlayerHandler.instance.GetSpeedMultiplier());

		labelScore.text = "Score : " + PlayerHandler.instance.GetScore().ToString();

		// Accuracy is treated as a percentage and clamped to 0..100. Example: accuracy 85 with the
		// 10 bonus gives 95, and a score of 200 then gives a level bonus of round(200 * 95 / 100)
		// = 190.
		float accuracyMultiplier = Mathf.Clamp(PlayerHandler.instance.GetAccuracy() + accuracyBonus, 0f, 100f);

		if(accuracyBonus == 0f)
        {
			labelAccuracy.text = string.Format("Accuracy : {0:N1} = {1:N1}", PlayerHandler.instance.GetAccuracy(), accuracyMultiplier);
		}
		else
        {
			labelAccuracy.text = string.Format("Accuracy : {0:N1} + {1:N1} = {2:N1}", PlayerHandler.instance.GetAccuracy(), accuracyBonus, accuracyMultiplier);
		}

		// The total-score label is refreshed only for completed or paused stages. After a failure
		// it keeps the text from the previous scoreboard.
		if (state == 0 || state == 1)
        {
			int levelBonusScore = Mathf.RoundToInt(PlayerHandler.instance.GetScore() * accuracyMultiplier / 100f);
			float totalScore = PlayerHandler.instance.GetTotalGameScore();

			// With a level bonus of 190 and a game total of 1000, this shows "190 + 1,000 =
			// 1,190". N0 adds group separators for the current culture.
			labelTotalScore.text = string.Format("Total Score : {0:N0} + {1:N0} = {2:N0}", levelBonusScore, totalScore, levelBonusScore + totalScore);
		}

		scoreboardAlphaTarget = 1f;

		panelScoreboard.interactable = true;

		panelScoreboard.blocksRaycasts = true;
	}

	/// <summary>
	/// The scoreboard is filled first, then one of three result panels is chosen by state. The
	/// pause button is hidden so the game can't be paused again while the menu is open.
	/// </summary>
	public void OpenInGameMenu(int state)
	{
		ShowScoreboard(state);

		pauseButton.gameObject.SetActive(false);

		buttonScoreInfo.gameObject.SetActive(true);

		if (state == 0)
		{
			panelCompletedStage.gameObject.SetActive(true);
		}
		else if (state == 1)
		{
			panelPausedGame.gameObject.SetActive(true);
		}
		else if (state == 2)
		{
			panelGameOver.gameObject.SetActive(true);
		}

		PlayerHandler.instance.powerHandler.ShowPowerInfoButtons();
	}

	/// <summary>
	/// Closes every overlay the in-game menu can open. collectionScore is not touched here because
	/// ShowScoreboard turns it back on. Clearing panelScoreboard.interactable also lets EndBallInfo
	/// run again.
	/// </summary>
	public void CloseInGameMenu()
	{
		scoreboardAlphaTarget = 0f;

		pauseButton.gameObject.SetActive(true);

		panelPausedGame.gameObject.SetActive(false);
		panelCompletedStage.gameObject.SetActive(false);
		panelGameOver.gameObject.SetActive(false);

		panelScoreboard.interactable = false;
		panelScoreboard.blocksRaycasts = false;

		collectionRetryConfirmation.gameObject.SetActive(false);
		collectionExitConfirmation.gameObject.SetActive(false);

		panelIncreaseAccuracy.gameObject.SetActive(false);
		panelIncreaseRetries.gameObject.SetActive(false);

		collectionScoreInfo.gameObject.SetActive(false);

		foreach (Transform powerInfo in powerInfoArray)
        {
			powerInfo.gameObject.SetActive(false);
		}

		PlayerHandler.instance.powerHandler.HidePowerInfoButtons();
	}

	public void NextStageButton()
	{
		CloseInGameMenu();

		// Restores the game's time scale from GameChecker before the next stage number starts.
		Time.timeScale = GameChecker.instance.currentTimescale;

		GameChecker.instance.StartStage(GameChecker.instance.currentStage + 1, PlayerHandler.instance.GetSpeedMultiplier());
	}

	public void ExitButton()
	{
		gameAlphaTarget = 0f;

		// Resetting this flag makes the retry ad option available again in the next run, since
		// RetryInfoButtonPressed reads it.
		PlayerHandler.instance.retryAdWatched = false;

		CloseInGameMenu();

		panelGame.interactable = false;
		panelGame.blocksRaycasts = false;

		// Returns the speed to 3, the same default that SpeedButton falls back to.
		PlayerHandler.instance.SetSpeedMultiplier(3f);

		ShowMainMenu();
		GameChecker.instance.StopGame();
	}

	public void ContinueButton()
	{
		CloseInGameMenu();

		GameChecker.instance.ContinueGame();
	}

	public void PauseButton()
	{
		// Pausing only when not already paused avoids a second pause call while the in-game menu
		// is up.
		if (!GameChecker.instance.gamePaused)
		{
			GameChecker.instance.PauseGame(false);
		}
	}

	/// <summary>
	/// ScoreInfoDown and ScoreInfoUp swap between the score collection and its info collection.
	/// Both also close any open power info.
	/// </summary>
	public void  ScoreInfoDown()
    {
		foreach (Transform powerInfo in powerInfoArray)
		{
			powerInfo.gameObject.SetActive(false);
		}

		collectionScoreInfo.gameObject.SetActive(true);
		collectionScore.gameObject.SetActive(false);
    }

	public void ScoreInfoUp()
	{
		foreach (Transform powerInfo in powerInfoArray)
		{
			powerInfo.gameObject.SetActive(false);
		}

		collectionScoreInfo.gameObject.SetActive(false);
		collectionScore.gameObject.SetActive(true);

	}

	/// <summary>
	/// Freezes game time, marks the game paused and fades out the game panel with its input off
	/// while one ball's info is shown. ballIndex must be a valid index into ballInfoArray.
	/// </summary>
	public void ShowBallInfo(int ballIndex)
	{
		Time.timeScale = 0f;
		GameChecker.instance.gamePaused = true;
		panelGame.interactable = false;
		panelGame.blocksRaycasts = false;
		ballInfoShowing = true;

		gameAlphaTarget = 0f;

		ballInfoArray[ballIndex].gameObject.SetActive(true);
		ballInfoPausedText.gameObject.SetActive(true);

		timeWhenInfoShowed = Time.realtimeSinceStartup;
	}

	public void EndBallInfo()
	{
		// Input arriving within half a real-time second of opening is ignored.
		if (Time.realtimeSinceStartup - timeWhenInfoShowed < 0.5f)
			return;

		// While the scoreboard is open it owns the pause, so closing ball info must not restore
		// time or game input.
		if (panelScoreboard.interactable)
			return;

		if (!ballInfoShowing)
			return;

		Time.timeScale = GameChecker.instance.currentTimescale;
		GameChecker.instance.gamePaused = false;
		panelGame.interactable = true;
		panelGame.blocksRaycasts = true;
		ballInfoShowing = false;
		
	    gameAlphaTarget = 1f;

		// Every ball info entry is hidden, not just the opened one, so the index doesn't need to
		// be remembered.
		foreach (Transform ballInfo in ballInfoArray)
		{
			ballInfo.gameObject.SetActive(false);
		}
		ballInfoPausedText.gameObject.SetActive(false);
	}

	public void SpeedButton(float mult)
	{
		// Pressing the active multiplier again switches back to 3. Example: at 1.5x, pressing 1.5
		// gives 3x, while pressing 2 gives 2x. The comparison is exact float equality.
		PlayerHandler.instance.SetSpeedMultiplier(PlayerHandler.instance.GetSpeedMultiplier() == mult ? 3f : mult);

		DisplayStartSpeedChange();
	}

	void DisplayStartSpeedChange()
	{
		if (displaySpeedChangeCo != null)
			StopCoroutine(displaySpeedChangeCo);

		displaySpeedChangeCo = StartCoroutine(SpeedChangeCoroutine(PlayerHandler.instance.GetSpeedMultiplier()));
	}

	IEnumerator SpeedChangeCoroutine(float mult)
	{
		// Shows "Starting speed 2x" for 1.5 real seconds, then "Start 2x". Realtime waiting works
		// even when timeScale is 0.
		PlayerHandler.instance.GUIHandler.buttonStart.text = "Starting speed " + mult.ToString() + "x";
		yield return new WaitForSecondsRealtime(1.5f);
		PlayerHandler.instance.GUIHandler.buttonStart.text = "Start " + mult.ToString() + "x";
	}

	public void ShowFirstStagePanel(float speedMultiplierBase, float added)
	{
		// Example: base 1.5 and added 0.25 show "Speed : 1.50x + 0.25". When added is 0, only the
		// base is shown.
		labelFirstStageSpeed.text = "Speed : " + string.Format("{0:N2}x", speedMultiplierBase);

		if (added != 0f)
		{
			labelFirstStageSpeed.text = labelFirstStageSpeed.text + (string.Format(" + {0:N2}", added) );
		}

		panelFirstStage.gameObject.SetActive(true);
	}

	public void HideFirstStagePanel()
    {
		panelFirstStage.gameObject.SetActive(false);
	}

	public void ShowPowerInfo(int powerNumber)
    {
		panelIncreaseAccuracy.gameObject.SetActive(false);
		panelIncreaseRetries.gameObject.SetActive(false);
		collectionRetryConfirmation.gameObject.SetActive(false);
		collectionExitConfirmation.gameObject.SetActive(false);

		collectionScoreInfo.gameObject.SetActive(false);
		collectionScore.gameObject.SetActive(false);

		// powerNumber must index powerInfoArray. The score collections and other overlays are
		// hidden so the power text appears alone.
		powerInfoArray[powerNumber].gameObject.SetActive(true);
	}

	public void HidePowerInfo(int powerNumber)
	{
		// While a confirmation or an offer panel is open, releasing power info must not bring the
		// score back over it.
		if (collectionExitConfirmation.gameObject.activeSelf || collectionRetryConfirmation.gameObject.activeSelf || panelIncreaseAccuracy.gameObject.activeSelf || panelIncreaseRetries.gameObject.activeSelf)
			return;

		buttonScoreInfo.gameObject.SetActive(true);

		powerInfoArray[powerNumber].gameObject.SetActive(false);

		collectionScore.gameObject.SetActive(true);
	}

	public void ShowIncreaseAccuracy()
    {
		// Starts the ad readiness wait on this MonoBehaviour so the ad option can be ready by the
		// time the user chooses it.
		StartCoroutine(AdsHandler.instance.waitForReady());

		panelIncreaseRetries.gameObject.SetActive(false);

		buttonScoreInfo.gameObject.SetActive(false);

		collectionScore.gameObject.SetActive(false);

		// Both action buttons start hidden, and only the general info label shows until
		// AccAdInfoPressed or AccPurchInfoPressed picks a path.
		buttonAccPurchase.gameObject.SetActive(false);
		buttonAccAds.gameObject.SetActive(false);
		labelAccuracyInfo.gameObject.SetActive(true);
		labelAccuracyAdInfo.gameObject.SetActive(false);
		labelAccuracyPurchInfo.gameObject.SetActive(false);
		panelIncreaseAccuracy.gameObject.SetActive(true);

		collectionRetryConfirmation.gameObject.SetActive(false);
		collectionExitConfirmation.gameObject.SetActive(false);
		labelNoAdsAccuracy.gameObject.SetActive(false);
		collectionScoreInfo.gameObject.SetActive(false);

		foreach (Transform powerInfo in powerInfoArray)
		{
			powerInfo.gameObject.SetActive(false);
		}

		if (UserHandler.firebaseIsAvailible)
		{
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItem,
			FirebaseAnalytics.ParameterItemName, "AccuracyWindow");
		}
	}

	public void HideIncreaseAccuracy()
    {
		buttonScoreInfo.gameObject.SetActive(true);

		collectionScore.gameObject.SetActive(true);

		panelIncreaseAccuracy.gameObject.SetActive(false);

		buttonAccAds.gameObject.SetActive(false);
		labelAccuracyPurchInfo.gameObject.SetActive(false);
		labelAccuracyAdInfo.gameObject.SetActive(false);
		buttonAccPurchase.gameObject.SetActive(false);
	}

	/// <summary>
	/// AccAdInfoPressed and AccPurchInfoPressed set the same six elements to opposite states, so
	/// the ad and purchase views exclude each other.
	/// </summary>
	public void  AccAdInfoPressed()
    {
		labelAccuracyInfo.gameObject.SetActive(false);
		labelAccuracyPurchInfo.gameObject.SetActive(false);
		labelAccuracyAdInfo.gameObject.SetActive(true);
		labelNoAdsAccuracy.gameObject.SetActive(true);
		buttonAccAds.gameObject.SetActive(true);
		buttonAccPurchase.gameObject.SetActive(false);
	}

	public void  AccPurchInfoPressed()
    {
		labelAccuracyInfo.gameObject.SetActive(false);
		labelAccuracyPurchInfo.gameObject.SetActive(true);
		labelAccuracyAdInfo.gameObject.SetActive(false);
		labelNoAdsAccuracy.gameObject.SetActive(false);
		buttonAccAds.gameObject.SetActive(false);
		buttonAccPurchase.gameObject.SetActive(true);
	}

	public void ShowAuthenticationFailed()
    {
		panelAuthenticationFailed.gameObject.SetActive(true);
	}

	public void RetryButtonPressed()
	{
		// With no retries left the press does nothing, which matches the disabled state that
		// ChangeRetryButtons gives the buttons at 0.
		if (PlayerHandler.instance.numRetries <= 0)
			return;

		CloseInGameMenu();

		collectionRetryConfirmation.gameObject.SetActive(false);

		// The retry restarts from stage 1 at the current speed. The saved score is loaded again
		// after StartStage, so it is the last score change this handler makes.
		GameChecker.instance.RetryStage();

		PlayerHandler.instance.GetSavedScore();

		GameChecker.instance.StartStage(1, PlayerHandler.instance.GetSpeedMultiplier());
		
		PlayerHandler.instance.GetSavedScore();

		// One retry is used only after the restart has been issued.
		ChangeRetryButtons(-1);

		if (UserHandler.firebaseIsAvailible)
        {
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItem,
				FirebaseAnalytics.ParameterItemName, "RetryUsed");
		}
	}

	public void RetryInfoButtonPressed()
	{
		StartCoroutine(AdsHandler.instance.waitForReady());

		panelIncreaseAccuracy.gameObject.SetActive(false);

		labelRetryInfo.gameObject.SetActive(true);
		buttonScoreInfo.gameObject.SetActive(false);
		collectionScore.gameObject.SetActive(false);
		labelRetryAdInfo.gameObject.SetActive(false);
		buttonRetryAds.gameObject.SetActive(false);
		labelRetryPurchaseInfo.gameObject.SetActive(false);
		buttonRetryPurchase.gameObject.SetActive(false);


		panelIncreaseRetries.gameObject.SetActive(true);

		collectionRetryConfirmation.gameObject.SetActive(false);
		collectionExitConfirmation.gameObject.SetActive(false);
		labelNoAdsRetry.gameObject.SetActive(false);

		collectionScoreInfo.gameObject.SetActive(false);

		foreach (Transform powerInfo in powerInfoArray)
		{
			powerInfo.gameObject.SetActive(false);
		}

		if (UserHandler.firebaseIsAvailible)
		{
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItem,
				FirebaseAnalytics.ParameterItemName, "RetryWindow");
		}
		// The purchase info button is disabled once retries are bought, and the ad info button is
		// enabled only while no retry ad has been watched in this run.
		if (PlayerHandler.instance.retriesPurchased)
		{
			buttonRetryPurchaseInfo.interactable = false;
		}
		if (PlayerHandler.instance.retryAdWatched)
		{
			buttonRetryAdInfo.interactable = false;
		}
		else
		{
			buttonRetryAdInfo.interactable = true;
		}
	}

	public void ButtonAddRetriesPressed()
	{
		labelNoAdsRetry.gameObject.SetActive(true);
		labelRetryInfo.gameObject.SetActive(false);
		labelRetryPurchaseInfo.gameObject.SetActive(false);
		buttonRetryPurchase.gameObject.SetActive(false);
		labelRetryAdInfo.gameObject.SetActive(true);
		buttonRetryAds.gameObject.SetActive(true);
	}

	public void ButtonDoubleRetriesPressed()
	{
		labelNoAdsRetry.gameObject.SetActive(false);
		labelRetryInfo.gameObject.SetActive(false);
		labelRetryPurchaseInfo.gameObject.SetActive(true);
		buttonRetryPurchase.gameObject.SetActive(true);
		labelRetryAdInfo.gameObject.SetActive(false);
		buttonRetryAds.gameObject.SetActive(false);
	}

	/// <summary>
	/// Adds change to the retry count, clamps it at 0, refreshes all three retry buttons and stores
	/// the result. Example: 1 with change -1 gives 0, so every button is disabled and reads "Retry
	/// (0)". 1 with change +1 gives "Retry (2)". A change of 0 just refreshes the buttons.
	/// </summary>
	public void ChangeRetryButtons(int change)
	{
		int currentRetries = PlayerHandler.instance.numRetries;

		currentRetries += change;

		if (currentRetries < 0)
		{
			currentRetries = 0;
		}
		if(currentRetries <= 0)
        {
			buttonRetry1.interactable = false;
			buttonRetry2.interactable = false;
			buttonRetry3.interactable = false;

			labelButtonRetry1.text = "Retry (0)";
			labelButtonRetry2.text = "Retry (0)";
			labelButtonRetry3.text = "Retry (0)";
		}
        else
        {
			buttonRetry1.interactable = true;
			buttonRetry2.interactable = true;
			buttonRetry3.interactable = true;

			labelButtonRetry1.text = "Retry (" + currentRetries.ToString() + ")";
			labelButtonRetry2.text = "Retry (" + currentRetries.ToString() + ")";
			labelButtonRetry3.text = "Retry (" + currentRetries.ToString() + ")";
		}
		
		PlayerHandler.instance.numRetries = currentRetries;
	}

	public void RetryButtonBack()
	{
		labelNoAdsRetry.gameObject.SetActive(false);

		buttonScoreInfo.gameObject.SetActive(true);

		collectionScore.gameObject.SetActive(true);

		panelIncreaseRetries.gameObject.SetActive(false);

		collectionRetryConfirmation.gameObject.SetActive(false);
		collectionExitConfirmation.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes every other overlay before showing the retry confirmation, so only one in-game panel
	/// is visible.
	/// </summary>
	public void RetryWithConfirmationPressed()
	{
		panelIncreaseRetries.gameObject.SetActive(false);
		panelIncreaseAccuracy.gameObject.SetActive(false);

		buttonScoreInfo.gameObject.SetActive(false);

		collectionScore.gameObject.SetActive(false);

		collectionExitConfirmation.gameObject.SetActive(false);
		collectionScoreInfo.gameObject.SetActive(false);

		foreach (Transform powerInfo in powerInfoArray)
		{
			powerInfo.gameObject.SetActive(false);
		}

		collectionRetryConfirmation.gameObject.SetActive(true);
	}

	public void ExitWithConfirmationPressed(int check)
	{
		// With check 1 and no retries left, no confirmation is needed and the game exits at once.
		// Otherwise the exit confirmation is shown.
		if (PlayerHandler.instance.numRetries <= 0 && check == 1)
		{
			ExitButton();
			return;
		}

		panelIncreaseRetries.gameObject.SetActive(false);
		panelIncreaseAccuracy.gameObject.SetActive(false);

		buttonScoreInfo.gameObject.SetActive(false);

		collectionScore.gameObject.SetActive(false);

		collectionRetryConfirmation.gameObject.SetActive(false);
		collectionScoreInfo.gameObject.SetActive(false);

		foreach (Transform powerInfo in powerInfoArray)
		{
			powerInfo.gameObject.SetActive(false);
		}

		collectionExitConfirmation.gameObject.SetActive(true);
	}

	/// <summary>
	/// Closes settings (target 0, input off) before showing the quit panel. StartButton and
	/// SettingsButton hide the panel again.
	/// </summary>
	public void OpenQuitApplicationConfirmation()
	{
		panelSettings.interactable = false;
		settingsAlphaTarget = 0f;
		panelSettings.blocksRaycasts = false;

		panelQuitConfirmation.gameObject.SetActive(true);
	}

	public void QuitApplication()
    {
		// Application.Quit has no effect in the editor.
		Application.Quit();
	}

	public void DoNotQuitApplication()
	{
		panelQuitConfirmation.gameObject.SetActive(false);
	}
}
