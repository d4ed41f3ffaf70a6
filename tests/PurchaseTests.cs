using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests
{
    [Fact]
    public void TheAccuracyAdGivesTheBonusToThisStageAndTheNext()
    {
        var game = new Game();
        game.CompleteStageOne();
        float accuracy = game.player.GetAccuracy(), bonused = Mathf.Clamp(accuracy + 10, 0, 100);
        string screen = game.Do("buttonIncreaseAccuracy", "AccAdInfoPressed", "buttonAccAds", "show");
        Assert.Contains(string.Format("labelAccuracy \"Accuracy : {0:N1} + 10.0 = {1:N1}\"", accuracy, bonused), screen);
        Assert.DoesNotContain("buttonIncreaseAccuracy", screen);
        Assert.DoesNotContain("panelIncreaseAccuracy", screen);
        int total = Mathf.RoundToInt(game.player.GetScore() * bonused / 100);
        Assert.Equal(total, game.player.GetTotalGameScore());
        Assert.Contains(string.Format("labelTotalScore \"Total Score : {0} + 0 = {0}\"", total), screen);

        Assert.Contains(" + 10.0 = ", game.Do("NextStageButton", "wait 4", "PauseButton", "show"));
        Assert.DoesNotContain(" + 10.0 = ", game.Do("ContinueButton", "NextStageButton", "wait 4", "PauseButton", "show"));
    }

    [Fact]
    public void TheRetryAdGivesOneMoreRetryOnceAGame()
    {
        var game = new Game();
        game.Do("StartButton", "wait 4", "PauseButton", "RetryInfoButtonPressed", "buttonRetryAdInfo", "buttonRetryAds");
        Assert.Equal("Retry (2)", game.gui.labelButtonRetry2.text);
        Assert.DoesNotContain("panelIncreaseRetries", game.Do("show"));
        Assert.Contains("buttonRetryAdInfo can't be pressed now", game.Do("RetryInfoButtonPressed", "buttonRetryAdInfo"));
        Assert.Contains("buttonRetryAdInfo\n", game.Do("ExitButton", "StartButton", "wait 4", "PauseButton", "RetryInfoButtonPressed", "show"));
    }

    [Fact]
    public void WithNoAdReadyNoAdsShowsAndTheAdCannotBeWatched()
    {
        Advertisement.noFill = true;
        try
        {
            var game = new Game();
            string screen = game.Do("StartButton", "wait 4", "PauseButton", "ShowIncreaseAccuracy", "AccAdInfoPressed", "wait 1", "show");
            Assert.Contains("labelNoAdsAccuracy", screen);
            Assert.Contains("buttonAccAds (disabled)", screen);
            Assert.Contains("buttonAccAds can't be pressed now", game.Do("buttonAccAds"));
            Assert.Equal(0, game.player.unlocksReady);
        }
        finally { Advertisement.noFill = false; }
    }

    [Fact]
    public void AnUnpaidPurchaseShowsTheErrorForFiveSecondsAndGrantsNothing()
    {
        var game = new Game();
        string screen = game.Do("StartButton", "wait 4", "PauseButton", "ShowIncreaseAccuracy", "AccPurchInfoPressed", "buttonAccPurchase", "show");
        Assert.Contains("panelError\n    labelError \"Purchase failed: PaymentDeclined\"", screen);
        Assert.Contains("panelError", game.Do("wait 4.5", "show"));
        Assert.DoesNotContain("panelError", game.Do("wait 0.5", "show"));
        game.Do("RetryInfoButtonPressed", "ButtonDoubleRetriesPressed", "buttonRetryPurchase");
        Assert.False(game.player.unlockPurchased || game.player.retriesPurchased);
    }

    [Fact]
    public void PaidPurchasesGiveTheBonusOnEveryStageAndDoubleRetries()
    {
        Store.AnswerPaid(true);
        try
        {
            var game = new Game();
            string screen = game.Do("StartButton", "wait 4", "PauseButton", "ShowIncreaseAccuracy", "AccPurchInfoPressed", "buttonAccPurchase", "HideIncreaseAccuracy", "show");
            Assert.DoesNotContain("buttonIncreaseAccuracy", screen);
            Assert.Contains(" + 10.0 = ", game.Do("ContinueButton", "PauseButton", "show"));
            Assert.Contains(" + 10.0 = ", game.Do("ContinueButton", "NextStageButton", "NextStageButton", "wait 4", "PauseButton", "show"));

            game.Do("RetryInfoButtonPressed", "ButtonDoubleRetriesPressed", "buttonRetryPurchase", "ExitButton", "StartButton");
            Assert.Equal("Retry (2)", game.gui.labelButtonRetry1.text);
        }
        finally { Store.AnswerPaid(false); }
    }
}
