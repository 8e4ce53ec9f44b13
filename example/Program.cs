// The engine's part and no more: loads the scene of src/GameScene.cs, steps frames and passes on
// typed input, one command a line (see README.md).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The first command-line argument, if given, names the prefs file; with no arguments
        // Launch gets null.
        Shell.Launch(args.Length > 0 ? args[0] : null);
        string line;
        // Reading stops when input ends or a line trims to "quit". Every other line, blank ones
        // too, goes to Run as one command.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            Shell.Run(line);
        }
    }
}

public static class Shell
{
    /// <summary>Starts the engine with the prefs file, registers GameScene as scene 0 and loads it.</summary>
    public static void Launch(string prefsFile)
    {
        Engine.Start(prefsFile);
        AndroidMessage.CloseAll();
        Engine.RegisterScene(0, GameScene.Name, GameScene.Build);
        Engine.LoadScene(GameScene.Name);
    }

    public static void Run(string line)
    {
        // Splitting on spaces with empty entries dropped lets runs of spaces act as one separator.
        // A blank line leaves no words and is passed over without a message.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) {
            return;
        }
        try {
            // Execute returns false only for a command it cannot parse. An exception thrown while
            // a command runs is printed here, and the loop goes on with the next line.
            if (!Execute(words)) {
                Console.WriteLine("? cannot read: " + line.Trim());
            }
        } catch (Exception e) {
            Console.WriteLine("[log] Exception: " + e);
        }
    }

    static bool Execute(string[] words)
    {
        // The words after the command, joined with single spaces, so "click  Play  Button" gives
        // "Play Button". A lone command word gives an empty string.
        string rest = string.Join(" ", words, 1, words.Length - 1);
        int count;
        switch (words[0]) {
        case "frames":
            // This needs exactly one integer of zero or more, and "frames 0" is accepted and steps
            // nothing. The case returns before EndFrame, since the steps themselves advance the
            // frames.
            if (words.Length != 2 || !int.TryParse(words[1], out count) || count < 0) {
                return false;
            }
            for (int i = 0; i < count; i++) {
                Engine.Step();
            }
            return true;
        case "touch":
        case "mouse":
            Vector2? at = null;
            float x, y;
            // "up" releases the hold. Otherwise both coordinates must parse with the invariant
            // culture, so "12.5" is read the same in any locale.
            if (rest == "up") {
                at = null;
            } else if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
                at = new Vector2(x, y);
            } else {
                return false;
            }
            if (words[0] == "touch") {
                Input.HoldTouch(at);
            } else {
                Input.HoldMouse(at);
            }
            return true;
        case "click":
            GameObject pressed = Engine.Find(rest);
            // A missing object, or one without a Button, is reported but still counts as read, and
            // the frame is not ended.
            if (pressed == null || pressed.GetComponent<Button>() == null) {
                Console.WriteLine("no active button " + rest);
                return true;
            }
            pressed.GetComponent<Button>().Press();
            break;
        case "toggle":
            GameObject flipped = Engine.Find(rest);
            if (flipped == null || flipped.GetComponent<Toggle>() == null) {
                Console.WriteLine("no active toggle " + rest);
                return true;
            }
            Toggle toggle = flipped.GetComponent<Toggle>();
            toggle.isOn = !toggle.isOn;
            break;
        case "focus":
            if (rest != "on" && rest != "off") {
                return false;
            }
            Engine.Focus(rest == "on");
            break;
        case "ok":
            if (!AndroidMessage.PressOk()) {
                Console.WriteLine("no open dialog");
            }
            break;
        case "state":
            PrintState();
            return true;
        default:
            return false;
        }
        // Only a found click or toggle target, focus and ok get here, and each is followed by one
        // frame end.
        Engine.EndFrame();
        return true;
    }

    /// <summary>What the screen shows, one item a line.</summary>
    public static void PrintState()
    {
        Console.WriteLine("state " + GameCommon.Current.CurrentState);
        foreach (GameObject go in Engine.Objects) {
            // Objects that are inactive, or under an inactive parent, are skipped.
            if (!go.activeInHierarchy) {
                continue;
            }
            Text text = go.GetComponent<Text>();
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            HunterController dog = go.GetComponent<HunterController>();
            if (text != null) {
                // Line breaks become " / " so each item stays on one output line.
                Console.WriteLine("text " + go.name + ": " + text.text.Replace("\n", " / "));
            }
            if (button != null) {
                Console.WriteLine("button " + go.name + (button.interactable ? "" : " (disabled)"));
            }
            if (toggle != null) {
                Console.WriteLine("toggle " + go.name + (toggle.isOn ? " on" : " off"));
            }
            // A dog whose x scale is zero is not listed. Its index is printed counting from one,
            // so HunterIndex 0 shows as "dog 1".
            if (dog != null && go.transform.localScale.x != 0f) {
                Console.WriteLine("dog " + (dog.HunterIndex + 1) + " at " + Format(go.transform.position));
            }
            if (go.GetComponent<PreyController>() != null) {
                Console.WriteLine("chicken at " + Format(go.transform.position));
            }
            if (go.tag == "Tile") {
                Console.WriteLine("tile at " + Format(go.transform.position));
            }
        }
        Console.WriteLine("camera y " + Camera.main.transform.position.y.ToString("F2", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Two decimals in the invariant culture: (1.234, -3.5) prints "1.23 -3.50".
    /// </summary>
    static string Format(Vector3 position)
    {
        return position.x.ToString("F2", CultureInfo.InvariantCulture) + " " + position.y.ToString("F2", CultureInfo.InvariantCulture);
    }
}
