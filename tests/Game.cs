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

    public Game(int seed = 1, bool freshPrefs = true)
    {
        if (freshPrefs) PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "ballsgame-test-" + System.Guid.NewGuid() + ".txt");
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

    public PlayerHandler player => scene.player;
    public MainMenuHandler gui => scene.gui;
}
