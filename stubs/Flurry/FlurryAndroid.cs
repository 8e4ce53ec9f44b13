// Stand-in for the analytics service (FlurryAndroid), which cannot be had here: it prints the
// session start and each event with its parameters.
using System;
using System.Collections.Generic;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool logs, bool crashReports)
    {
        Console.WriteLine("[analytics] session started");
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters)
    {
        List<string> fields = new List<string>();
        foreach (KeyValuePair<string, string> pair in parameters) {
            fields.Add(pair.Key + "=" + pair.Value);
        }
        Console.WriteLine("[analytics] " + eventName + " " + string.Join(" ", fields));
    }
}
