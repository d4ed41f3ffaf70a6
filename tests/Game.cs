// The tests' helper: a fresh play session on the example's scene, with PlayerPrefs of its own.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
    public readonly GameScene scene;
    readonly StringWriter output = new StringWriter();
    readonly CommandLine commands;

    // infoSeen: the new-ball and beam info cards were seen in an earlier session.
    public Game(int seed = 1, bool freshPrefs = true, bool infoSeen = true)
    {
        if (freshPrefs) PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "ballsgame-test-" + System.Guid.NewGuid() + ".txt");
        if (freshPrefs && infoSeen) File.WriteAllText(PlayerPrefs.path, "BallsSeen\t6\nBeamBallsInfo\t2\n");
        scene = GameScene.Load(seed);
        commands = new CommandLine(scene, output);
    }

    // Types the lines; returns what they printed, `show` included.
    public string Do(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines) commands.Do(line);
        return output.ToString();
    }

    // Stage 1 played with beams 2 and 4 open until it is completed.
    public string CompleteStageOne() => Do("StartButton", "wait 2.5", "beam 2", "beam 4", "wait 70", "show");

    public PlayerHandler player => scene.player;
    public MainMenuHandler gui => scene.gui;
}
