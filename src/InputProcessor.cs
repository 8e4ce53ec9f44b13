/*
 * Turns a single touch into left or right hold flags during play: a touch at world x above 0 holds
 * right, otherwise left. The flags are cleared and recomputed each Update. The component only runs
 * between entering Play and game over.
 */
using UnityEngine;

public class InputProcessor: MonoBehaviour {

	private InputProcessor () {
		Current = this;
	}

	bool holdingRightArrow;
	public bool HoldingRightArrow {
		get {
			// Reports false outside Play, even if a flag was left set.
			if(GameCommon.Current.CurrentState != GameState.Play) {
				return false;
			}
			return holdingRightArrow;
		}
	}
	bool holdingLeftArrow;
	public bool HoldingLeftArrow {
		get {
			if(GameCommon.Current.CurrentState != GameState.Play) {
				return false;
			}
			return holdingLeftArrow;
		}
	}

	public int TutorialPhase {
		get;
		set;
	}

	public static InputProcessor Current {
		get;
		private set;
	}

	[SerializeField]
	Camera staticCamera;
	GameCommon gameCommon;
	bool tutorialFlag;

	void Awake() {
		gameCommon = GameCommon.Current;
		gameCommon.GameStateToOver.AddListener (gameCommon_GamePlayStateToOver);
		gameCommon.GameStateToPlay.AddListener (gameCommon_GamePlayStateToPlay);
		enabled = false;
	}

	void gameCommon_GamePlayStateToPlay() {
		enabled = true;
		tutorialFlag = gameCommon.TutorialFlag;
		// -1 turns off the tutorial suppression until the tutorial sets a phase.
		TutorialPhase = -1;
	}

	void gameCommon_GamePlayStateToOver() {
		enabled = false;
	}

	void Update () {
		holdingLeftArrow = false;
		holdingRightArrow = false;
		updateTouch ();
		// Tutorial phase 0 allows only left, and phase 1 only right.
		if(tutorialFlag) {
			if(TutorialPhase == 0) {
				holdingRightArrow = false;
			}
			if(TutorialPhase == 1) {
				holdingLeftArrow = false;
			}
		}
	}

	void updateTouch() {
		// No touch, or more than one, holds neither side.
		if(Input.touchCount != 1)
			return;
		if(staticCamera.ScreenToWorldPoint(Input.GetTouch(0).position).x > 0) {
			holdingRightArrow = true;
		} else {
			holdingLeftArrow = true;
		}
	}

	void updateKey() {
		holdingRightArrow = Input.GetKey (KeyCode.RightArrow);
		holdingLeftArrow = Input.GetKey (KeyCode.LeftArrow);
	}
}
