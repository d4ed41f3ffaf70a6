// The example: loads the game's scene on the engine stand-in and plays it from typed commands, one a line.
// Each command takes the player a moment (0.2 s of play) unless it is `wait` or `show`.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns one typed line into one player action on a loaded GameScene, then lets play run; the show
/// report and error lines go to output.
/// </summary>
public class CommandLine
{
    public const float moment = 0.2f;
    readonly GameScene scene;
    readonly TextWriter output;

    public CommandLine(GameScene scene, TextWriter output)
    {
        this.scene = scene;
        this.output = output;
    }

    /// <summary>
    /// Invariant culture, so 0.5 parses the same in every locale; a word that is not a number
    /// throws FormatException.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    public void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and costs no time.
        if (words.Length == 0) return;
        // The power-up buttons currently under panelGame, in child order; the power and info
        // commands index this from 1.
        PowerUp[] row = scene.gui.panelGame.transform.Select(t => t.GetComponent<PowerUp>()).Where(p => p != null).ToArray();
        switch (words[0])
        {
            case "show":
                Show();
                return;
            case "wait":
                // Runs exactly the given seconds and skips the moment: wait 1.5 is 90 steps at 60
                // frames per second.
                Engine.Run(Number(words[1]));
                return;
            case "beam":
                // Beams are numbered from 1; the tap lands on the beam's first child, its tap
                // trigger.
                Tap(scene.checker.beams[int.Parse(words[1]) - 1].transform.GetChild(0).position);
                break;
            case "tap":
                Tap(new Vector2(Number(words[1]), Number(words[2])));
                break;
            case "power":
                row[int.Parse(words[1]) - 1].PowerPressed();
                break;
            case "info":
                if (words[2] == "down") row[int.Parse(words[1]) - 1].buttonPowerInfo.GetComponent<PowerUpInfoButton>().powerUp.InfoDown();
                else row[int.Parse(words[1]) - 1].buttonPowerInfo.GetComponent<PowerUpInfoButton>().powerUp.InfoUp();
                break;
            case "slider":
                scene.sliders[words[1]].value = Number(words[2]);
                break;
            case "toggle":
                // Flips the toggle; the command takes no on or off word.
                scene.toggles[words[1]].isOn = !scene.toggles[words[1]].isOn;
                break;
            case "key":
                // Any key word presses Escape.
                Engine.PressKey(KeyCode.Escape);
                break;
            default:
                // Otherwise, a word naming a public Button field of MainMenuHandler presses that
                // button, but only if it is active in the hierarchy and interactable.
                if (typeof(MainMenuHandler).GetField(words[0])?.GetValue(scene.gui) is Button button)
                {
                    if (button.gameObject.activeInHierarchy && button.interactable) button.onClick.Invoke();
                    else output.WriteLine(words[0] + " can't be pressed now");
                    break;
                }
                MethodInfo method = typeof(MainMenuHandler).GetMethod(words[0]);
                // Failing that, it must name a public MainMenuHandler method with exactly as many
                // parameters as there are words after it.
                if (method == null || method.GetParameters().Length != words.Length - 1)
                {
                    output.WriteLine("unknown command: " + line);
                    return;
                }
                // Each word is parsed as a float and converted to the parameter type.
                // OpenInGameMenu 2 passes the int 2, and 2.5 given to an int parameter becomes 2,
                // since Convert rounds half to even.
                object[] args = method.GetParameters().Select((p, i) => Convert.ChangeType(Number(words[i + 1]), p.ParameterType)).ToArray();
                method.Invoke(scene.gui, args);
                break;
        }
        // Each action command then costs one moment, 12 steps at 60 frames per second.
        Engine.Run(moment);
    }

    /// <summary>
    /// Converts through the main camera to screen space; the engine queues the point and begins the
    /// touch on a later step.
    /// </summary>
    static void Tap(Vector2 world) => Engine.Touch(Camera.main.WorldToScreenPoint(world));

    // What a player would see now.
    public void Show()
    {
        output.WriteLine("screen:");
        ShowUi(scene.canvas, "  ");
        var score = scene.player.scoreHandler.GetComponent<TextMeshProUGUI>();
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "score popup: {0}{1}, size {2:F0}", score.text, scene.player.scoreHandler.goalText.text, score.fontSize));
        foreach (BeamHandlerNew beam in scene.checker.beams)
        {
            var stone = beam.beamStoneLeft.GetComponent<ParticleSystem>().main.startColor.color;
            // An inactive beam is down, one whose sprite shows is shut, and any other is open.
            string state = !beam.gameObject.activeSelf ? "down" : beam.spriteRenderer.enabled ? "shut" : "open";
            string colour = stone.r == 1 ? "red" : stone.g > 0 ? "teal" : "black";
            output.WriteLine("beam " + beam.position + " (group " + beam.beam + "): " + state + ", stones " + colour + " at " + (Vector2)beam.beamStoneLeft.position);
        }
        // dequedBalls is SenderScript's static list; the (Clone) suffix is cut from instance
        // names.
        output.WriteLine("balls: " + string.Join(", ", SenderScript.dequedBalls.Select(b => b.name.Replace("(Clone)", "") + " " + (Vector2)b.position)));
        output.WriteLine("power-ups: " + string.Join(", ", scene.gui.panelGame.transform.Select(t => t.GetComponent<PowerUp>()).Where(p => p != null)
            .Select(p => scene.powers.powerUpIconList[p.powerNumber].name + (p.isActive ? " (active)" : ""))));
        output.WriteLine("settings: background " + scene.backgroundMaterial.GetColor("_horizonColor") + (scene.backgroundMaterial.GetVector("WaveSpeed").x == 0 ? " still" : " waving")
            + ", GUI " + scene.guiMaterial.color + ", text " + scene.textMaterial.GetColor("_FaceColor") + ", music " + (scene.music.isPlaying ? "playing" : "off"));
    }

    /// <summary>
    /// Prints visible UI depth-first. An inactive object, or one faded below alpha 0.5, is skipped
    /// with its whole subtree, and a non-interactable button is marked disabled.
    /// </summary>
    void ShowUi(Transform node, string indent)
    {
        foreach (Transform child in node)
        {
            if (!child.gameObject.activeSelf || child.GetComponent<CanvasGroup>()?.alpha < 0.5f) continue;
            string text = child.GetComponent<TextMeshProUGUI>()?.text;
            Button button = child.GetComponent<Button>();
            output.WriteLine(indent + child.name + (string.IsNullOrEmpty(text) ? "" : " \"" + text + "\"") + (button != null && !button.interactable ? " (disabled)" : ""));
            ShowUi(child, indent + "  ");
        }
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // A seed argument replays a session; without one, the tick count gives a different run
        // each time.
        GameScene scene = GameScene.Load(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
        var commands = new CommandLine(scene, Console.Out);
        Console.WriteLine("The game is loaded. Type commands (show, wait S, StartButton, beam N, ...), one a line.");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) commands.Do(line);
    }
}
