/*
 * Plays the game's sound effects and a single background track, with both on/off switches kept in
 * PlayerPrefs. The first instance to wake keeps its own AudioSource as the static background track
 * and survives scene loads. Any later instance removes its AudioListener instead. Every instance
 * listens for GameCommon's switch to Play and barks.
 */
using UnityEngine;


public class SoundManager : MonoBehaviour {

    /// <summary>
    /// Stored as 1 or 0; Awake reads a missing key as 1, so both switches start on.
    /// </summary>
    private const string KEY_USE_BACKGROUND = "useBackground",
                         KEY_USE_EFFECT     = "useEffect";

    // use static variable to make sure background music only played once
    private static AudioSource backgroundMusicObject;

    /// <summary>
    /// Effect sources assigned in the Inspector; each Play method plays one of them only while
    /// effects are on.
    /// </summary>
    [SerializeField]
    private AudioSource audioBark,
                        audioHitTile, audioCatchPrey,
                        audioPassTutorialPartially,
                        audioMiss;

    private GameCommon gameCommon;
    private bool useBackground, useEffect;

    /// <summary>
    /// Each constructed instance overwrites Current, so the latest instance wins.
    /// </summary>
    private SoundManager() {
        SoundManager.Current = this;
    }

    /// <summary>
    /// Static, so it stays false across scene loads and only the first Awake ever claims the
    /// background track.
    /// </summary>
    private static bool firstInstance = true;

    public bool UseBackground {
        get { return useBackground; }
        set {

            // Saved on every set, even when the value is unchanged.
            PlayerPrefs.SetInt(KEY_USE_BACKGROUND, value ? 1 : 0);
            PlayerPrefs.Save();

            // Play or Stop runs only on a real change, so setting the same value again does not
            // restart the track. It always acts on the shared track from the first instance.
            if (value != useBackground) {
                if (value) {
                    SoundManager.backgroundMusicObject.Play();
                } else {
                    SoundManager.backgroundMusicObject.Stop();
                }
            }
            useBackground = value; 
        }
    }

    public bool UseEffect {
        get { return useEffect; }
        set {

            // Unlike UseBackground, an unchanged value returns before anything is saved.
            if (this.useEffect == value) {
                return;
            }

            PlayerPrefs.SetInt(KEY_USE_EFFECT, value ? 1 : 0);
            PlayerPrefs.Save();

            useEffect = value;
        }
    }

    public static SoundManager Current { get; private set; }

	void Awake() {
        gameCommon = GameCommon.Current;

        gameCommon.GameStateToPlay.AddListener(gameCommon_GameStateToPlay);
      
        // Fields are loaded directly, bypassing the setters, so nothing is saved or played here.
        useBackground   = PlayerPrefs.GetInt(KEY_USE_BACKGROUND, 1) == 1;
        useEffect       = PlayerPrefs.GetInt(KEY_USE_EFFECT, 1) == 1;

        if (firstInstance) {
            firstInstance = false;

            SoundManager.backgroundMusicObject = GetComponent<AudioSource>();

            if (UseBackground) {
                SoundManager.backgroundMusicObject.Play();
            }

            // So that we don't need to handle also instantiate the background music process.
            DontDestroyOnLoad(gameObject);

        } else {
            // Don't send event to the other sound manager gameObject or we will hear double effect hitTile sound
            DestroyObject(GetComponent<AudioListener>());
        }
	}

    //===========================================================================
    //                  GameCommon EventHandler
    //===========================================================================
    private void gameCommon_GameStateToPlay() {
        // Barks on each switch to Play, subject to the effect switch.
        PlayBark();
    }   

    //===========================================================================
    //                      Public Methods
    //===========================================================================

    public void PlayBark() {
        // Each Play method returns silently while effects are off; the background track is not
        // affected.
        if (!useEffect) {
            return;
        }
        
        audioBark.Play();
    }

    public void PlayHitTile() {
        if (!useEffect) {
            return;
        }

        audioHitTile.Play();
    }

    public void PlayCatchPrey() {
        if (!useEffect) {
            return;
        }

        audioCatchPrey.Play();
    }

    public void PlayPassTutorialPartially() {
        if (!useEffect) {
            return;
        }

        audioPassTutorialPartially.Play();
    }

    public void PlayMiss() {
        if (!useEffect) {
            return;
        }

        audioMiss.Play();
    }


}
