/*
 * Runs the game-over panel. It is hidden and moved to EFFECT_DY at start, then slides in when
 * GameCommon reports game over outside the tutorial, after the miss popup when the cause is Miss.
 * Showing it fills in the score and high score, announces how many hunters the score unlocks,
 * applies those unlocks through HunterRepresenter and sets the medal. Replay slides it away again,
 * and the FinishMoving handler deactivates it once play has resumed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OverUI : MonoBehaviour {

	const string TEXT_UNLOCK = "{0} NEW DOGS\nUNLOCKED";

	const float EFFECT_DY = 1280;

	public const string TEXT_SHARE_SCORE = "I've got {0} score! #DogAndChiken - http://url.pelvetro.com/dog-and-chicken";

	[SerializeField]
	Text txtHighScore;
	[SerializeField]
	Text txtScore;
	[SerializeField]
	MedalsController medal;
	[SerializeField]
	HunterRepresenter hunterRepresenter;
	[SerializeField]
    Text txtUnlock;
    [SerializeField]
    TranslateY translateY;
	[SerializeField]
	PopupMiss popupMiss;

    PlayerStatusController playerStatus;

	void Awake() {
		gameObject.SetActive(false);
        // Deactivates only after a slide that ends in Play, so the slide in on game over leaves
        // the panel visible.
        translateY.FinishMoving += () => {
            if(GameCommon.Current.CurrentState == GameState.Play) {
                gameObject.SetActive(false);
            }
        };
        GameCommon.Current.GameStateToOver.AddListener(Current_GameStateToOver);
        playerStatus = PlayerStatusController.Current;
        translateY.MoveToY(EFFECT_DY, true);
	}

	void Current_GameStateToOver() {
		if(GameCommon.Current.TutorialFlag) {
			return;
		}
        gameObject.SetActive (true);
		if(GameCommon.Current.OverCause == GameOverCause.Miss) {
			popupMiss.StartShowingPopup(showGameOver);
		} else {
			showGameOver();
		}
        MyAnalytics.sendEventGameOver(GameCommon.Current.OverCause.ToString());
    }

	void showGameOver() {
        translateY.MoveToY(0, false);
        txtScore.text = playerStatus.Score.ToString();
        txtHighScore.text = playerStatus.HighScore.ToString();
        // Counted before UnlockHuntersByScore, because afterwards those slots are already playable
        // and the count would be 0.
        int numberOfHunterUnlocked = hunterRepresenter.NumberOfHuntersWillBeUnlocked(playerStatus.Score);
        if (numberOfHunterUnlocked > 0) {
			txtUnlock.text = string.Format (TEXT_UNLOCK, numberOfHunterUnlocked);
			txtUnlock.gameObject.SetActive(true);
		} else {
			txtUnlock.gameObject.SetActive(false);
		}
		hunterRepresenter.UnlockHuntersByScore (playerStatus.Score);
		// The medal index is the highest playable slot after the unlocks.
		medal.SetMedal(hunterRepresenter.GetMedalIndex());
	}

	void Start() {

	}
	
	void Update() {
	
	}

	public void Play_Click() {
		// Replays never run as tutorial; the panel slides away and FinishMoving then hides it.
		GameCommon.Current.TutorialFlag = false;
        GameCommon.Current.CurrentState = GameState.Play;
        translateY.MoveToY(EFFECT_DY, false);
        MyAnalytics.sendEventClickReplay();
	}
	
	public void Home_Click() {
        Application.LoadLevel("GameScene");
	}

    public void LeaderBoard_Click() {
        gameObject.GetComponent<MyGameCenter>().ShowLeaderboard();
    }

    public void Achievements_Click() {
        gameObject.GetComponent<MyGameCenter>().ShowAchievements ();
    }

    public void ShareScore_Click() {
		StartCoroutine (shareScore_Click ());
	}

	IEnumerator shareScore_Click() {
		// Waits for the frame to finish rendering, so ReadPixels captures the whole screen as
		// shown.
		yield return new WaitForEndOfFrame();
		int screenHeight = Screen.height;
		int screenWidth = Screen.width;
		Texture2D textureScreenShot = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
		textureScreenShot.ReadPixels( new Rect(0, 0, screenWidth, screenHeight), 0, 0);
		textureScreenShot.Apply ();
		string shareString = string.Format (TEXT_SHARE_SCORE, playerStatus.Score);
		AndroidSocialGate.StartShareIntent ("Dog and Chicken", shareString, textureScreenShot, string.Empty);
		DestroyObject (textureScreenShot);
    }
}
