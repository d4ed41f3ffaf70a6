/*
 * Drives a Game through text commands and engine steps, then checks what it sent to the sign-in
 * reporting service (Social.reports) and to Firebase Analytics (FirebaseAnalytics.events). The
 * first test plays a stage perfectly by reacting each step to balls low on screen. It then checks
 * the leaderboard score and which achievements are unlocked. Social.refuseSignIn is static and
 * shared between tests, so the test that sets it restores it in a finally block.
 */
using Firebase.Analytics;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void ACompletedStageReportsTheTotalAndUnlocksScoreAndPerfectStageAchievements()
    {
        var game = new Game();
        game.Do("StartButton", "wait 2.5");
        // A perfect player opens the beam that each ball falls to.
        while (!game.gui.panelCompletedStage.gameObject.activeSelf)
        {
            foreach (Transform ball in SenderScript.dequedBalls.FindAll(b => b.position.y < -3))
            {
                // Maps the ball's x to a beam index with steps of 1.8 starting at -4.5. For
                // example, x = 0 gives 4.5 / 1.8 = 2.5, which truncates to beam 2.
                BeamHandlerNew beam = game.scene.checker.beams[(int)((ball.position.x + 4.5f) / 1.8f)];
                // Only a beam that is active with its sprite shown gets tapped, so a beam that is
                // already open is not toggled shut again.
                if (beam.gameObject.activeSelf && beam.spriteRenderer.enabled) game.Do("beam " + beam.position);
            }
            Engine.Step();
        }
        Assert.Contains("Accuracy : 100.0", game.Do("wait 1", "show"));
        Assert.Contains("score " + game.player.GetTotalGameScore() + " on leaderboard_total_score", Social.reports);
        Assert.Contains("achievement achievement_score_25 100%", Social.reports);
        Assert.DoesNotContain("achievement achievement_score_100 100%", Social.reports);
        Assert.Contains("achievement achievement_perfect_stages_1_at_3x 100%", Social.reports);
        Assert.DoesNotContain("achievement achievement_perfect_stages_3_at_3x 100%", Social.reports);
    }

    [Fact]
    public void ARoundOfTenStagesUnlocksTheSpeedReached()
    {
        var game = new Game();
        game.Do("SpeedButton 1", "StartButton");
        // Twenty NextStageButton presses after starting at speed setting 1; exactly one speed
        // report, the 2x one, is expected.
        for (int stage = 2; stage <= 21; stage++) game.Do("NextStageButton");
        Assert.Equal(2f, game.player.GetSpeedMultiplier());
        Assert.Equal(new[] { "achievement achievement_speed_2x 100%" }, Social.reports.FindAll(r => r.Contains("speed")));
    }

    [Fact]
    public void StartsStagesPowerUpsWindowsAndRetriesAreLogged()
    {
        var game = new Game();
        game.Do("StartButton", "wait 4");
        for (int i = 0; i < 9; i++) game.player.powerHandler.spawnPowerUp(Vector2.zero);
        // The child at index 3 of the game panel is read as a spawned PowerUp, and its powerNumber
        // (0 to 2) picks the name expected in the view_item event.
        string power = new[] { "SlowPower", "NoBeam", "Tap" }[game.gui.panelGame.transform.GetChild(3).GetComponent<PowerUp>().powerNumber];
        game.Do("power 1", "PauseButton", "ShowIncreaseAccuracy", "RetryInfoButtonPressed", "RetryButtonPressed");
        // The order matters: the retry logs a second level_start for stage1x3 before RetryUsed.
        Assert.Equal(new[] { "level_start level_name=starting3x", "level_start level_name=stage1x3", "view_item item_name=" + power,
            "view_item item_name=AccuracyWindow", "view_item item_name=RetryWindow", "level_start level_name=stage1x3", "view_item item_name=RetryUsed" },
            FirebaseAnalytics.events);
    }

    [Fact]
    public void WithSignInRefusedNothingIsReportedAndTheGamePlaysOn()
    {
        Social.refuseSignIn = true;
        try
        {
            var game = new Game();
            Assert.Contains("Completed", game.CompleteStageOne());
            Assert.Empty(Social.reports);
        }
        finally { Social.refuseSignIn = false; }
    }
}
