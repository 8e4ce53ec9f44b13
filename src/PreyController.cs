/*
 * Drives one prey: its panic animation near the hunter, its movement along a queue of path nodes,
 * and its death when the hunter touches it. TilesManager supplies nodes through addNode. Each
 * frame the prey moves up at the difficulty's vertical speed and steps sideways toward the first
 * node, dropping the node once above it. Outside the tutorial it checks each frame whether it has
 * fallen behind the hunter or below the screen, and reports this to PreysManager, which ends the
 * game or pools the prey. PreysManager sets the four manager properties before use, and ResetPrey
 * returns a pooled prey to its starting state.
 */
using UnityEngine;
using System.Collections.Generic;

public enum PreyState
{
    Normal,
    Panic,
    Dead
}

public class PreyController : MonoBehaviour
{
    //---------------------------------------------
    //Behaviour parameters
    private const float SEARCHING_RANGE = 6f;

    //--------------------------------------------

    public PreysManager PreysManager { get; set; }

    public HunterRepresenter HunterRepresenter { get; set; }

    public TilesManager TilesManager { get; set; }

    public GameCommon GameCommon { get; set; }

    private List<Vector2> nodes = new List<Vector2>();

    /// <summary>
    /// With no queued nodes this is the current y; otherwise it is the y of the most recently added
    /// node.
    /// </summary>
    public float NodeMaxY
    {
        get
        {
            if (nodes.Count == 0)
            {
                return transform.position.y;
            }

            return nodeMaxY;
        }
        private set
        {
            nodeMaxY = value;
        }
    }
    private float nodeMaxY;

    private PreyState state;

    [SerializeField]
    private GameObject preyShade;

    private DifficultyAdjuster difficultyAdjuster;

    /// <summary>
    /// Set once the prey first falls 4 units below the hunter. It stops a second report and keeps
    /// the prey from entering panic.
    /// </summary>
    private bool offTarget = false;

    private Animator animator;

    public void Awake()
    {
        difficultyAdjuster = DifficultyAdjuster.Current;

        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        // Over and Pause freeze the prey; Tutorial skips every check and only moves it straight
        // up.
        if (GameCommon.CurrentState == GameState.Over ||
            GameCommon.CurrentState == GameState.Pause)
        {
            return;
        }

        if (GameCommon.CurrentState == GameState.Tutorial)
        {
            updatePosition();
            return;
        }

        //test if this preys is off target
        if (!offTarget && state != PreyState.Dead)
        {
            // With the hunter at y 10, a prey below 6 is reported as a miss, once.
            if (transform.position.y <
                HunterRepresenter.Hunter.transform.position.y - 4f)
            {
                offTarget = true;
                PreysManager.PreyInformOffTarget(this);
            }
        }

        //test if this preys is off the screen

        if (transform.position.y <
            Camera.main.transform.position.y - (ResolutionSetter.DesignHeight / 2f) - 3f)
        {
            // More than 3 units below the screen bottom, a live prey still counts as a miss, while
            // a dead one goes back to the pool.
            if (state != PreyState.Dead)
            {
                PreysManager.PreyInformOffTarget(this);
            }
            else
            {
                PreysManager.PreyInformOffScreen(this);
            }
        }

        // Dead preys are still checked for leaving the screen, but they no longer panic or move.
        if (state == PreyState.Dead)
        {
            return;
        }

        updatePanicState();

        updatePosition();
    }

    private void updatePanicState()
    {
        float distance = Vector2.Distance(HunterRepresenter.Hunter.transform.position, transform.position);

        //set panic state
        if (distance <= SEARCHING_RANGE)
        {
            // Entering panic is blocked once the prey is off target, but leaving panic is not.
            if (state != PreyState.Panic && !offTarget)
            {
                state = PreyState.Panic;
                animator.SetBool("panic", true);
                updateAnimationSpeed();
            }
        }
        else
        {
            if (state == PreyState.Panic)
            {
                state = PreyState.Normal;

                animator.SetBool("panic", false);
                updateAnimationSpeed();
            }
        }
    }

    private void updatePosition()
    {
        if (GameCommon.CurrentState == GameState.Tutorial)
        {
            transform.Translate(0, difficultyAdjuster.PreySpeedY * Time.deltaTime, 0);
            return;
        }

        if (nodes.Count == 0)
        {
            //reason of (fine-tune && add-node): important for difficulty!
            //when a prey is created by reset, we do fine-tune, then it gets its own node
            //otherwise we just add node and wait another frame to get the node AFTER we move it one step
            //create+finetune+addnode: move + move + move + move + [stop] + move
            //create+addnode: addnode + [stop] + move + move + move + move
            TilesManager.AddNodeToPrey(this);

            //if still no node for this prey, just go down
            if (nodes.Count == 0)
            {
                // Fallback when TilesManager gave no node: the prey moves straight up.
                transform.Translate(0, difficultyAdjuster.PreySpeedY * Time.deltaTime, 0);
                return;
            }
        }

        // Only the first node steers, and x is clamped so it never overshoots that node's x.
        Vector2 nextTarget = nodes[0];
        float speedY = difficultyAdjuster.PreySpeedY;
        float speedX = difficultyAdjuster.PreySpeedX;

        Vector3 newPosition = transform.position;
        newPosition.y += speedY * Time.deltaTime;

        // At x 2.0 with the node at 1.5, speedX 3 and a frame time of 0.2, x steps to 1.4 and is
        // then clamped to 1.5.
        if (newPosition.x > nextTarget.x)
        {
            newPosition.x -= speedX * Time.deltaTime;

            if (newPosition.x < nextTarget.x)
            {
                newPosition.x = nextTarget.x;
            }
        }
        else if (newPosition.x < nextTarget.x)
        {
            newPosition.x += speedX * Time.deltaTime;

            if (newPosition.x > nextTarget.x)
            {
                newPosition.x = nextTarget.x;
            }
        }

        transform.position = newPosition;

        // The node is dropped once the prey is above it, even if x has not yet reached it.
        if (newPosition.y > nextTarget.y)
        {
            nodes.RemoveAt(0);
        }
    }

    /// <summary>
    /// The animation runs at 70% of the vertical speed normally and at 100% in panic.
    /// </summary>
    private void updateAnimationSpeed()
    {
        if (state != PreyState.Panic)
        {
            animator.speed = difficultyAdjuster.PreySpeedY * 0.7f;
        }
        else
        {
            animator.speed = difficultyAdjuster.PreySpeedY * 1.0f;
        }
    }

    /// <summary>
    /// Appends to the queue and records this node's y as NodeMaxY.
    /// </summary>
    public void addNode(Vector2 node)
    {
        nodes.Add(node);

        NodeMaxY = node.y;
    }

    /// <summary>
    /// A hunter hit marks the prey dead and informs the manager, then turns off its collider and
    /// shade and plays its particles, so it cannot be caught twice.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Hunter")
        {
            state = PreyState.Dead;

            PreysManager.PreyInformDeath(this);

            GetComponent<Animator>().SetBool("dead", true);

            //disable self collider
            GetComponent<Collider2D>().enabled = false;

            //disable shade
            preyShade.SetActive(false);

            //and play particle
            GetComponent<ParticleSystem>().Play();
        }
    }

    /// <summary>
    /// Called on every prey that PreysManager hands out. Clearing the nodes makes the prey ask
    /// TilesManager for new ones on its next update.
    /// </summary>
    public void ResetPrey()
    {
        nodes.Clear();
        nodeMaxY = transform.position.y;

        state = PreyState.Normal;
        offTarget = false;

        //enable collider
        GetComponent<Collider2D>().enabled = true;
        GetComponent<Animator>().SetBool("dead", false);
        //enable shade
        preyShade.SetActive(true);

        // Recomputes panic from the current distance, so a reused prey does not keep its previous
        // animation state.
        updatePanicState();
        updateAnimationSpeed();
    }
}
