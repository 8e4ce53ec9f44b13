using UnityEngine;

public enum GameState {
	Wait, Play, Over, Pause, Tutorial
}

public class GameCommon : MonoBehaviour {

	public UnityEngine.Events.UnityEvent GameStateToPlay = new UnityEngine.Events.UnityEvent();
	public UnityEngine.Events.UnityEvent GameStateToOver = new UnityEngine.Events.UnityEvent();
	public UnityEngine.Events.UnityEvent GameStateToPause = new UnityEngine.Events.UnityEvent();

	GameCommon ()
	{
		Current = this;
		PreviousState = GameState.Wait;
		MapIndex = 1;
	}

	public int MapIndex {
		get;
		set;
	}

	const string KEY_PASSED_TUTORIAL = "passedTutorial";
	int passedTutorial;
	public bool PassedTutorial {
		get {
			return passedTutorial != 0;
		}
	}
	
	public static GameCommon Current { get; private set; }

	GameState currentState;
	public GameState CurrentState {
		get { return currentState; }
		set {
			PreviousState = currentState;
			currentState = value;

			switch (value) {
			 case GameState.Wait :
				break;
			 case GameState.Play :
				if (passedTutorial == 0) {
					TutorialFlag = true;
				}

				GameStateToPlay.Invoke ();
                    break;
			 case GameState.Over :
				GameStateToOver.Invoke ();
				break;
			 case GameState.Pause :
				GameStateToPause.Invoke ();
				break;
			}
		}
	}
	public GameState PreviousState {
		get;
		private set;
	}

	public bool TutorialFlag { get; set; }

	public GameOverCause OverCause { get; set; }

	void Awake ()
	{
		passedTutorial = PlayerPrefs.GetInt (KEY_PASSED_TUTORIAL, 0);
	}

	public void SetPassedTutorial ()
	{
		passedTutorial = 1;
		PlayerPrefs.SetInt (KEY_PASSED_TUTORIAL, 1);	
		PlayerPrefs.Save ();
	}

#if UNITY_ANDROID
	void OnApplicationFocus(bool focusStatus) {
		if (!focusStatus && currentState == GameState.Play) {
			CurrentState = GameState.Pause;
		}
	}
#endif
}
