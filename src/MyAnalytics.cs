/*
 * Reports gameplay events to the Flurry analytics plugin on Android and tags each one with how
 * many times the app has been launched. A persisted launch counter is incremented at most once per
 * process, on the first read of LaunchCounter. Start forces that read on the first instance, so
 * the launch is counted even if no event is sent. Each event method builds a string dictionary of
 * parameters and logs it. Tutorial attempts and games are numbered by static counters that start
 * at zero in each process.
 */
using UnityEngine;

public class MyAnalytics : MonoBehaviour
{

    public const string ANDROID_API_KEY = "YOUR_FLURRY_API_KEY";
    public const string IOS_API_KEY = "";

    /// <summary>
    /// Serves both as the PlayerPrefs key for the launch count and as the parameter name sent with
    /// every event.
    /// </summary>
    public const string LAUNCH_COUNTER_KEY = "launchCounter";

    public const string SCREEN_HOME = "ScreenHome";
    public const string SCREEN_PLAY = "ScreenPlay";
    public const string SCREEN_OVER = "ScreenOver";

    /// <summary>
    /// Static, so the session is started only once per process even if several instances start.
    /// </summary>
    private static bool inited = false;

    /// <summary>
    /// Guards the increment so that repeated reads in one process return the same number: a stored
    /// 4 becomes 5 on the first read and stays 5.
    /// </summary>
    private static bool countedThisTime = false;

    private static int tutorialTrialCounter;
    private static int gameCounter;


    /// <summary>
    /// Holds -1 until LaunchCounter is first read.
    /// </summary>
    private static int launchCounter = -1;
    public static int LaunchCounter
    {
        get
        {
            if (!countedThisTime)
            {
                launchCounter = PlayerPrefs.GetInt(LAUNCH_COUNTER_KEY, 0);

                launchCounter++;
                PlayerPrefs.SetInt(LAUNCH_COUNTER_KEY, launchCounter);
                PlayerPrefs.Save();

                countedThisTime = true;
            }

            return launchCounter;
        }
    }

    private void Start()
    {
        if (!inited)
        {
            inited = true;

            // Discarded read that only triggers the increment and save.
            _ = LaunchCounter;

            FlurryAndroid.onStartSession(ANDROID_API_KEY, false, true);
        }
    }

    //------------------------------------------------------------------
    //Events
    public static void sendEventClickTutorial()
    {
        string eventName = "clickTutorial";
        System.Collections.Generic.Dictionary<string, string> eventParam =
            new System.Collections.Generic.Dictionary<string, string>();

        eventParam.Add(LAUNCH_COUNTER_KEY, LaunchCounter.ToString());
        eventParam.Add("highScore", PlayerStatusController.Current.HighScore.ToString());
        FlurryAndroid.logEvent(eventName, eventParam);
    }

    public static void sendEventPassTutorial()
    {
        string eventName = "passTutorial";
        System.Collections.Generic.Dictionary<string, string> eventParam =
            new System.Collections.Generic.Dictionary<string, string>();

        eventParam.Add(LAUNCH_COUNTER_KEY, LaunchCounter.ToString());
        // Pass, fail and skip share this counter, so a fail, a fail and then a pass report 1, 2
        // and 3.
        eventParam.Add("trialCounter", (++tutorialTrialCounter).ToString());
        FlurryAndroid.logEvent(eventName, eventParam);
    }

    public static void sendEventFailTutorial(string reason)
    {
        string eventName = "failTutorial";
        System.Collections.Generic.Dictionary<string, string> eventParam =
            new System.Collections.Generic.Dictionary<string, string>();

        eventParam.Add(LAUNCH_COUNTER_KEY, LaunchCounter.ToString());
        eventParam.Add("trialCounter", (++tutorialTrialCounter).ToString());
        eventParam.Add("reason", reason);
        FlurryAndroid.logEvent(eventName, eventParam);
    }

    public static void sendEventSkipTutorial()
    {
        string eventName = "clickSkipTutorial";
        System.Collections.Generic.Dictionary<string, string> eventParam =
            new System.Collections.Generic.Dictionary<string, string>();

        eventParam.Add(LAUNCH_COUNTER_KEY, LaunchCounter.ToString());
        eventParam.Add("trialCounter", (++tutorialTrialCounter).ToString());
        FlurryAndroid.logEvent(eventName, eventParam);
    }

    public static void sendEventGameOver(string reason)
    {
        string eventName = "gameOver";
        System.Collections.Generic.Dictionary<string, string> eventParam =
            new System.Collections.Generic.Dictionary<string, string>();

        eventParam.Add(LAUNCH_COUNTER_KEY, LaunchCounter.ToString());
        // Incremented here, so a replay event sent after it reports the same game number without
        // incrementing.
        eventParam.Add("gameCounter", (++gameCounter).ToString());
        eventParam.Add("score", PlayerStatusController.Current.Score.ToString());
        eventParam.Add("reason", reason);
        FlurryAndroid.logEvent(eventName, eventParam);
    }

    public static void sendEventClickReplay()
    {
        string eventName = "clickReplay";
        System.Collections.Generic.Dictionary<string, string> eventParam =
            new System.Collections.Generic.Dictionary<string, string>();

        eventParam.Add(LAUNCH_COUNTER_KEY, LaunchCounter.ToString());
        eventParam.Add("gameCounter", gameCounter.ToString());
        eventParam.Add("score", PlayerStatusController.Current.Score.ToString());
        FlurryAndroid.logEvent(eventName, eventParam);
    }

}
