/*
 * Builds an endless vertical background from pooled tiles 12.8 units tall, stacked upward from y =
 * 0. Awake fills pools of inactive background and bridge instances, then places three tiles.
 * Update recycles the lowest tile once it falls below the camera and adds a new one on top. After
 * more than 20 tiles of one map, each new tile may switch maps, which puts a single bridge tile
 * between the two. GetMapIndex tells other code which map a world y lies in, using the live tile
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundController : MonoBehaviour {

	[SerializeField] private Camera camera;

	List<GameObject> backgroundTiles = new List<GameObject>();

	/// <summary>
	/// Pools keyed by tag: each background tag holds inactive instances, and each bridge tag holds
	/// one instance. Tile tags must match the BACKGROUND_TAG and BRIDGE_TAG formats, because
	/// lookups build the key from map indices.
	/// </summary>
	Dictionary<string, List<GameObject>> backgroundCache = new Dictionary<string, List<GameObject>>();
	Dictionary<string, GameObject> bridgeCache = new Dictionary<string, GameObject>();

	const int CACHE_SIZE = 3;

	GameCommon gameCommon;

	int lastMapIndex;
	int currentMapIndex;


	// 맵 두개
	const int NUMBER_OF_BACKGROUNDS = 2;
	const string BACKGROUND_TAG = "Background_{0}";

	const string BRIDGE_TAG = "Bridge_{0}_{1}";


	int frameSkipper = 0;

	/// <summary>
	/// Counts tiles placed since the last map change; changeMap sets it to 0, which makes the next
	/// tile a bridge.
	/// </summary>
	int currentMapCounter = 1;
	const int MINIMUM_BACKGROUNDS_FOR_EACH_MAP = 20;

	private BackgroundController() {
		Current = this;
	}
	
	public static BackgroundController Current {get; private set;}

	float criticalPoint;
	void Awake() {
		gameCommon = GameCommon.Current;
		// Half the design height plus a 3-unit margin: a tile is recycled once its y is this far
		// below the camera.
		criticalPoint = ResolutionSetter.DesignHeight / 2f + 3f;

		// The pools must exist before the first tiles are taken from them.
		loadCache();
		for (int i = 0; i < CACHE_SIZE; i++) {
			nextBackgroundTile();
		}

		GameCommon.Current.GameStateToPlay.AddListener (Current_GameStateToPlay);
	}

	void Current_GameStateToPlay ()
	{
		// restart game
		if (GameCommon.Current.PreviousState == GameState.Over) {
			currentMapCounter = 1;
			// Returns every live tile to its pool, so the rebuild below starts again at y = 0 with
			// the current map.
			while (backgroundTiles.Count > 0) {
				destroyBackgroundTile(backgroundTiles.Count - 1);
			}
			for (int i = 0; i < CACHE_SIZE; i++) {
				nextBackgroundTile();
			}
			frameSkipper = 0;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (GameCommon.Current.CurrentState == GameState.Over) {
			return;
		}
		// Waits three frames after start or restart before checking tiles.
		if (frameSkipper < 3) {
			frameSkipper++;
			return;
		}
		// Only the lowest tile is checked, since the list stays ordered bottom to top, so at most
		// one tile is swapped per frame.
		if (backgroundTiles[0].transform.position.y < camera.transform.position.y - criticalPoint) {
			destroyBackgroundTile(0);
			nextBackgroundTile();
		}
	}



	void nextBackgroundTile () 
	{
		float Y = 0f;
		if (backgroundTiles.Count > 0) {
			Y = backgroundTiles[backgroundTiles.Count - 1].transform.position.y + 12.8f;
		}

		if (gameCommon.CurrentState != GameState.Wait && !gameCommon.TutorialFlag) {
			currentMapCounter ++;
		}
		// Random.Range with ints excludes 99, so 40 of the 99 possible values switch the map.
		if (currentMapCounter > MINIMUM_BACKGROUNDS_FOR_EACH_MAP && Random.Range (0, 99) < 40) {
			changeMap ();
		}
		GameObject go;
		if (currentMapCounter == 0) {
			go = createBridge (lastMapIndex, currentMapIndex);
		} else {
			go = createBackground (currentMapIndex);
		}

		go.transform.position = new Vector3 (0, Y, 0);
		backgroundTiles.Add (go);
	}

	void destroyBackgroundTile (int index)
	{
		GameObject go = backgroundTiles [index];
		go.SetActive (false);

		// A tag not found among the background keys is treated as a bridge.
		if (backgroundCache.ContainsKey (go.tag)) {
			backgroundCache [go.tag].Add (go);
		} else {
			bridgeCache.Add (go.tag, go);
		}
		backgroundTiles.RemoveAt (index);

	}

	GameObject createBackground (int index) 
	{
		List<GameObject> list = backgroundCache [string.Format(BACKGROUND_TAG, index)];
		// destroyBackgroundTile returns a tile before nextBackgroundTile takes one, so three live
		// tiles never need more than the three pooled instances.
		GameObject go = list [list.Count - 1];
		go.SetActive (true);

		list.RemoveAt (list.Count - 1);

		return go;
	}

	GameObject createBridge (int lastMapIndex, int currentMapIndex) 
	{
		string tag = string.Format(BRIDGE_TAG, lastMapIndex, currentMapIndex);
		GameObject go = bridgeCache[tag];
		go.SetActive (true);

		bridgeCache.Remove (tag);
		return go;
	}
	
	void loadCache ()
	{
		List<GameObject> background_0 = new List<GameObject> ();
		List<GameObject> background_1 = new List<GameObject> ();

		GameObject prefab0 = Resources.Load<GameObject> ("Maps/Background_0");
		GameObject prefab1 = Resources.Load<GameObject> ("Maps/Background_1");
		
		GameObject go = null;
		GameObject bridge0 = GameObject.Instantiate (Resources.Load<GameObject> ("Maps/Bridge_0_1"));
		GameObject bridge1 = GameObject.Instantiate (Resources.Load<GameObject> ("Maps/Bridge_1_0"));

		// background tile 0
		for (int i = 0; i < CACHE_SIZE; i ++) {
			go = GameObject.Instantiate (prefab0);
			go.SetActive (false);
			background_0.Add (go);
		}
		// go holds the last instance made, so its tag becomes the pool key.
		backgroundCache.Add (go.tag, background_0);

		// background tile 1
		for (int i = 0; i < CACHE_SIZE; i ++) {
			go = GameObject.Instantiate (prefab1);
			go.SetActive (false);
			background_1.Add (go);
		}
		backgroundCache.Add (go.tag, background_1);

		// bridge
		bridgeCache.Add (bridge0.tag, bridge0);
		bridgeCache.Add (bridge1.tag, bridge1);

		bridge0.SetActive (false);
		bridge1.SetActive (false);
	}

	void changeMap() 
	{
		lastMapIndex = currentMapIndex;
		if (currentMapIndex == 0) {
			currentMapIndex = 1;
		} else {
			currentMapIndex = 0;
		}
		currentMapCounter = 0;
	}

	public int GetMapIndex (float y)
	{
		// find area where the y is in 
		int j;
		bool accept = false;
		for (j = 0; j < backgroundTiles.Count; j++) {
			// Searches for the tile whose position lies above y by less than 12.8 units, treating
			// the position as the tile's upper edge.
			if (y < backgroundTiles[j].transform.position.y) {

				// do not sure that y is in this range because y can be negative value. so check again
				if (y > backgroundTiles[j].transform.position.y - 12.8f) {
					accept = true;
					break;
				}
			}
		}
		
		if (!accept) {
			return -2;
		}

		// check if it is a bridge
		if (backgroundTiles[j].tag[1] == 'r') {
			return -1;
		}
		int result = backgroundTiles[j].GetComponent<CustomData>().Kind;

		// divide bridge and background
		// 시각과 게임데이터간 갭에 상 하단 버그가 있어서 0.6 유닛의 값을 넣어주었음.
		float gap = backgroundTiles[j].transform.position.y - y;
		
		// 이 영역이면 이전 gold는 배경게임에 남아 있지만 일단 bridge
		if (gap > 7.04f) {
			// In the lower band, y counts as bridge if the tile below is one; with no tile below,
			// the map's Kind is returned.
			if (j > 0) {
				if (backgroundTiles[j - 1].tag[1] == 'r') {
					return -1;
				}
			}else {
				return result;
			}
			
		}
		
		if (gap < 5.76f) {
			if (j == backgroundTiles.Count - 1) {
				// For the topmost tile, the map stays known while no map change can yet be drawn;
				// otherwise -2, since the next tile may be a bridge.
				if (currentMapCounter <= MINIMUM_BACKGROUNDS_FOR_EACH_MAP) {
					return result;
				}else {
					return -2;
				}
				
			} else {
				if (backgroundTiles[j + 1].tag[1] == 'r') {
					return -1;
				}
				return result;
			}
			
		}
		return result;
		
	}
}
