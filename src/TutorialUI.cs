/*
 * Runs tutorial mode as a small state machine driven by GameCommon's state events and per-frame
 * checks. Awake hides the panel and registers handlers. On a switch to Play with TutorialFlag set,
 * the panel is shown and the tutorial starts at MoveLeft with slower hunter speeds. Update then
 * advances through these steps: the hunter moves past -2.5 on x, then past 2.5, then the score
 * rises above 0, then it survives 10.5 seconds of dodging. After that it ends the game as
 * TutorialCompleted, which the Over handler turns into Complete. setState owns all text, hand
 * hints, input phase and analytics for each state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUI : MonoBehaviour {
    

    // Constant
    private const string
        TIP_MOVE_LEFT = "HOLD LEFT",
        TIP_MOVE_RIGHT = "HOLD RIGHT",
        TIP_CATCH = "CATCH THE CHICKEN",
        TIP_DODGE = "DODGE THE OBSTACLES",

        COMMENT_MOVE_LEFT = "WELCOME TO TUTORIAL MODE",
        COMMENT_MOVE_RIGHT = "GOOD",
        COMMENT_CATCH = "GREAT",
        COMMENT_DODGE = "NICE JOB",
        COMMENT_COMPLETE = "EXCELLENT",
        COMMENT_OVER = "GAME OVER!",

        OVER_HIT = "DON'T HIT THE OBSTACLES\nTAP TO RESTART",
        OVER_MISS = "DON'T LET THE CHICKEN ESCAPE\nTAP TO RESTART",
        COMPLETE = "YOU'RE READY\nTAP TO EXIT TUTORIAL";


    /// <summary>
    /// MOVE_DX is the world-unit distance from centre the hunter must pass on each side. DODGE_DT
    /// is the length of the dodge phase in seconds.
    /// </summary>
    private float MOVE_DX = 2.5f, 
                  DODGE_DT = 10.5f;

    // Inspector Parameter
    [SerializeField]
    private HunterRepresenter hunterRepresenter;
    [SerializeField]
    private Text txtTip, txtComment;
    [SerializeField]
    private PlayerStatusController playerStatus;
    [SerializeField]
    private TilesManager tileManager;

    [SerializeField]
    private Image leftHand, rightHand;
    [SerializeField]
    private GameObject midtHand;
    [SerializeField]
    private Image tipPanel;

    // Private Field
    private InputProcessor inputProcessor;
    /// <summary>
    /// Reset to 0 on entering Dodge and increased by frame time only while in Dodge.
    /// </summary>
    private float dodgeTimeCounter;
    private GameCommon gameCommon;
    /// <summary>
    /// Inspector colour of the tip text, captured in Awake so hiding the tip background can restore
    /// it.
    /// </summary>
    private Color txtTipColor;

    // Tutorial state
    private enum TutorialState { MoveLeft, MoveRight, Catch, Dodge, Over, Complete }; // JUST CONTROL INPUT PHASE
    /// <summary>
    /// Assigned at the end of setState, so while setState runs this still holds the previous state.
    /// </summary>
    private TutorialState tutorialState;

    /// <summary>
    /// Awake still runs to the end after hiding the panel, so the handlers are registered even
    /// though Update stays off until the panel is shown.
    /// </summary>
    void Awake() {
        // reset tutorialUI
        gameObject.SetActive(false);

        gameCommon = GameCommon.Current;
        inputProcessor = InputProcessor.Current;

        txtTipColor = txtTip.color;

        gameCommon.GameStateToPlay.AddListener(gameCommon_GameStateToPlay);
        gameCommon.GameStateToOver.AddListener(gameCommon_GameStateToOver);
        gameCommon.GameStateToPause.AddListener(gameCommon_gameStateToPause);
    }

   

    //================================================================================
    //                      GameCommon EventHandler
    //================================================================================

    private void gameCommon_GameStateToPlay() {        
        // Only acts in tutorial mode; every switch to Play restarts at MoveLeft, including a
        // restart after Over or a return from pause. Hunter Y speed is 6.5 with no hunter–prey
        // speed difference; Catch raises these to 8 and 3.
        if (gameCommon.TutorialFlag) {
            // show tutorialUI
            gameObject.SetActive(true);

            setState(TutorialState.MoveLeft);           

            // Set Hunter Speed
            DifficultyAdjuster.Current.SetHunterSpeedY(6.5f);
            DifficultyAdjuster.Current.SetHunterPreySpeedDifference(0.0f);
        }
    }

    private void gameCommon_GameStateToOver() {
        // Any cause other than TutorialCompleted shows the failure screen.
        if (gameCommon.OverCause == GameOverCause.TutorialCompleted) {
            setState(TutorialState.Complete);
        }
        else {
            setState(TutorialState.Over);
        }
    }

    private void gameCommon_gameStateToPause() {
        // Hiding the panel also stops Update; it is shown again only by the next switch to Play in
        // tutorial mode.
        gameObject.SetActive(false);
    }

    //================================================================================
    //                      Update
    //================================================================================

    void Update() {

        switch (tutorialState) {
            case TutorialState.MoveLeft:
                // The positions are world x against ±2.5, so the hunter must clearly cross to that
                // side of centre.
                if (hunterRepresenter.Hunter.transform.position.x < -MOVE_DX) {
                    SoundManager.Current.PlayPassTutorialPartially();
                    setState(TutorialState.MoveRight);
                }
                break;

            case TutorialState.MoveRight:
                if (hunterRepresenter.Hunter.transform.position.x > MOVE_DX) {
                    SoundManager.Current.PlayPassTutorialPartially();
                    setState(TutorialState.Catch);
                }
                break;

            case TutorialState.Catch:
                // The first catch raises the score above 0.
                if (playerStatus.Score > 0) {
                    setState(TutorialState.Dodge);
                }
                break;

            case TutorialState.Dodge:

                // At 60 frames per second, 10.5 seconds is about 630 frames before the tutorial
                // ends.
                dodgeTimeCounter += Time.deltaTime;
                if (dodgeTimeCounter >= DODGE_DT) {

                    // lead to complete and will setState(complete) in gameCommon.
                    gameCommon.OverCause = GameOverCause.TutorialCompleted;
                    gameCommon.CurrentState = GameState.Over;
                }
                break;
            case TutorialState.Over:
                // Only a single-finger touch in its Began phase counts, so a held finger or a
                // two-finger touch does nothing.
                if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began) {

                    // restart tutorial
                    gameCommon.CurrentState = GameState.Play;
                }
                break;
            case TutorialState.Complete:
                if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began) {

                    // Leaves the tutorial by loading the first scene in the build order.
                    Application.LoadLevel(0);
                }
                break;
        }
    }

    //================================================================================
    //                      Private Methods
    //================================================================================


    private void setState(TutorialState state) {

        switch (state) {

            case TutorialState.MoveLeft:
                txtTip.text = TIP_MOVE_LEFT;
                txtComment.text = COMMENT_MOVE_LEFT;
                showHand(left : true, right : false, mid : false);
                // Clears the tip background that Over or Complete may have left on after a
                // restart; MoveRight leaves it as MoveLeft set it.
                showTipTextBackground(false);

                // Input links to move left
                inputProcessor.TutorialPhase = 0;
                break;

            case TutorialState.MoveRight:                
                txtComment.text = COMMENT_MOVE_RIGHT;
                txtTip.text = TIP_MOVE_RIGHT;

                showHand(left: false, right: true, mid: false);

                // Input links to MOVE right
                inputProcessor.TutorialPhase = 1;
                break;

            case TutorialState.Catch:
                txtTip.text = TIP_CATCH;
                txtComment.text = COMMENT_CATCH;

                // Change hunter and prey speeds, y and dif respectively
                DifficultyAdjuster.Current.SetHunterSpeedY(8.0f);
                // The catch phase makes the hunter faster and sets the hunter–prey speed
                // difference to 3.
                DifficultyAdjuster.Current.SetHunterPreySpeedDifference(3.0f);

                showHand(left: false, right: false, mid: false);

                // You can move everywhere and do something for preye to eat
                inputProcessor.TutorialPhase = -1; // disable input in tutorial phase
                break;

            case TutorialState.Dodge:
                txtTip.text = TIP_DODGE;
                txtComment.text = COMMENT_DODGE;

                // Add more ground
                tileManager.NextTileSet();

                dodgeTimeCounter = 0;

                // Block all input
                inputProcessor.TutorialPhase = -1;
                showHand(left: false, right: false, mid: false);

                break;

            case TutorialState.Over:
                // Causes other than Miss and Hit leave the previous tip text in place.
                switch (gameCommon.OverCause) {
                    case GameOverCause.Miss:
                        txtTip.text = OVER_MISS;
                        break;
                    case GameOverCause.Hit:
                        txtTip.text = OVER_HIT;
                        break;
                }
                txtComment.text = COMMENT_OVER;
                showHand(left: false, right: false, mid: true);
                showTipTextBackground(true);

                // Analytics report failures only until the tutorial has been passed once.
                if (!gameCommon.PassedTutorial) {
                    MyAnalytics.sendEventFailTutorial(gameCommon.OverCause.ToString());
                }
                break;
            case TutorialState.Complete:
                txtTip.text = COMPLETE;
                txtComment.text = COMMENT_COMPLETE;
                showHand(left: false, right: false, mid: true);
                showTipTextBackground(true);

                if (!gameCommon.PassedTutorial) {
                    // The event is sent before SetPassedTutorial, so a pass is reported at most
                    // once.
                    MyAnalytics.sendEventPassTutorial();
                    gameCommon.SetPassedTutorial();
                }
                break;
        }
        tutorialState = state;
    }

    //=================================================================================
    //                      Event Handler
    //=================================================================================

    public void ExitTutorial_Click() {

        // Analytics
        if (!gameCommon.PassedTutorial) {
            MyAnalytics.sendEventSkipTutorial();
        }

        // Exiting always marks the tutorial as passed, even partway through, then returns to the
        // first scene.
        gameCommon.SetPassedTutorial();
        Application.LoadLevel(0);
    }

    //================================================================================
    //                      Private Method
    //================================================================================

    private void showHand(bool left, bool right, bool mid = false) {
        // mid hides both side hands (alpha 0). Otherwise the named hand is fully opaque and the
        // other shows at half alpha. For example, MoveLeft gives left 1.0 and right 0.5.
        float lAlpha = mid ? 0.0f : left ? 1.0f : 0.5f;
        float rAlpha = mid ? 0.0f : right ? 1.0f : 0.5f;

        // Both hands use the same tint; only alpha changes.
        leftHand.color = new Color(1.0f, 0.390625f, 0.078125f, lAlpha);
        rightHand.color = new Color(1.0f, 0.390625f, 0.078125f, rAlpha);

        // The middle hand appears only on the Over and Complete screens, which wait for a tap.
        midtHand.SetActive(mid);
    }

    private void showTipTextBackground(bool show) {

        if (show) {
            // Shown: panel fully opaque white and tip text white. Hidden: panel fully transparent
            // and tip text back to its Inspector colour.
            tipPanel.color = new Color(255/255.0f, 255/255.0f, 255/255.0f, 255/255.0f);
            txtTip.color = Color.white;
        } else {
            tipPanel.color = new Color(0/255.0f, 0/255.0f, 0/255.0f, 0/255.0f);
            txtTip.color = txtTipColor;
        }
    }
}
