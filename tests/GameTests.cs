using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    static string Stage(int n, string state) => "labelStage \"Stage " + n + " - " + state + "\"";

    [Fact]
    public void SpeedButtonChoosesTheStartSpeed()
    {
        var game = new Game();
        Assert.Contains("buttonStart \"Starting speed 4x\"", game.Do("SpeedButton 4", "show"));
        Assert.Contains("buttonStart \"Start 4x\"", game.Do("wait 1.5", "show"));
        Assert.Contains("buttonStart \"Start 3x\"", game.Do("SpeedButton 4", "wait 1.5", "show"));

        Assert.Contains("labelFirstStageSpeed \"Speed : 5.00x\"", game.Do("SpeedButton 5", "StartButton", "show"));
        game.Do("wait 4");
        Assert.Equal(90 * 5 * Time.fixedDeltaTime, SenderScript.dequedBalls[0].GetComponent<Rigidbody2D>().velocity.magnitude, 3);
    }

    [Fact]
    public void NextStagesBringBallKindsAndBeamsThenASpeedRoundWithARetry()
    {
        var game = new Game();
        game.Do("SpeedButton 1", "StartButton", "wait 3");
        Assert.Contains("Retry (1)", game.gui.labelButtonRetry1.text);
        for (int stage = 2; stage <= 10; stage++)
        {
            string screen = game.Do("NextStageButton", "wait 8", "show");
            Assert.Contains("beam 1 (group 2): " + (stage >= 4 ? "shut" : "down"), screen);
            Assert.Contains("beam 5 (group 1): " + (stage >= 7 ? "shut" : "down"), screen);
            var kinds = SenderScript.dequedBalls.Select(b => b.GetComponent<BallHandler>().percentage).ToList();
            Assert.All(kinds, k => Assert.True(k < stage));
        }
        Assert.Contains("labelFirstStageSpeed \"Speed : 1.00x + 0.50\"", game.Do("NextStageButton", "show"));
        Assert.Equal(1, game.scene.checker.currentStage);
        Assert.Equal(1.5f, game.player.GetSpeedMultiplier());
        for (int stage = 2; stage <= 11; stage++) game.Do("NextStageButton");
        Assert.Equal(2f, game.player.GetSpeedMultiplier());
        Assert.Equal("Retry (2)", game.gui.labelButtonRetry1.text);
    }

    [Fact]
    public void InfoCardsShowOnceAndWaitForATap()
    {
        var game = new Game(infoSeen: false);
        string screen = game.Do("StartButton", "wait 3.5", "show");
        Assert.Contains("ballInfo6", screen);
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("ballInfo6", game.Do("tap 0 0", "show"));
        Assert.Contains("ballInfo0", game.Do("wait 2", "show"));
        Assert.True(game.scene.checker.gamePaused);
        Assert.DoesNotContain("ballInfo0", game.Do("tap 0 0", "show"));
        Assert.False(game.scene.checker.gamePaused);
        screen = game.Do("NextStageButton", "wait 3.5", "show", "tap 0 0", "wait 1", "show");
        Assert.Contains("ballInfo7", screen);
        Assert.Contains("ballInfo1", screen);

        game = new Game(freshPrefs: false);
        Assert.DoesNotContain("ballInfo", game.Do("StartButton", "wait 4", "show"));
    }

    [Fact]
    public void PauseByButtonOrEscapeAndContinue()
    {
        var game = new Game();
        string screen = game.Do("StartButton", "wait 4", "PauseButton", "show");
        Assert.Contains(Stage(1, "Paused"), screen);
        Assert.Contains("labelTotalScore \"Total Score : ", screen);
        Assert.Equal(0, Time.timeScale);
        game.Do("ContinueButton");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains(Stage(1, "Paused"), game.Do("key escape", "show"));
        Assert.Contains("collectionExitConfirmation", game.Do("key escape", "show"));
    }

    [Fact]
    public void ExitGoesBackToTheMainMenuWithTheGameStopped()
    {
        var game = new Game();
        Assert.Contains("collectionExitConfirmation", game.Do("SpeedButton 5", "StartButton", "wait 25", "PauseButton", "ExitWithConfirmationPressed 1", "show"));
        string screen = game.Do("ExitButton", "wait 3", "show");
        Assert.Contains("buttonStart \"Start 3x\"", screen);
        Assert.Contains("balls: \n", screen);
        Assert.Contains("power-ups: \n", screen);
        Assert.Equal(5, screen.Split('\n').Count(l => l.StartsWith("beam ") && l.Contains("down")));
        Assert.False(game.scene.checker.gameRunning);

        Assert.Contains("panelMainMenu", game.Do("StartButton", "wait 3", "PauseButton", "RetryButtonPressed", "wait 3", "PauseButton", "ExitWithConfirmationPressed 1", "show"));
    }

    [Fact]
    public void RetryRestartsTheRoundAndCountsDown()
    {
        var game = new Game();
        game.CompleteStageOne();
        float total = game.player.GetTotalGameScore();
        game.Do("NextStageButton", "wait 4", "PauseButton");
        Assert.Contains("collectionRetryConfirmation", game.Do("RetryWithConfirmationPressed", "show"));
        string screen = game.Do("RetryButtonPressed", "show");
        Assert.Contains("labelFirstStageSpeed \"Speed : 3.00x\"", screen);
        Assert.Equal(1, game.scene.checker.currentStage);
        Assert.Equal(0, game.player.GetTotalGameScore());
        Assert.Equal("Retry (0)", game.gui.labelButtonRetry2.text);
        Assert.False(game.gui.buttonRetry1.interactable || game.gui.buttonRetry2.interactable || game.gui.buttonRetry3.interactable);

        game.Do("wait 4", "PauseButton", "RetryButtonPressed");
        Assert.Contains(Stage(1, "Paused"), game.Do("show"));

        Assert.Contains("labelRetryInfo", screen = game.Do("RetryInfoButtonPressed", "show"));
        Assert.DoesNotContain("collectionScore", screen);
        Assert.Contains("buttonRetryAds", screen = game.Do("ButtonAddRetriesPressed", "show"));
        Assert.Contains("buttonRetryPurchase", screen = game.Do("ButtonDoubleRetriesPressed", "show"));
        Assert.DoesNotContain("buttonRetryAds", screen);
        Assert.DoesNotContain("panelIncreaseRetries", screen = game.Do("RetryButtonBack", "show"));
        Assert.Contains("collectionScore", screen);
    }

    [Fact]
    public void StageScoreAccuracyAndTotalAddUpOverStages()
    {
        var game = new Game();
        string screen = game.CompleteStageOne();
        float accuracy = game.player.GetAccuracy(), score = game.player.GetScore();
        int stageScore = Mathf.RoundToInt(score * accuracy / 100);
        Assert.Contains(string.Format("labelAccuracy \"Accuracy : {0:N1} = {0:N1}\"", accuracy), screen);
        Assert.Contains(string.Format("labelTotalScore \"Total Score : {0} + 0 = {0}\"", stageScore), screen);
        Assert.Equal(stageScore, game.player.GetTotalGameScore());

        screen = game.Do("NextStageButton", "wait 4", "PauseButton", "show");
        Assert.Contains(Stage(2, "Paused"), screen);
        int second = Mathf.RoundToInt(game.player.GetScore() * game.player.GetAccuracy() / 100);
        Assert.Contains(string.Format("Total Score : {0} + {1} = {2}", second, stageScore, second + stageScore), screen);
    }

    [Fact]
    public void ScoreInfoAndTheIncreaseAccuracyWindowSwapTheirParts()
    {
        var game = new Game();
        game.Do("StartButton", "wait 4", "PauseButton");
        string screen = game.Do("ScoreInfoDown", "show");
        Assert.Contains("collectionScoreInfo", screen);
        Assert.DoesNotContain("collectionScore\n", screen);
        screen = game.Do("ScoreInfoUp", "show");
        Assert.DoesNotContain("collectionScoreInfo", screen);
        Assert.Contains("collectionScore\n", screen);

        screen = game.Do("ShowIncreaseAccuracy", "show");
        Assert.Contains("panelIncreaseAccuracy\n      labelAccuracyInfo\n", screen);
        Assert.DoesNotContain("collectionScore\n", screen);
        screen = game.Do("AccAdInfoPressed", "show");
        Assert.Contains("labelAccuracyAdInfo", screen);
        Assert.Contains("buttonAccAds", screen);
        screen = game.Do("AccPurchInfoPressed", "show");
        Assert.Contains("labelAccuracyPurchInfo", screen);
        Assert.DoesNotContain("buttonAccAds", screen);
        Assert.Contains("buttonAccPurchase", screen);
        screen = game.Do("HideIncreaseAccuracy", "show");
        Assert.DoesNotContain("panelIncreaseAccuracy", screen);
        Assert.Contains("collectionScore\n", screen);
    }

    [Fact]
    public void SettingsAreAppliedSavedAndAppliedAgainAtTheNextStart()
    {
        var game = new Game();
        Assert.Contains("panelSettings", game.Do("SettingsButton", "show"));
        string screen = game.Do("slider backgroundColor 0.5", "slider backgroundBlack 0.1", "slider guiColor 0.5", "slider guiBlack 0.1",
            "slider transparency 0.5", "slider textColor 0.5", "slider textBlack 0.1", "toggle sound", "toggle static", "show");
        string settings = "settings: background RGBA(0.10, 1.10, 1.05, 1.00) still, GUI RGBA(0.10, 1.10, 1.05, 0.50), text RGBA(0.10, 1.10, 1.05, 1.00), music off";
        Assert.Contains(settings, screen);
        Assert.Equal(game.scene.textMaterial.GetColor("_FaceColor"), game.player.scoreHandler.defaultColor);
        Assert.DoesNotContain("panelSettings", game.Do("SettingsButton", "show"));

        Assert.Contains(settings, new Game(freshPrefs: false).Do("show"));
        Assert.Contains("waving", new Game(freshPrefs: false).Do("toggle static", "show"));
    }

    [Fact]
    public void QuitAsksFirst()
    {
        var game = new Game();
        Assert.Contains("panelQuitConfirmation", game.Do("key escape", "show"));
        Assert.DoesNotContain("panelQuitConfirmation", game.Do("DoNotQuitApplication", "show"));
        game.Do("QuitApplication");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void LooksScrollTurnRotateAndPop()
    {
        var game = new Game();
        game.Do("StartButton", "wait 2");
        BeamHandlerNew beam = game.scene.checker.beams[1];
        float offset = beam.spriteRenderer.material.mainTextureOffset.x;
        game.Do("wait 0.1");
        Assert.NotEqual(offset, beam.spriteRenderer.material.mainTextureOffset.x);
        Assert.Equal(beam.transform.localScale.x / 2, beam.spriteRenderer.material.mainTextureScale.x);

        Mesh mesh = game.scene.backgroundMesh;
        Assert.Equal(new[] { 1, 0, 2, 2, 0, 3 }, mesh.GetTriangles(0));
        Assert.Equal(1, mesh.normals[0].z);
        Assert.Same(mesh, Engine.Active<MeshCollider>().Single().sharedMesh);

        var child = beam.transform.GetChild(0).GetComponent<BeamChildHandler>();
        Assert.NotNull(child.spriteRenderer);
        Assert.NotNull(child.boxCollider);

        var popup = game.player.scoreHandler.GetComponent<TMPro.TextMeshProUGUI>();
        Assert.Contains("labelGoal \" (40)\"", game.Do("wait 3", "show"));
        game.player.UpdateScore(1);
        Assert.True(popup.fontSize > 50);
        game.Do("wait 3");
        game.player.UpdateScore(-1);
        Assert.True(popup.fontSize < 20);
        var particles = Engine.Active<randomParticleRotation>();
        Assert.NotEmpty(particles);
        Assert.All(particles, p => Assert.InRange(p.transform.localEulerAngles.z, 0.001f, 360));
    }
}
