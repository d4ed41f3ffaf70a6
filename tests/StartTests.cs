/*
 * Checks start-up and first-stage play by sending commands through Game.Do and reading back the
 * text screen dump that "show" returns. The later tests step the Engine directly to watch balls
 * resolve one step at a time. Ball state is read from the static SenderScript.dequedBalls list.
 * Beam state is read from game.scene.checker.beams and from lines such as "beam 2 (group 0):
 * shut".
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LaunchShowsTheMainMenuOrTheAuthenticationFailedPanel()
    {
        string screen = new Game().Do("show");
        Assert.Contains("panelMainMenu\n    buttonStart \"Start 3x\"", screen);
        Assert.DoesNotContain("panelAuthenticationFailed", screen);

        Social.refuseSignIn = true;
        try
        {
            screen = new Game().Do("show");
            Assert.Contains("panelAuthenticationFailed", screen);
            Assert.DoesNotContain("panelMainMenu", screen);
        }
        finally { Social.refuseSignIn = false; }
    }

    [Fact]
    public void StartButtonStartsStageOneAndBallsFallOnceTheBeamsAreIn()
    {
        var game = new Game();
        string screen = game.Do("StartButton", "show");
        Assert.Contains("labelFirstStageSpeed \"Speed : 3.00x\"", screen);
        // No balls are queued right after StartButton; they appear only after the wait lets the
        // beams come in.
        Assert.Empty(SenderScript.dequedBalls);

        screen = game.Do("wait 4", "show");
        Assert.DoesNotContain("panelFirstStage", screen);
        Assert.Contains("beam 2 (group 0): shut, stones teal at (-2.58, -6.00)", screen);
        Assert.Contains("beam 1 (group 2): down", screen);
        Assert.NotEmpty(SenderScript.dequedBalls);
    }

    [Fact]
    public void TappingABeamOpensAndShutsItAndTheGroupLimitShutsTheOldest()
    {
        var game = new Game();
        game.Do("StartButton", "wait 3");
        Assert.Contains("beam 2 (group 0): open, stones red", game.Do("beam 2", "show"));
        Assert.Contains("beam 2 (group 0): shut, stones teal", game.Do("beam 2", "show"));

        // Beams 2 and 3 share group 0, so opening beam 3 shuts beam 2 again. Beam 4 is in group 1
        // and opens without affecting them.
        string screen = game.Do("beam 2", "beam 3", "show");
        Assert.Contains("beam 2 (group 0): shut", screen);
        Assert.Contains("beam 3 (group 0): open", screen);
        Assert.Contains("beam 4 (group 1): open, stones black", game.Do("beam 4", "show"));
    }

    [Fact]
    public void ABallThroughScoresItsSurviveValueAndOneIntoAShutBeamItsBeamHitValue()
    {
        var game = new Game();
        game.Do("StartButton", "wait 2.5", "beam 4");
        int through = 0, blocked = 0;
        // Loops until at least one ball has passed through and at least one has hit a shut beam,
        // so both scoring paths get checked.
        while (through == 0 || blocked == 0)
        {
            // The list is copied before stepping so that balls deactivated during this step can
            // still be found and scored afterwards.
            var falling = SenderScript.dequedBalls.ToList();
            float score = game.player.GetScore();
            Engine.Step();
            foreach (Transform ball in falling.Where(b => !b.gameObject.activeSelf))
            {
                // 0.9 is half the 1.8 beam spacing, so this picks the beam directly below the
                // ball.
                BeamHandlerNew beam = game.scene.checker.beams.First(b => System.Math.Abs(b.transform.position.x - ball.position.x) < 0.9f);
                bool shut = beam.gameObject.activeSelf && beam.spriteRenderer.enabled;
                var values = ball.GetComponent<BallHandler>();
                // The score change over one step must equal exactly the value of the ball that
                // resolved. This assumes one ball resolves per step.
                Assert.Equal(shut ? values.beamHitValue : values.surviveValue, game.player.GetScore() - score);
                if (shut) blocked++; else through++;
            }
        }
    }

    [Fact]
    public void ReachingFortyCompletesTheStageAndFallingToZeroLosesIt()
    {
        var game = new Game();
        // With beams 2 and 4 opened, sixty seconds is expected to lift the score into the forties,
        // completing the stage.
        string screen = game.Do("StartButton", "wait 2.5", "beam 2", "beam 4", "wait 60", "show");
        Assert.Contains("labelStage \"Stage 1 - Completed\"", screen);
        Assert.Contains("labelSpeed \"Speed : 3.00x\"", screen);
        Assert.Matches("labelScore \"Score : 4\\d\"", screen);
        Assert.Matches("labelAccuracy \"Accuracy : \\d+\\.\\d = \\d+\\.\\d\"", screen);
        Assert.Matches("labelTotalScore \"Total Score : \\d+ \\+ 0 = \\d+\"", screen);

        game = new Game();
        // With no beam tapped, the score is expected to fall to 0 and the stage to fail.
        screen = game.Do("StartButton", "wait 150", "show");
        Assert.Contains("labelStage \"Stage 1 - Failed\"", screen);
        Assert.Equal(0, game.player.GetScore());
    }
}
