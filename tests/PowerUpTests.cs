using System.Linq;
using UnityEngine;
using Xunit;

public class PowerUpTests
{
    static PowerUp[] Row(Game game) => game.gui.panelGame.transform.Select(t => t.GetComponent<PowerUp>()).Where(p => p != null).ToArray();

    // Balls scored until an idle power-up of that kind stands in the row; its place in the row, from 1.
    static int Spawn(Game game, int number)
    {
        while (!Row(game).Any(p => p.powerNumber == number && !p.isActive))
        {
            game.player.powerHandler.spawnPowerUp(Vector2.zero);
            Engine.Step();
        }
        return System.Array.FindIndex(Row(game), p => p.powerNumber == number && !p.isActive) + 1;
    }

    [Fact]
    public void SlowNoBeamAndTapStartAndEnd()
    {
        var game = new Game();
        game.Do("StartButton", "wait 4");
        game.Do("power " + Spawn(game, 0));
        Assert.Equal(0.5f, Time.timeScale);
        game.Do("power " + Spawn(game, 0));
        Assert.Equal(0.25f, Time.timeScale);
        game.Do("power " + (System.Array.FindIndex(Row(game), p => p.isActive) + 1));
        Assert.Equal(0.5f, Time.timeScale);

        game.Do("power " + Spawn(game, 1));
        Assert.All(game.scene.checker.beams, b => Assert.True(b.boxCollider.isTrigger && b.spriteRenderer.color.a == 0));
        float score = game.player.GetScore();
        game.Do("wait 4");
        Assert.True(game.player.GetScore() > score);

        game.Do("power " + Spawn(game, 2));
        Transform ball = SenderScript.dequedBalls[0];
        score = game.player.GetScore();
        game.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", ball.position.x, ball.position.y - 0.05f));
        Assert.False(ball.gameObject.activeSelf);
        Assert.Equal(score, game.player.GetScore());

        game.Do("wait 21");
        Assert.DoesNotContain(Row(game), p => p.isActive);
        Assert.Equal(1, Time.timeScale);
        Assert.False(game.player.powerHandler.allowBallRemoval);
        Assert.All(game.scene.checker.beams, b => Assert.False(b.boxCollider.isTrigger));
    }

    [Fact]
    public void AtMostFiveTheOldestIdleMakesRoomAndActiveTimeCountsOnlyInPlay()
    {
        var game = new Game();
        game.Do("StartButton", "wait 4");
        int balls = 0;
        while (Row(game).Length < 5)
        {
            int before = Row(game).Length;
            game.player.powerHandler.spawnPowerUp(Vector2.zero);
            Engine.Step();
            balls = Row(game).Length > before ? 0 : balls + 1;
            Assert.True(balls < 8);
        }
        Assert.True(Row(game).Select(p => p.powerNumber).Distinct().Count() > 1);

        PowerUp first = Row(game)[0], second = Row(game)[1];
        game.Do("power 1");
        for (int i = 0; i < 9; i++) game.player.powerHandler.spawnPowerUp(Vector2.zero);
        Engine.Step();
        Assert.Equal(5, Row(game).Length);
        Assert.Contains(first, Row(game));
        Assert.DoesNotContain(second, Row(game));

        game.Do("PauseButton", "wait 5", "ContinueButton", "wait 8");
        Assert.Contains(first, Row(game));
        game.Do("wait 2");
        Assert.DoesNotContain(first, Row(game));
    }

    [Fact]
    public void ClearedWhenTheGameStopsOrIsRetriedAndInfoShowsInTheScoreboard()
    {
        var game = new Game();
        game.Do("StartButton", "wait 4");
        Spawn(game, 2);
        string screen = game.Do("PauseButton", "show");
        Assert.Contains("buttonPowerInfo", screen);
        screen = game.Do("info 1 down", "show");
        Assert.Contains("powerInfo2", screen);
        Assert.DoesNotContain("collectionScore", screen);
        screen = game.Do("info 1 up", "show");
        Assert.DoesNotContain("powerInfo2", screen);
        Assert.Contains("collectionScore", screen);

        game.Do("RetryWithConfirmationPressed", "RetryButtonPressed", "wait 4");
        Assert.Empty(Row(game));
        Spawn(game, 1);
        game.Do("PauseButton", "ExitButton");
        Assert.Empty(Row(game));
    }
}
