/*
 * Shows rewarded ads for two offers, accuracy and retries, and grants the reward only when an ad
 * is watched to the end. Awake publishes the instance, and Start initializes ads with gameId,
 * which must be set before Start runs. waitForReady keeps the ad buttons and no-ads labels in step
 * with ad readiness while either offer panel is open. The result callbacks reach the game through
 * PlayerHandler.instance and GameChecker.instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsHandler : MonoBehaviour
{
    public static AdsHandler instance;
    public string gameId;
    const string rewardedPlacement = "rewardedVideo";

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Advertisement.Initialize(gameId);
    }

    //While a window with an ad is open, its ad can be watched only when one is ready, else "no ads" shows
    public IEnumerator waitForReady()
    {
        MainMenuHandler gui = PlayerHandler.instance.GUIHandler;

        yield return null;

        while (gui.panelIncreaseAccuracy.gameObject.activeSelf || gui.panelIncreaseRetries.gameObject.activeSelf)
        {
            bool ready = Advertisement.IsReady(rewardedPlacement);

            gui.buttonAccAds.interactable = ready;
            gui.buttonRetryAds.interactable = ready;
            // A no-ads label shows only when no ad is ready and its own offer's ad button is
            // active.
            gui.labelNoAdsAccuracy.gameObject.SetActive(!ready && gui.buttonAccAds.gameObject.activeSelf);
            gui.labelNoAdsRetry.gameObject.SetActive(!ready && gui.buttonRetryAds.gameObject.activeSelf);

            yield return null;
        }
    }

    public void ShowAccuracyAd()
    {
        Advertisement.Show(rewardedPlacement, new ShowOptions { resultCallback = AccuracyAdResult });
    }

    public void ShowRetryAd()
    {
        Advertisement.Show(rewardedPlacement, new ShowOptions { resultCallback = RetryAdResult });
    }

    //The accuracy bonus counts for this stage and the next, StartStage takes one off at each stage
    void AccuracyAdResult(ShowResult result)
    {
        // A skipped or failed ad grants nothing and leaves the panel open.
        if (result != ShowResult.Finished)
            return;

        MainMenuHandler gui = PlayerHandler.instance.GUIHandler;
        PlayerHandler.instance.unlocksReady = 2;

        // A watched ad on the completed-stage panel zeroes the total score and reruns stage
        // completion. Otherwise the in-game menu reopens with 1 if the pause panel was open, else
        // 2.
        if (gui.panelCompletedStage.gameObject.activeSelf)
        {
            PlayerHandler.instance.SetTotalGameScore(0);
            GameChecker.instance.StageCompleted();
        }
        else
        {
            gui.OpenInGameMenu(gui.panelPausedGame.gameObject.activeSelf ? 1 : 2);
        }

        gui.HideIncreaseAccuracy();
    }

    void RetryAdResult(ShowResult result)
    {
        if (result != ShowResult.Finished)
            return;

        PlayerHandler.instance.retryAdWatched = true;
        PlayerHandler.instance.GUIHandler.ChangeRetryButtons(1);
        PlayerHandler.instance.GUIHandler.RetryButtonBack();
    }
}
