using UnityEngine;
using System.Collections.Generic;

public class TilesManager : MonoBehaviour {

    // Data Type
    public struct TileSet {
        /// <summary>
        /// Value type: tileSets[i] yields a copy, so field changes must be written back, though the
        /// Tiles list itself is shared. tileSets is kept in ascending y order.
        /// </summary>
        public float y;

        // 0: right, 1: left, 2: middle
        public int TileStatePattern { get; set; }
        /// <summary>
        /// Four lanes from left to right; true means a tile occupies that lane.
        /// </summary>
        public bool[] TileState;
        /// <summary>
        /// Also the second cache index; fake sets use -1 and hold no tiles.
        /// </summary>
        public int TileBreed { get; set; } // breed 0: all, breed 1: at least two
        public List<GameObject> Tiles;

        public int MapIndex { get; set; }
    }


    // Constant
    private const int TILE_BREEDS = 2;
    /// <summary>
    /// Six pooled tiles per map and breed; a real set takes two, so a fourth live set of one map
    /// and breed throws.
    /// </summary>
    private const int TILE_CACHE_SIZE = 6;

    private const int TILE_BREED_FAKE = -1;
    private const int TILESET_PATTERN_RIGHT = 0;
    private const int TILESET_PATTERN_LEFT = 1;
    private const int TILESET_PATTERN_MIDDLE = 2;
    private const int TILESET_PATTERN_FAKE = -1;
            
    private const string TILE_PATH = "Maps/Tile_{0}_{1}"; // {0} for background type, {1} for tile breed

    // Inspector Parameter
    [SerializeField]
    private Camera camera;
    [SerializeField]
    private PreysManager preysManager;

    // private Fields
    private BackgroundController backgroundController;
    private HunterRepresenter hunterRepresenter;
    private GameCommon gameCommon;

    private List<TileSet> tileSets = new List<TileSet>();
    private List<GameObject>[,] tileCache;

    // Frame skipper
    private int frameSkipper = 0;

    private TilesManager() {
        TilesManager.Current = this;
    }

    public static TilesManager Current { get; private set; }

    void Awake() {
        gameCommon = GameCommon.Current;
        backgroundController = BackgroundController.Current;
        hunterRepresenter = HunterRepresenter.Current;

        gameCommon.GameStateToPlay.AddListener(gameCommon_GameStateToPlay);
        loadCache();
    }

    //===============================================================================
    //                      GameCommon Event Handler
    //===============================================================================

    private void gameCommon_GameStateToPlay() {
        // Only a restart after Over clears the rows; other transitions keep the existing ones.
        switch (gameCommon.PreviousState) {
            case GameState.Wait:
                break;

            case GameState.Play:
                break;

            case GameState.Over:
                resetTileSets();
                frameSkipper = 0;
                break;
        }
    }

    private void resetTileSets() {
        // Removing from the end avoids shifting; each removal returns its tiles to the cache.
        while (tileSets.Count != 0) {
            destroyTileSet(tileSets.Count - 1);
        }
    }

    void Update() {
        updateTileSet();
    }

    //==============================================================================
    //                              Update
    //==============================================================================

    private void updateTileSet() {
        // First check game state.
        if (GameCommon.Current.CurrentState != GameState.Play) {
            return;
        }

        // Skip frame in first few second. Avoid frame rate too low.
        if (frameSkipper < 3) {
            frameSkipper++;
            return;
        }

        // Remember to set tutorialFlag in game manager
        if (tileSets.Count == 0) {
            // In tutorial mode the first row is not spawned here; TutorialUI calls NextTileSet
            // when the dodge step starts.
            if (gameCommon.TutorialFlag) {
                return;
            }

            NextTileSet();
            // NextTileSet adds no row where the background gives -2; the next frame tries again.
            if (tileSets.Count == 0) {
                return;
            }
        }

        // check leaving tilemanager (at bottom)
        if (tileSets[0].y < this.camera.transform.position.y - ResolutionSetter.DesignHeight / 2 - 2) {
            // Recycles at most one row per frame, once it is more than 2 units below the screen's
            // bottom edge.
            destroyTileSet(0);
        }

        // check enter tilemanager (at top)
        if (tileSets.Count > 0 && tileSets[tileSets.Count - 1].y < this.camera.transform.position.y + ResolutionSetter.DesignHeight / 2) {
            // At most one new row per frame, added while the top row is below the screen's top
            // edge.
            NextTileSet();
        }
    }

    public void NextTileSet() {

        // Y for tileSet creation
        float y;
        if (tileSets.Count == 0) {
            // The first row appears 6 units above the top edge; each later one 8 units above the
            // previous row.
            y = this.camera.transform.position.y + ResolutionSetter.DesignHeight / 2 + 6;
        } else {
            y = tileSets[tileSets.Count - 1].y + DifficultyAdjuster.TileSetSpacing;
        }

        // -2 spawns nothing; -1 spawns a fake row with no tiles.
        int mapIndex = backgroundController.GetMapIndex(y);       
        if (mapIndex == -2) {
            return;
        }

        tileSets.Add(createTileSet(y, mapIndex));
    }

    private void destroyTileSet(int index) {
        // Tiles go back into the cache matching the row's map and breed. A fake row has no tiles,
        // so its -1 indices are never used.
        int breed = tileSets[index].TileBreed;
        int mapIndex = tileSets[index].MapIndex;

        for (int i = 0; i < tileSets[index].Tiles.Count; ++i) {
            tileCache[mapIndex, breed].Add(tileSets[index].Tiles[i]);
            tileSets[index].Tiles[i].SetActive(false);
        }
        tileSets.RemoveAt(index);
    }

    //===============================================================================
    //                      Create factory method
    //===============================================================================

    private TileSet createTileSet(float y, int mapIndex) {
        if (mapIndex == -1) {
            return createFakeTileSet(y);
        }

        return createRealTileSet(y, mapIndex);
    }

    private TileSet createRealTileSet(float y, int mapIndex) {
        TileSet tileSet = new TileSet();
        tileSet.y = y;

        #region decide tile breed
        // default value
        int tileBreed = 0; // tile breed 0: all, breed 1: at least two

        // Integer Random.Range excludes the max: 35 of 99 values reroll, then breed is 0 or 1, so
        // breed 1 comes up about 18% of the time.
        if (Random.Range(0, 99) < 35) {
            tileBreed = Random.Range(0, TILE_BREEDS);
        }
        tileSet.TileBreed = tileBreed;
        #endregion

        tileSet.MapIndex = mapIndex;

        #region decide all tiles pattern
        // default value
        int tileStatePattern = TILESET_PATTERN_RIGHT; // 0: right, 1: left, 2: middle

        if (tileSets.Count == 0) {
            if (gameCommon.TutorialFlag) {
                tileStatePattern = TILESET_PATTERN_MIDDLE;
            } else {
                // Values run 0 to 88: 29 give left, 30 middle, 30 right.
                int randomValue = Random.Range(0, 89);

                // init, about one third each of left, middle and right
                tileStatePattern = (randomValue < 29) ? TILESET_PATTERN_LEFT :
                                   (randomValue < 59) ? TILESET_PATTERN_MIDDLE : TILESET_PATTERN_RIGHT;
            }

        } else {
            // decide next pattern randomly
            // no  more than 2 series
            // no more than 3 middle separate

            TileSet prevTileSet = tileSets[tileSets.Count - 1];
            int prevTileSetPattern = prevTileSet.TileStatePattern;
            int randomValue = Random.Range(0, 89);

            // 59 of 89 values pick the opposite side, about two thirds; the rest pick middle. A
            // fake previous row matches no case and leaves right.
            switch (prevTileSetPattern) {
                case TILESET_PATTERN_LEFT:
                    // middle 1/3, right 2/3
                    tileStatePattern = (randomValue < 59) ? TILESET_PATTERN_RIGHT : TILESET_PATTERN_MIDDLE;
                    break;

                case TILESET_PATTERN_RIGHT:
                    // middle 1/3, left 2/3
                    tileStatePattern = (randomValue < 59) ? TILESET_PATTERN_LEFT : TILESET_PATTERN_MIDDLE;
                    break;

                // Middle never follows middle. With one row, 44 of 89 values pick right. With
                // more, 1 - pattern swaps left (1) and right (0); a fake row (-1) there gives 2,
                // middle.
                case TILESET_PATTERN_MIDDLE:
                    // middle 0%, left and right only
                    if (tileSets.Count == 1) {
                        // tileSets only has one, second LESS GOOOD
                        // left 50% right 50%
                        tileStatePattern = (randomValue < 44) ? TILESET_PATTERN_RIGHT : TILESET_PATTERN_LEFT;
                    } else {
                        // tileSet has at least two tileSets, better logic
                        int prevPrevTileSetPattern = tileSets[tileSets.Count - 2].TileStatePattern;

                        // if prevPrevTileSetPattern is LEFT,   next is then RIGHT
                        // if prevPrevTileSetPattern is RIGHT,  next is then LEFT
                        tileStatePattern = 1 - prevPrevTileSetPattern;
                    }
                    break;
            }
        }

        switch (tileStatePattern) {
            case TILESET_PATTERN_LEFT:
                tileSet.TileState = new bool[] { true, false, true, false };
                break;

            case TILESET_PATTERN_RIGHT:
                tileSet.TileState = new bool[] { false, true, false, true };
                break;

            case TILESET_PATTERN_MIDDLE:
                tileSet.TileState = new bool[] { false, true, true, false };
                break;
        }

        tileSet.TileStatePattern = tileStatePattern;

        #endregion

        #region setting tile stat
        // Starts half a lane outside the left edge and steps 1.92 before use, giving lane centres
        // -2.88, -0.96, 0.96 and 2.88.
        float x = (-ResolutionSetter.DesignWidth - 1.92f) / 2;
        tileSet.Tiles = new List<GameObject>();
        for (int i = 0; i < 4; i++) {
            x += 1.92f;
            if (!tileSet.TileState[i]) {
                continue;
            }

            // Throws when the cache for this map and breed is empty.
            GameObject tile = createTile(mapIndex, tileBreed);

            tile.transform.position = new Vector3(x, y);
            tileSet.Tiles.Add(tile);
        }
        #endregion

        return tileSet;
    }

    private TileSet createFakeTileSet(float y) {

        TileSet tileSet = new TileSet();
        tileSet.y = y;
        tileSet.TileBreed = TILE_BREED_FAKE;
        // No tiles are created; the lane state only steers prey x positioning, whose first free
        // lane here is lane 1.
        tileSet.MapIndex = -1;

        // Middle break
        tileSet.TileState = new bool[] { true, false, false, true };

        tileSet.TileStatePattern = TILESET_PATTERN_FAKE;

        tileSet.Tiles = new List<GameObject>();

        return tileSet;
    }

    public void AddNodeToPrey(PreyController prey) {
        // Waypoints sit 1.06 below and 1.36 above the chosen row.
        float offsetNodeDown = 1.06f, offsetNodeUp = 0.3f + offsetNodeDown;

        // find tile for placing waypoint
        int i;
        // Relies on ascending y: picks the first row above prey.NodeMaxY and gives up if there is
        // none or it lies below the prey.
        for (i = 0; i < tileSets.Count; i++) {
            if (tileSets[i].y > prey.NodeMaxY) {
                break;
            }
        }

        if (i >= tileSets.Count) {
            return;
        }

        if (tileSets[i].y < prey.transform.position.y) {
            return;
        }

        float y;
        float x = 0;

        TileSet tileSet = tileSets[i];
        y = tileSet.y;

        // skip fake
        if (tileSet.TileBreed != TILE_BREED_FAKE) {
            // Fake rows keep x = 0. Real rows always have exactly two gaps, so emptyTiles[0] and
            // [1] exist.
            List<int> emptyTiles = new List<int>();

            for (i = 0; i < 4; i++) {
                if (!tileSet.TileState[i]) {
                    emptyTiles.Add(i);
                }
            }

            // Lane centre: lane 1 gives -3.84 + 0.96 + 1.92 = -0.96.
            float leftTileX = (-ResolutionSetter.DesignWidth + 1.92f) / 2 + 1.92f * emptyTiles[0];
            float rightTileX = (-ResolutionSetter.DesignWidth + 1.92f) / 2 + 1.92f * emptyTiles[1];
            float hunterX = hunterRepresenter.Hunter.transform.position.x;

            // hunter representer
            if (Mathf.Abs(leftTileX - hunterX) > Mathf.Abs(rightTileX - hunterX)) {
                // Picks the gap farther from the hunter; on a tie the right gap wins.
                x = leftTileX;
            } else {
                x = rightTileX;
            }
        }

        prey.addNode(new Vector2(x, y - offsetNodeDown));
        prey.addNode(new Vector2(x, y + offsetNodeUp));
    }

    public Vector2 FineTuningPositionYForPrey(Vector2 expectedPosition) {
        if (tileSets.Count == 0) {
            return expectedPosition;
        }

        int i;
        Vector2 preyPosition = expectedPosition;

        // Places the prey 4 units below the first row above the expected y; returns the input
        // unchanged when no row is above it.
        for (i = 0; i < tileSets.Count; i++) {
            if (tileSets[i].y > expectedPosition.y) {
                break;
            }
        }

        if (i >= tileSets.Count) {
            return expectedPosition;
        }

        // For narrow type tileSet (2015/8/1)
        preyPosition.y = tileSets[i].y - 4;

        return preyPosition;
    }

    public Vector2 FineTuningPositionXForPrey(Vector2 expectedPosition) {
        if (tileSets.Count == 0) {
            return expectedPosition;
        }

        int i;
        Vector2 preyPosition = expectedPosition;

        // Get Next tileSet index
        for (i = 0; i < tileSets.Count; i++) {
            if (tileSets[i].y > expectedPosition.y) {
                break;
            }
        }

        if (i >= tileSets.Count) {
            return expectedPosition;
        }

        // Determine prev of next based on distance
        if (i > 0) { // Prefent Exception when i = 0
            // Steps back to the lower row when it is nearer or equally near.
            if (Mathf.Min(expectedPosition.y - tileSets[i - 1].y, tileSets[i].y - expectedPosition.y) == expectedPosition.y - tileSets[i - 1].y) {
                --i;
            }
        }

        int j;
        // First free lane; every row has one, so j stays below 4.
        for (j = 0; j < 4; j++) {
            if (!tileSets[i].TileState[j]) {
                break;
            }
        }

        // Lane 1 gives -3.84 + 1.5 * 1.92 = -0.96, matching the spawn positions.
        preyPosition.x = -ResolutionSetter.DesignWidth/2 + (j + 0.5f) * 1.92f;

        return preyPosition;
    }

    //===============================================================================
    //                              TileCache  
    //===============================================================================

    private void loadCache() {
        // The first dimension holds map indices 0 and 1 only; any other map index from the
        // background controller would be out of range.
        tileCache = new List<GameObject>[2, TILE_BREEDS];

        for (int i = 0; i < 2; i++) {
            for (int j = 0; j < TILE_BREEDS; j++) {
                tileCache[i, j] = new List<GameObject>();

                // load the tile
                GameObject tile = Resources.Load<GameObject>(
                    string.Format(TILE_PATH, i, j));

                for (int k = 0; k < TILE_CACHE_SIZE; k++) {
                    GameObject clone = Object.Instantiate(tile);
                    clone.SetActive(false);

                    tileCache[i, j].Add(clone);
                }
            }
        }
    }

    private GameObject createTile(int mapIndex, int index) {
        if (tileCache[mapIndex, index].Count == 0) {
            throw new UnityException("tileCache exhausted");
        }

        int last = tileCache[mapIndex, index].Count - 1;
        GameObject tile = tileCache[mapIndex, index][last];

        tileCache[mapIndex, index].RemoveAt(last);

        tile.SetActive(true);

        return tile;
    }

    public bool CheckLinedUpWithTileSet(Vector2 testPoint) {
        float offset = 0.1f; // testing tolerance 

        // Rows ascend, so the first row within ±0.1 of the point returns true; reaching a row
        // above that band first returns false.
        for (int i = 0; i < tileSets.Count; i++) {
            // special circumstance for wallUp. You don't want wall up happen too far away
            if ((tileSets[i].y - offset) > testPoint.y) { // the lastest tileSet is still lower than test point
                return false; // the the point is not lined up
            }

            if ((tileSets[i].y + offset) > testPoint.y) { // find the tile set which is heigher than test point
                return true; // it seems lined up
            }

            // loop again and see the tile set is closer to test point
        }

        return false; // no tile set in tile managere. other scripts will handle the case when no tileset
    }
}
