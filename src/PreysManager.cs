/*
 * Creates, pools and removes preys, and spawns the next prey after each catch. Four kinds of prey
 * are loaded from Resources, with two inactive copies of each made up front. createPrey takes a
 * prey from its kind's pool or instantiates a new one. destroyPrey deactivates a prey and returns
 * it to the pool for the kind read from its CustomData. A catch plays a sound and adds a point;
 * outside the tutorial it also flags that a random-kind prey should spawn once the hunter lines up
 * with a tile set. Misses end the game, and starting a game after game over clears all live preys
 * and places the first one again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreysManager : MonoBehaviour
{
    //--------------------------------------------------
    //configuration

    private const int CACHE_SIZE = 2;
    /// <summary>
    /// Pools are indexed by kind 0 to 3, matching the Resources folders.
    /// </summary>
    private const int NUMBER_OF_PREY_KINDS = 4;
    private const int DEFAULT_PREY = 0;

    //--------------------------------------------------

    [SerializeField]
    private HunterRepresenter hunterRepresenter;

    [SerializeField]
    private TilesManager tilesManager;  //used for creating new prey
    [SerializeField]
    private GameCommon gameCommon;

    private PlayerStatusController playerStatus;

    private SoundManager soundManager;

    private DifficultyAdjuster difficultyAdjuster;

    private List<GameObject> preys = new List<GameObject>();

    /// <summary>
    /// One list of inactive preys per kind, filled by loadCache in Awake; that must happen before
    /// any createPrey.
    /// </summary>
    private List<GameObject>[] preyCache = new List<GameObject>[NUMBER_OF_PREY_KINDS];

    /// <summary>
    /// Set by a catch and consumed in Update, so each flag spawns one new prey.
    /// </summary>
    private bool nextPreyFlag;

    private float firstPreyInitialY;
    private float firstPreyInitialYInTutorialMode;
    
    private void Awake()
    {
        soundManager = SoundManager.Current;

        // The first prey starts 1.2 units below the top of the design height, or 5.2 units below
        // it in tutorial mode.
        firstPreyInitialY = ResolutionSetter.DesignHeight / 2f - 1.2f;
        firstPreyInitialYInTutorialMode = ResolutionSetter.DesignHeight / 2f - 5.2f;

        loadCache();

        // The first prey is placed at x 0 without fine-tuning.
        createPrey(new Vector3(0, firstPreyInitialY), DEFAULT_PREY, false);
        
        gameCommon.GameStateToPlay.AddListener(gameCommon_GameStateToPlay);

        difficultyAdjuster = DifficultyAdjuster.Current;
        playerStatus = PlayerStatusController.Current;
    }

    private void gameCommon_GameStateToPlay()
    {
        // Only a start that follows game over resets the preys; other previous states leave them
        // in place.
        if (gameCommon.PreviousState == GameState.Over)
        {
            // Removes from the end by index until the list is empty, instead of iterating over it.
            while (preys.Count > 0)
            {
                destroyPrey(preys.Count - 1);
            }

            if (gameCommon.TutorialFlag)
            {
                createPrey(new Vector3(0, firstPreyInitialYInTutorialMode), DEFAULT_PREY, false);
            }
            else
            {
                createPrey(new Vector3(0, firstPreyInitialY), DEFAULT_PREY, false);
            }

            // Clears any catch still pending from the previous game.
            nextPreyFlag = false;
        }
    }

    private void Update()
    {
        // The spawn waits until the hunter is lined up with a tile set.
        if (nextPreyFlag && hunterRepresenter.Hunter.LinedUpWithTileSet)
        {
            nextPrey();
            nextPreyFlag = false;
        }
    }

    private void nextPrey()
    {
        // Difficulty rises before the distance is read, so the new prey uses the increased
        // distance.
        difficultyAdjuster.IncreaseDifficulty();

        createPrey(new Vector2(0.0f, hunterRepresenter.Hunter.transform.position.y + difficultyAdjuster.NextPreyDistanceToHunter),
            Random.Range(0, NUMBER_OF_PREY_KINDS));
    }

    /// <summary>
    /// fineTuning defaults to true, which lets TilesManager adjust the position; the initial preys
    /// pass false.
    /// </summary>
    private PreyController createPrey(Vector3 position, int index, bool fineTuning = true)
    {
        GameObject result = null;

        //try to get from cache
        if (preyCache[index].Count > 0)
        {
            // Takes the last prey in the pool list.
            result = preyCache[index][preyCache[index].Count - 1];
            preyCache[index].RemoveAt(preyCache[index].Count - 1);
        }
        else
        {
            // Both pooled preys of this kind are out, so a new one is made; destroyPrey pools it too.
            result = Instantiate(Resources.Load<GameObject>(resourcePathForPrey(index)));
            PreyController newCtrl = result.GetComponent<PreyController>();
            newCtrl.PreysManager = this;
            newCtrl.HunterRepresenter = hunterRepresenter;
            newCtrl.TilesManager = tilesManager;
            newCtrl.GameCommon = gameCommon;
        }

        result.SetActive(true);

        if (fineTuning)
        {
            result.transform.position = tilesManager.FineTuningPositionXForPrey(position);
        }
        else
        {
            result.transform.position = position;
        }

        PreyController ctrl = result.GetComponent<PreyController>();

        //put it into list
        preys.Add(result);

        // The reset comes after positioning because it reads the new y as the node height and the
        // new distance for panic.
        ctrl.ResetPrey();

        return ctrl;
    }

    //Never call destroyPrey in a loop of iterating preys!
    private void destroyPrey(int index)
    {
        destroyPrey(preys[index]);
    }

    private void destroyPrey(GameObject prey)
    {
        // The prefab's CustomData Kind decides which pool the prey returns to.
        int index = prey.GetComponent<CustomData>().Kind;
        prey.SetActive(false);
        preyCache[index].Add(prey);
        preys.Remove(prey);
    }

    public void PreyInformDeath(PreyController prey)
    {
        soundManager.PlayCatchPrey();

        if (!gameCommon.TutorialFlag)
        {
            nextPreyFlag = true;
        }

        playerStatus.Score++;
    }

    public void PreyInformOffScreen(PreyController prey)
    {
        destroyPrey(prey.gameObject);
    }

    public void PreyInformOffTarget(PreyController prey)
    {
        // Any miss ends the game with the Miss cause; the prey itself is not removed here.
        GameCommon.Current.OverCause = GameOverCause.Miss;
        GameCommon.Current.CurrentState = GameState.Over;
    }

    private static string resourcePathForPrey(int index)
    {
        // Kind 2 loads "Preys/ga2/entity_000".
        return string.Format("Preys/ga{0}/entity_000", index);
    }

    private void loadCache()
    {
        for (int i = 0; i < NUMBER_OF_PREY_KINDS; i++)
        {
            List<GameObject> pool = new List<GameObject>();

            GameObject prefab = Resources.Load<GameObject>(resourcePathForPrey(i));

            for (int j = 0; j < CACHE_SIZE; j++)
            {
                GameObject obj = Instantiate(prefab);
                obj.SetActive(false);

                PreyController ctrl = obj.GetComponent<PreyController>();
                ctrl.PreysManager = this;
                ctrl.HunterRepresenter = hunterRepresenter;
                ctrl.TilesManager = tilesManager;
                ctrl.GameCommon = gameCommon;

                pool.Add(obj);
            }

            preyCache[i] = pool;
        }
    }
}
