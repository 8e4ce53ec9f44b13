/*
 * Holds the in-game hunter and the stored availability of ten hunter slots, each Locked, OnSale or
 * Playable. Availability is read lazily from PlayerPrefs on first access through
 * hunterAvailability, and all ten entries are written back after each unlock. Score unlocking, the
 * count shown before it and the medal index all walk the same cost table, where slot i becomes
 * playable once a score reaches HunterPointCost[i]. Game state events from GameCommon set the
 * camera follower's distance to the hunter.
 */
using UnityEngine;

public class HunterRepresenter : MonoBehaviour {

	const string KEY_HUNTER_AVAILABILITY = "hunter{0}availability";

	/// <summary>
	/// Current is set as each instance is constructed, so other scripts reach the latest
	/// representer through it.
	/// </summary>
	HunterRepresenter() {
		Current = this;
    }

	[SerializeField]
	HunterController hunter;
	public HunterController Hunter {
		get {
			return hunter;
		}
		// Assigning destroys the previous hunter's GameObject first, so the caller hands over the
		// new hunter and must not keep using the old one.
		set {
			DestroyObject(hunter.gameObject);
			hunter = value;
		}
	}

	[SerializeField]
	InputProcessor inputProcessor;
	[SerializeField]
	GameCommon gameCommon;
	[SerializeField]
	PlayerStatusController playerStatus;
	[SerializeField]
	TilesManager tileManager;
	[SerializeField]
	HunterFollower hunterFollower;

	/// <summary>
	/// Score needed for each slot, with slot 0 free; unlocking, counting and the price display all
	/// read it.
	/// </summary>
	int[] HunterPointCost = new int[] { 0, 20, 50, 90, 140, 200, 270, 350, 440, 540 };

	HunterAvailability[] _hunterAvailability;
    HunterAvailability[] hunterAvailability {
		get {
			if(_hunterAvailability == null) {
				loadHuntersAvailability();
			}
			return _hunterAvailability;
		}
	}

	public static HunterRepresenter Current {
		get;
		private set;
	}

	void Awake() {	
		// When a switcher shares this object, the scene's own hunter is hidden at zero scale while
		// the carousel shows its own hunters.
		if (GetComponent<HunterSwitcher>() != null) {
			hunter.transform.localScale = Vector3.zero;
			Vector3 pos = hunter.transform.position;
			pos.x = ResolutionSetter.DesignWidth / 2f - 0.5f;
			hunter.transform.position = pos;
		}

		hunterFollower.SetDistanceToHunter(-hunter.transform.position.y, true);

		gameCommon.GameStateToPlay.AddListener(gameCommon_GameStateToPlay);
		gameCommon.GameStateToOver.AddListener(gameCommon_GameStateToOver);
	}

	public void HunterCollidedWithTile() {
		hunterFollower.enabled = false;
		// vibrate
		CameraVibrator cv = hunterFollower.GetComponent<CameraVibrator>();
		cv.enabled = true;
		cv.Vibrate();
	}

	void gameCommon_GameStateToOver() {
	}

	void gameCommon_GameStateToPlay() {
		if(gameCommon.PreviousState == GameState.Over) {
			hunterFollower.SetDistanceToHunter(ResolutionSetter.DesignHeight/2f + 2f, true);
			hunterFollower.SetDistanceToHunter(3.5f, false);
			hunterFollower.enabled = true;
		} else {
			hunterFollower.SetDistanceToHunter(3.5f, false);
		}
	}

	public HunterController CreateHunter(int index) {
		GameObject hunterObject = Resources.Load<GameObject>(string.Format("Hunters/cho {0}/entity_000", index + 1));
		hunterObject = Instantiate (hunterObject);
		HunterController hunter = hunterObject.GetComponent<HunterController> ();
		hunter.SetHunterIndex (index);
		return hunter;
	}


	void loadHuntersAvailability() {
		// Slot 0 is set Playable and its key is never read; when no key is saved, slot 1 defaults
		// to OnSale and the rest to Locked.
		_hunterAvailability = new HunterAvailability[10];
        _hunterAvailability[0] = HunterAvailability.Playable;
        _hunterAvailability[1] = (HunterAvailability)PlayerPrefs.GetInt(string.Format(KEY_HUNTER_AVAILABILITY, 1), (int)HunterAvailability.OnSale);
        for (int index = 2; index < 10; index++) {
			_hunterAvailability[index] = (HunterAvailability)PlayerPrefs.GetInt(string.Format(KEY_HUNTER_AVAILABILITY, index), (int)HunterAvailability.Locked);
		}
	}
    
	void saveHuntersAvailability() {
		for (int index = 0; index < 10; index++) {
			PlayerPrefs.SetInt(string.Format(KEY_HUNTER_AVAILABILITY, index), (int)_hunterAvailability[index]);
		}
		PlayerPrefs.Save();
	}

    /// <summary>
    /// Makes the slot playable and puts the next one on sale, except for slot 9, which has no
    /// successor. It writes _hunterAvailability directly, so the array must already be loaded.
    /// </summary>
    public void UnlockHunter(int index) {
		_hunterAvailability[index] = HunterAvailability.Playable;
		if(index < 9) {
			_hunterAvailability[index + 1] = HunterAvailability.OnSale;
        }
		saveHuntersAvailability();
	}

	public bool IsHunterPlayable(int index) {
		return hunterAvailability[index] == HunterAvailability.Playable;
	}

    public HunterAvailability GetHunterAvailability(int index) {
		return hunterAvailability[index];
	}

	/// <summary>
	/// Counts slots not yet playable whose cost the score meets. Example: with only slot 0 playable
	/// and score 100, slots 1 to 3 (20, 50, 90) qualify, giving 3. Call it before
	/// UnlockHuntersByScore, which makes them playable.
	/// </summary>
	public int NumberOfHuntersWillBeUnlocked(int score) {
		int count = 0;
		for(int i = 0; i < 10; i++) {
			if(hunterAvailability[i] != HunterAvailability.Playable && score >= HunterPointCost[i]) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Makes each slot whose cost the score reaches playable, stops at the first unaffordable slot
	/// and puts it on sale if it was locked. Example: score 100 makes slots 0 to 3 playable and
	/// slot 4 (cost 140) OnSale.
	/// </summary>
	public void UnlockHuntersByScore(int score) {
        for(int i = 0; i < 10; i++) {
            if(score >= HunterPointCost[i]) {
                hunterAvailability[i] = HunterAvailability.Playable;
            }
            if(score < HunterPointCost[i]) {
                // put min cost hunter on sale
                if(hunterAvailability[i] == HunterAvailability.Locked) {
                    hunterAvailability[i] = HunterAvailability.OnSale;
                }
                break;
            }
        }
        saveHuntersAvailability();
	}

	public GameObject GetMedal() {
		// Finds the highest playable slot and loads the medal prefab numbered one above it, so
		// highest slot 3 loads "Medals/4".
		int found = 9;
		for(; found >= 0; found--) {
			if(hunterAvailability[found] == HunterAvailability.Playable) {
				break;
			}
		}
		found++;
		GameObject medalObject = Resources.Load<GameObject>("Medals/" + found.ToString());
		medalObject = Instantiate(medalObject);
		return medalObject;
	}
	
	/// <summary>
	/// Returns the highest playable slot index, or -1 if none is playable.
	/// </summary>
	public int GetMedalIndex() {
		int found = 9;
		for(; found >= 0; found--) {
            if(hunterAvailability[found] == HunterAvailability.Playable) {
                break;
            }
		}
        return found;
	}

	public int GetHunterPointCost(int index) {
		return HunterPointCost[index];
	}

}
