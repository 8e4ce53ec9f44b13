/*
 * Moves the hunter upward every frame at the difficulty-driven vertical speed, and sideways while
 * the left or right arrow is held. Movement stops while the game is Over or Paused, or after the
 * hunter dies. Awake caches the shared singletons and subscribes to GameStateToPlay. It also
 * switches the collider and rigidbody off unless play is already running. The Play handler turns
 * them back on and, when coming from Over, resets the position and the death animation. Hitting a
 * Tile-tagged object kills the hunter, records Hit as the cause, notifies HunterRepresenter, plays
 * a sound and hides the shade.
 */
using UnityEngine;

public class HunterController : MonoBehaviour
{
    #region Cache
    private Rigidbody2D rigidbodyComponent;
    private Collider2D colliderComponent;
    private HunterRepresenter hunterRepresenter;
    private InputProcessor inputProcessor;
    private GameCommon gameCommon;
    private TilesManager tileManager;
    private DifficultyAdjuster difficultyAdjuster;
    private Animator animator;
    private SoundManager soundManager;
    #endregion

    #region UI Element
    [SerializeField]
    private GameObject hunterShade;
    #endregion

    [SerializeField]
    private int hunterIndex;
    public int HunterIndex 
    { 
        get { return hunterIndex; }
        private set { hunterIndex = value; }
    }

    private bool deadFlag;
    /// <summary>
    /// Recomputed on every read from the current position, so it reflects movement since the last
    /// frame.
    /// </summary>
    public bool LinedUpWithTileSet { get { return tileManager.CheckLinedUpWithTileSet(transform.position); } }

    private void Awake()
    {
        rigidbodyComponent = GetComponent<Rigidbody2D>();
        colliderComponent = GetComponent<Collider2D>();
        difficultyAdjuster = DifficultyAdjuster.Current;
        animator = GetComponent<Animator>();
        soundManager = SoundManager.Current;
        inputProcessor = InputProcessor.Current;
        gameCommon = GameCommon.Current;
        hunterRepresenter = HunterRepresenter.Current;
        tileManager = TilesManager.Current;

        // Paired with RemoveListener in OnDestroy so a destroyed hunter never receives the Play
        // event.
        gameCommon.GameStateToPlay.AddListener(gameCommon_GameStateToPlay);

        // A nonzero serialized index is reapplied through SetHunterIndex; zero is left as the
        // default.
        if (hunterIndex != 0)
        {
            SetHunterIndex(hunterIndex);
        }

        // Physics stays off until gameCommon_GameStateToPlay re-enables it when play starts.
        if (gameCommon.CurrentState != GameState.Play)
        {
            disablePhysics();
        }

        UpdateAnimationSpeed();
    }

    private void disablePhysics()
    {
        colliderComponent.enabled = false;
        rigidbodyComponent.Sleep();
    }

    void OnDestroy()
    {
        gameCommon.GameStateToPlay.RemoveListener(gameCommon_GameStateToPlay);
    }
    
    private void gameCommon_GameStateToPlay()
    {
        // Only a restart after Over repositions and revives the hunter; resuming from other states
        // keeps the current position.
        if (gameCommon.PreviousState == GameState.Over)
        {
            transform.position = new Vector3(0f, -3.5f, 0f);

            deadFlag = false;
            animator.SetBool("dead", false);
        }
        animator.SetBool("attack", true);
        enablePhysics();

        hunterShade.SetActive(true);
    }

    private void enablePhysics()
    {
        colliderComponent.enabled = true;
        rigidbodyComponent.WakeUp();
    }

    private void Update()
    {
        // deadFlag halts movement right after a Tile hit, even before the game state changes.
        if (gameCommon.CurrentState == GameState.Over || deadFlag || gameCommon.CurrentState == GameState.Pause) 
        {
            return;
        }

        // For example, with HunterSpeedY at 2 and a 60 fps frame, deltaY is about 0.033 units.
        var deltaY = difficultyAdjuster.HunterSpeedY * Time.deltaTime;
        var deltaX = 0f;
        // Left is checked first, so it wins when both arrows are held.
        if (inputProcessor.HoldingLeftArrow)
        {
            deltaX = -Time.deltaTime * difficultyAdjuster.HunterSpeedX;
        }
        else if (inputProcessor.HoldingRightArrow)
        {
            deltaX = Time.deltaTime * difficultyAdjuster.HunterSpeedX;
        }

        transform.Translate(deltaX, deltaY, 0);
    }

    public void UpdateAnimationSpeed()
    {
        if (animator == null) 
        { 
            return; 
        }
        // For example, HunterSpeedY 2 gives an animator speed of 1.4, so the animation keeps pace
        // with the climb.
        animator.speed = difficultyAdjuster.HunterSpeedY * 0.7f;
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        switch (col.gameObject.tag)
        {
            // Only Tile-tagged collisions have an effect; every other tag is ignored.
            case "Tile":
                GetComponent<Animator>().SetBool("dead", true);
                hunterRepresenter.HunterCollidedWithTile();
                // Stays true until a Play event following Over clears it.
                deadFlag = true;
                gameCommon.OverCause = GameOverCause.Hit;
                soundManager.PlayHitTile();

                hunterShade.SetActive(false);
                break;
            default:
                break;
        }
    }

    public void SetHunterIndex(int index)
    {
        HunterIndex = index;
    }
}
