// Stand-in for the Android native plug-in's sign-in and leaderboard service (GooglePlayConnection,
// GooglePlayManager), which needs a device and an account: connect signs the player in at once,
// and boards and achievements are kept in memory and printed.
using System;
using System.Collections.Generic;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTING,
    STATE_CONNECTED
}

public class ISN_Result
{
}

public class GooglePlayConnection
{
    public static readonly GooglePlayConnection instance = new GooglePlayConnection();

    public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

    readonly Dictionary<string, Action> listeners = new Dictionary<string, Action>();

    public void addEventListener(string eventName, Action handler)
    {
        Action found;
        listeners.TryGetValue(eventName, out found);
        listeners[eventName] = found + handler;
    }

    /// <summary>Signs the player in and dispatches "player_connected".</summary>
    public void connect()
    {
        state = GPConnectionState.STATE_CONNECTING;
        Console.WriteLine("[play games] signing in");
        state = GPConnectionState.STATE_CONNECTED;
        Console.WriteLine("[play games] signed in");
        Action handler;
        if (listeners.TryGetValue("player_connected", out handler) && handler != null) {
            handler();
        }
    }
}

public class GooglePlayManager
{
    public static readonly GooglePlayManager instance = new GooglePlayManager();

    readonly Dictionary<string, long> boards = new Dictionary<string, long>();
    readonly List<string> achievements = new List<string>();

    /// <summary>Keeps each board's best score.</summary>
    public void SubmitScoreById(string leaderboardId, long score)
    {
        long best;
        if (!boards.TryGetValue(leaderboardId, out best) || score > best) {
            boards[leaderboardId] = score;
        }
        Console.WriteLine("[play games] score " + score + " submitted to " + leaderboardId);
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        long best;
        boards.TryGetValue(leaderboardId, out best);
        Console.WriteLine("[play games] leaderboard " + leaderboardId + ": best " + best);
    }

    public void UnlockAchievement(string achievementName)
    {
        if (!achievements.Contains(achievementName)) {
            achievements.Add(achievementName);
        }
        Console.WriteLine("[play games] achievement unlocked: " + achievementName);
    }

    public void ShowAchievementsUI()
    {
        Console.WriteLine("[play games] achievements: " + string.Join(", ", achievements));
    }
}
