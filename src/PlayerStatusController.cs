/*
 * Tracks the score and high score during a game, shows the score text and the pause panel, and
 * unlocks hunter achievements as the score reaches each target. Setting Score raises the high
 * score if needed. When the score equals the next hunter's point cost, the setter completes that
 * achievement and moves the target to the following hunter. Entering Play resets the score and
 * picks a target, and game over saves any new high score and submits it to MyGameCenter.
 */
using UnityEngine;

public class PlayerStatusController : MonoBehaviour {

    public static PlayerStatusController Current { get; set; }

    private PlayerStatusController()
    {
        Current = this;
    }

    public const string HighScoreKey = "highScore";

    [SerializeField]
    private UnityEngine.UI.Text txtScore;
    [SerializeField]
    private GameObject panelPause;
    [SerializeField]
    private PanelResumeController panelResumeController;

    private MyGameCenter myGameCenter;

    /// <summary>
    /// 99999 means no target; getNextTargetHunter and the Score setter replace it.
    /// </summary>
    private int nextHunterScore = 99999;
    private int nextHunterIndex = 0;

    public int HighScore { get; private set; }

    private bool newHighScoreFlag = false;
    public int Score
    {
        get
        {
            return score;
        }

        set
        {
            score = value;

            // Strictly greater, so tying the high score does not set the flag.
            if (score > HighScore)
            {
                HighScore = score;
                newHighScoreFlag = true;
            }

            txtScore.text = score.ToString();
			// An equality test is enough because PreysManager raises the score by one per catch,
			// so every value is passed through.
			if (score == nextHunterScore)
			{
                myGameCenter.CompleteAchievement(nextHunterIndex);
				// Index 9 is the last hunter: at index 3 the target moves to index 4's cost, while
				// at 9 no further target is left.
				if(nextHunterIndex <9) {
					nextHunterIndex ++;
                    nextHunterScore = HunterRepresenter.Current.GetHunterPointCost(nextHunterIndex);
				}
                else
                {
                    // there is no next target any more
                    nextHunterScore = 99999;
                }

                Debug.Log("unlocked new dog");
			}
        }
    }
    private int score;

    private void Awake()
    {
        // Starts hidden; entering Play shows it and game over hides it again.
        gameObject.SetActive(false);

        GameCommon gameCommon = GameCommon.Current;
        gameCommon.GameStateToPlay.AddListener(gameCommon_GameStateToPlay);
        gameCommon.GameStateToOver.AddListener(gameCommon_GameStateToOver);
        gameCommon.GameStateToPause.AddListener(gameCommon_GameStateToPause);

        panelPause.SetActive(false);

        HighScore = PlayerPrefs.GetInt(HighScoreKey, 0);

        //load GameCenter components
        myGameCenter = GetComponent<MyGameCenter>();
    }

    private void gameCommon_GameStateToPause()
    {
        panelPause.SetActive(true);
    }

    private void gameCommon_GameStateToPlay()
    {
        gameObject.SetActive(true);

        panelPause.SetActive(false);

        // Reset through the setter, so the score text shows 0 as well.
        Score = 0;

        //reset high score flag
        newHighScoreFlag = false;

        //find the last dog on sale and update nextHunterScore and nextHunterIndex
        getNextTargetHunter();
    }

    private void gameCommon_GameStateToOver()
    {
        gameObject.SetActive(false);

        //send the new high score to GameCenter and save it
        if (newHighScoreFlag)
        {
            GetComponent<MyGameCenter>().SendScore(Score);
            PlayerPrefs.SetInt(HighScoreKey, HighScore);
            PlayerPrefs.Save();
        }
    }

    public void ButtonPlay_Click()
    {
        panelPause.SetActive(false);
        panelResumeController.StartCounter();
    }

    private void getNextTargetHunter()
    {
        // Keeps the last on-sale hunter among 1 to 9, since later matches overwrite earlier ones.
        // If none is on sale, the target stays 99999 and the index keeps its old value.
        nextHunterScore = 99999;
        // at least achieve dog 2
        for (int i = 1; i < 10; i++)
        {
            if (HunterRepresenter.Current.GetHunterAvailability(i)
                == HunterAvailability.OnSale)
            {
                nextHunterScore = HunterRepresenter.Current.GetHunterPointCost(i);
                nextHunterIndex = i;
            }
        }
    }
}
