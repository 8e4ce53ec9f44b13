/*
 * Connects to Google Play Games for the leaderboard and achievements, connecting on demand when
 * they are requested. When not connected and no connection is under way, the requested action is
 * stored as one static callback and a connect is started. The player_connected listener,
 * registered once per process, runs and clears that callback. ShowLeaderboard and
 * CompleteAchievement start no connection while the game is in the Play state. Each connection
 * also checks a PlayerPrefs flag so that achievement 0 is completed only once.
 */
using UnityEngine;

public class MyGameCenter : MonoBehaviour 
{    
    public static MyGameCenter Current { get; set; }

    private const 	string 	LEADERBOARD_ID						=	"YOUR_LEADERBOARD_ID";
	
	/// <summary>
	/// Indexed by the hunter index passed to CompleteAchievement; with ten entries the valid
	/// indices are 0 to 9.
	/// </summary>
	private string[] achievementNames = new string[] 
	{
		"achievement_1st_bronze_medal", "achievement_2nd_bronze_medal", "achievement_3rd_bronze_medal",
		"achievement_1st_silver_medal", "achievement_2nd_silver_medal", "achievement_3rd_silver_medal",
		"achievement_1st_gold_medal", "achievement_2nd_gold_medal", "achievement_3rd_gold_medal",
		"achievement_1st_platinum_medal"
	};

    /// <summary>
    /// Only one pending action is kept, so a second request made before connecting replaces the
    /// first.
    /// </summary>
    private static System.Action playerConnectedCallback = null;

    /// <summary>
    /// Static, so the listener is added only once even if the component is recreated.
    /// </summary>
    private static bool IsInitialized = false;

    private MyGameCenter()
    {
        Current = this;
    }

    private void Awake()
    {
        if (!IsInitialized)
        {
            GooglePlayConnection.instance.addEventListener("player_connected", OnPlayerConnected);
            IsInitialized = true;
        }
    }

    private static void OnPlayerConnected()
    {
        if (playerConnectedCallback != null)
        {
            playerConnectedCallback();
            playerConnectedCallback = null;
        }

        // Runs after the pending callback on every connection, but the PlayerPrefs flag limits it
        // to the first one.
        if (PlayerPrefs.GetInt("firstHunterUnlocked", 0) == 0)
        {
            Current.CompleteAchievement(0);
            PlayerPrefs.SetInt("firstHunterUnlocked", 1);
            PlayerPrefs.Save();
        }
    }

    private void OnAuthFinished(ISN_Result obj) { }

    public void ShowLeaderboard()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.instance.SubmitScoreById(LEADERBOARD_ID, PlayerStatusController.Current.HighScore);
            GooglePlayManager.instance.ShowLeaderBoardById(LEADERBOARD_ID);
        }
        else if (GameCommon.Current.CurrentState != GameState.Play &&
            GooglePlayConnection.state != GPConnectionState.STATE_CONNECTING)
        {
            playerConnectedCallback = delegate()
            {
                // Runs after connecting: it submits the stored high score and then opens the
                // leaderboard.
                SendScore(PlayerStatusController.Current.HighScore);
                GooglePlayManager.instance.SubmitScoreById(LEADERBOARD_ID, PlayerStatusController.Current.HighScore);
                GooglePlayManager.instance.ShowLeaderBoardById(LEADERBOARD_ID);
            };
            GooglePlayConnection.instance.connect();
        }
    }

    public void SendScore(int score)
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.instance.SubmitScoreById(LEADERBOARD_ID, score);
        }
    }

    public void ShowAchievements()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayManager.instance.ShowAchievementsUI();
        }
        else if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTING)
        {
            playerConnectedCallback = delegate() 
            {
                // Calls ShowAchievements again when the connection event arrives.
                ShowAchievements();
            };
            GooglePlayConnection.instance.connect();
        }
    }

	public void CompleteAchievement(int hunterIndex)
	{
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) 
		{
			GooglePlayManager.instance.UnlockAchievement(achievementNames[hunterIndex]);
		}
		else if(GameCommon.Current.CurrentState != GameState.Play &&
            GooglePlayConnection.state != GPConnectionState.STATE_CONNECTING)
		{
            playerConnectedCallback = delegate()
            {
                GooglePlayManager.instance.UnlockAchievement(achievementNames[hunterIndex]);
            };
            GooglePlayConnection.instance.connect();
		}
	}
}
