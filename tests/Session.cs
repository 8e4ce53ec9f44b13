using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Drives the game as the example does: a launch with a prefs file, then its commands.</summary>
public class Session
{
    public readonly string Prefs = Path.GetTempFileName();
    readonly StringWriter output = new StringWriter();

    public Session(params string[] prefs)
    {
        File.WriteAllLines(Prefs, prefs);
        Console.SetOut(output);
        Shell.Launch(Prefs);
    }

    public string Output
    {
        get { return output.ToString(); }
    }

    /// <summary>Runs example commands; returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        return Since(() => {
            foreach (string line in lines) {
                Shell.Run(line);
            }
        });
    }

    /// <summary>What an action printed.</summary>
    public string Since(Action action)
    {
        int from = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(from);
    }

    public string State()
    {
        return Run("state");
    }

    public void Frames(int count)
    {
        Run("frames " + count);
    }

    public static GameObject Find(string name)
    {
        return Engine.Find(name);
    }

    public static Vector3 Dog
    {
        get { return HunterRepresenter.Current.Hunter.transform.position; }
    }

    /// <summary>Steers the dog by holding a half of the screen, for at most the given frames, until the test holds.</summary>
    public bool Steer(Func<float> targetX, Func<bool> until, int frames)
    {
        for (int i = 0; i < frames && !until(); i++) {
            float dx = targetX() - Dog.x;
            Run(Math.Abs(dx) < 0.25f ? "touch up" : dx < 0 ? "touch 100 900" : "touch 980 900");
            Frames(1);
        }
        Run("touch up");
        return until();
    }

    /// <summary>Where to steer to catch the chicken: its x, or the gap nearest to it in the next row ahead.</summary>
    public static float Chase()
    {
        Vector3 dog = Dog;
        GameObject chicken = Engine.Objects.Where(go => go.GetComponent<PreyController>() != null && go.activeInHierarchy && go.transform.position.y > dog.y - 1f)
            .OrderBy(go => go.transform.position.y).FirstOrDefault();
        float target = chicken == null ? 0f : chicken.transform.position.x;
        float rowY;
        float[] gaps = GapsAhead(dog, out rowY);
        if (gaps == null) {
            return target;
        }
        float from = chicken != null && chicken.transform.position.y < rowY ? target : dog.x;
        return gaps.OrderBy(x => Math.Abs(x - from)).First();
    }

    /// <summary>Where to steer to pass the chicken by: the gap of the next row farthest from it.</summary>
    public static float Dodge()
    {
        Vector3 dog = Dog;
        float rowY;
        float[] gaps = GapsAhead(dog, out rowY);
        GameObject chicken = Engine.Objects.FirstOrDefault(go => go.GetComponent<PreyController>() != null && go.activeInHierarchy);
        float from = chicken == null ? dog.x : chicken.transform.position.x;
        return gaps == null ? (from > 0 ? -2.88f : 2.88f) : gaps.OrderBy(x => -Math.Abs(x - from)).First();
    }

    /// <summary>The free lanes' x of the next row within reach ahead of the dog, and its y; null when none is.</summary>
    static float[] GapsAhead(Vector3 dog, out float rowY)
    {
        List<Vector3> ahead = Engine.Objects.Where(go => go.tag == "Tile" && go.activeInHierarchy).Select(go => go.transform.position)
            .Where(t => t.y > dog.y - 0.8f && t.y < dog.y + Reach).OrderBy(t => t.y).ToList();
        rowY = ahead.Count == 0 ? 0f : ahead[0].y;
        float y = rowY;
        return ahead.Count == 0 ? null : new[] { -2.88f, -0.96f, 0.96f, 2.88f }.Where(x => !ahead.Any(t => t.y == y && Math.Abs(t.x - x) < 0.1f)).ToArray();
    }

    const float Reach = 4.5f;

    public static string Text(string name)
    {
        GameObject go = Find(name);
        return go == null ? null : go.GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>Holds left, then right, through the tutorial's two move steps to "CATCH THE CHICKEN".</summary>
    public bool PassTheMoveSteps()
    {
        return Steer(() => -3f, () => Text("Tip") == "HOLD RIGHT", 60) && Steer(() => 3f, () => Text("Tip") == "CATCH THE CHICKEN", 60);
    }

    public static GameState Now
    {
        get { return GameCommon.Current.CurrentState; }
    }

    /// <summary>Steps frames until the game state is reached, at most the given count; false if it was not.</summary>
    public bool FramesUntil(GameState state, int frames)
    {
        for (int i = 0; i < frames && Now != state; i++) {
            Frames(1);
        }
        return Now == state;
    }

    public string PrefsText
    {
        get { return File.ReadAllText(Prefs); }
    }

    /// <summary>Runs the example as a child process with a fresh prefs file (or this one), feeding it the commands.</summary>
    public static string Child(string prefs, params string[] lines)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(typeof(Shell).Assembly.Location);
        start.ArgumentList.Add(prefs);
        using (Process child = Process.Start(start)) {
            foreach (string line in lines) {
                child.StandardInput.WriteLine(line);
            }
            child.StandardInput.Close();
            string printed = child.StandardOutput.ReadToEnd();
            child.WaitForExit();
            return printed;
        }
    }
}
