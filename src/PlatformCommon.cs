/*
 * Shows a native Android message dialog and runs the callback when it completes.
 */
using UnityEngine;

public class PlatformCommon
{
    public static void ShowMessage(string title, string content, System.Action callback)
    {
        AndroidMessage mess = AndroidMessage.Create(title, content);
        mess.OnComplete += callback;
    }
}
