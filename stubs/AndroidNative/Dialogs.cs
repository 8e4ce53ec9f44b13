// Stand-in for the Android native plug-in's dialog and share sheet (AndroidMessage,
// AndroidSocialGate), which need a device: a dialog prints and stays open until the host presses OK.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidMessage
{
    static readonly List<AndroidMessage> open = new List<AndroidMessage>();

    readonly string title;

    public event Action OnComplete;

    AndroidMessage(string title)
    {
        this.title = title;
    }

    public static AndroidMessage Create(string title, string message)
    {
        Console.WriteLine("[dialog] " + title + ": " + message.Replace("\n", " / "));
        AndroidMessage dialog = new AndroidMessage(title);
        open.Add(dialog);
        return dialog;
    }

    /// <summary>The host presses OK on the newest open dialog; false when none is open.</summary>
    public static bool PressOk()
    {
        if (open.Count == 0) {
            return false;
        }
        AndroidMessage dialog = open[open.Count - 1];
        open.RemoveAt(open.Count - 1);
        Console.WriteLine("[dialog] OK on " + dialog.title);
        if (dialog.OnComplete != null) {
            dialog.OnComplete();
        }
        return true;
    }

    /// <summary>Closes every open dialog, as a new launch does.</summary>
    public static void CloseAll()
    {
        open.Clear();
    }
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string subject)
    {
        Console.WriteLine("[share] " + caption + ": " + message + " (picture " + texture.width + "x" + texture.height + ")");
    }
}
