/*
 * Shows banner and interstitial ads as the game changes state, and gates every ad behind an
 * activation state kept in PlayerPrefs. Awake reads that state, subscribes to GameCommon's play
 * and over events, and builds ads only if the state is already activated. Otherwise, the first
 * finished game whose score reaches the threshold switches ads on. The menu banner shows while
 * waiting and the play banner while playing, and at game over a rotating counter decides whether a
 * loaded interstitial is shown. removeAd saves the removed state and destroys the ad objects, so
 * initAd does not build them again.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class MyAdManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in the constructor, so it points at the most recently constructed instance.
    /// </summary>
    public static MyAdManager Current { get; private set; }

    private MyAdManager()
    {
        Current = this;
    }

    private const string BANNER_MENU_UNIT_ID = "YOUR_BANNER_MENU_AD_UNIT_ID";
    private const string BANNER_PLAY_UNIT_ID = "YOUR_BANNER_PLAY_AD_UNIT_ID";
    private const string INTERSTITIAL_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    /// <summary>
    /// PlayerPrefs key holding one of the three state values below; a missing key reads as not yet
    /// activated.
    /// </summary>
    private const string AD_ACTIVATION_KEY = "AdActivation";
    private const int AD_NOT_YET_ACTIVATED = 0;
    private const int AD_ACTIVATED = 1;
    private const int AD_REMOVED = 2;

    //every n game overs show one
    private const int SHOW_INTERSTITIAL_INTERVAL = 3;
    /// <summary>
    /// A finished game needs a score of 5 or more to switch ads on while the state is still not yet
    /// activated.
    /// </summary>
    private const int CRITICAL_POINT_TO_ACTIVATE_AD = 5;

    private int adActivationState;

    /// <summary>
    /// Static, so the count survives this component being recreated. It cycles 1, 2, 3, 0, and an
    /// interstitial can only appear on the step that wraps to 0.
    /// </summary>
    private static int showInterstitialCounter = 0;

    private GameCommon gameCommon;
    private PlayerStatusController playerStatusController;

    private InterstitialAd interstitialAd;
    private BannerView bannerAdMenu;
    private BannerView bannerAdPlay;

    /// <summary>
    /// Set only by AdLoaded and cleared by each renewInterstitial; the game-over handler shows the
    /// interstitial only while this is true.
    /// </summary>
    private bool interstitialAdHasContent = false;
    /// <summary>
    /// Set when the current interstitial fails to load; the next game over with ads activated
    /// builds and loads a fresh one.
    /// </summary>
    private bool interstitialAdFailedToLoad = false;

    private void Awake()
    {
        gameCommon = GameCommon.Current;
        playerStatusController = PlayerStatusController.Current;

        gameCommon.GameStateToOver.AddListener(gameCommon_GameStateToOver);
        gameCommon.GameStateToPlay.AddListener(gameCommon_GameStateToPlay);

        adActivationState = PlayerPrefs.GetInt(AD_ACTIVATION_KEY, AD_NOT_YET_ACTIVATED);
        GUIDebug.Log("FVS Logcat, ad activation: " + adActivationState.ToString());
        initAd();

        // Starts in the waiting layout: the menu banner is shown and the play banner hidden, if
        // they were built.
        gameCommon_GameStateToWait();

    }

    private void activateAd()
    {
        // Saved before building the ads, so activation holds across launches.
        PlayerPrefs.SetInt(AD_ACTIVATION_KEY, AD_ACTIVATED);
        PlayerPrefs.Save();

        adActivationState = AD_ACTIVATED;
        initAd();
    }

    public void removeAd()
    {
        PlayerPrefs.SetInt(AD_ACTIVATION_KEY, AD_REMOVED);
        PlayerPrefs.Save();

        adActivationState = AD_REMOVED;

        // Each ad is destroyed and nulled, so later show, hide and OnDestroy calls skip it.
        if (bannerAdMenu != null)
        {
            bannerAdMenu.Destroy();
            bannerAdMenu = null;
        }

        if (bannerAdPlay != null)
        {
            bannerAdPlay.Destroy();
            bannerAdPlay = null;
        }

        if (interstitialAd != null)
        {
            interstitialAd.Destroy();
            interstitialAd = null;
        }
    }

    /// <summary>
    /// Every call destroys the previous InterstitialAd, builds a new one and loads it. The flag
    /// stays false until AdLoaded, so a half-loaded ad is never shown.
    /// </summary>
    private void renewInterstitial()
    {
        interstitialAdHasContent = false;
        interstitialAdFailedToLoad = false;
        if (interstitialAd != null)
        {
            interstitialAd.Destroy();
        }

        interstitialAd = new InterstitialAd(INTERSTITIAL_UNIT_ID);
        interstitialAd.AdLoaded += interstitialAd_AdLoaded;
        interstitialAd.AdClosed += interstitialAd_AdClosed;
        interstitialAd.AdFailedToLoad += interstitialAd_AdFailedToLoad;

        AdRequest request = new AdRequest.Builder().Build();
        interstitialAd.LoadAd(request);
    }

    
    private void interstitialAd_AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        GUIDebug.Log("interstitialAd_AdFailedToLoad");
        // Loaded again at the next game over.
        interstitialAdFailedToLoad = true;
    }

    private void interstitialAd_AdClosed(object sender, System.EventArgs e)
    {
        // Closing the interstitial builds and loads the next one right away, ready for a later
        // game over.
        renewInterstitial();
    }

    private void interstitialAd_AdLoaded(object sender, System.EventArgs e)
    {
        GUIDebug.Log("interstitialAd_AdLoaded");
        interstitialAdHasContent = true;
    }

    private void bannerAd_AdLoaded(object sender, System.EventArgs e)
    {
        GUIDebug.Log("bannerAd_AdLoaded");
    }

    private void bannerAd_AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        GUIDebug.Log("bannerAd_AdFailedToLoad");
    }

    private void initAd()
    {
        // Both the not-yet-activated and the removed states build nothing, which leaves the banner
        // fields null for the show and hide handlers.
        if (adActivationState != AD_ACTIVATED)
        {
            return;
        }

        // An exception while creating or loading banners is only logged; the interstitial is still
        // renewed afterwards.
        try
        {
            bannerAdMenu = new BannerView(BANNER_MENU_UNIT_ID, AdSize.Banner, AdPosition.Bottom);
            bannerAdPlay = new BannerView(BANNER_PLAY_UNIT_ID, AdSize.Banner, AdPosition.Bottom);
            foreach (BannerView banner in new BannerView[] { bannerAdMenu, bannerAdPlay })
            {
                banner.AdLoaded += bannerAd_AdLoaded;
                banner.AdFailedToLoad += bannerAd_AdFailedToLoad;
                banner.LoadAd(new AdRequest.Builder().Build());
            }
        }
        catch (System.Exception e)
        {
            GUIDebug.Log(e.Message);
        }
        
        renewInterstitial();
    }

    private void gameCommon_GameStateToPlay()
    {
        if (bannerAdMenu != null)
        {
            bannerAdMenu.Hide();
        }
        if (bannerAdPlay != null)
        {
            bannerAdPlay.Show();
        }
    }

    private void gameCommon_GameStateToOver()
    {
        // Starting from 0, four game overs step the counter to 1, 2, 3 and then back to 0, so the
        // fourth, eighth and so on are candidates for an interstitial.
        if (showInterstitialCounter == SHOW_INTERSTITIAL_INTERVAL)   //3
        {
            showInterstitialCounter = 0;
        }
        else
        {
            showInterstitialCounter++;
        }

        // Activation calls initAd, which already renews the interstitial, so the retry only runs
        // when activation did not happen.
        if (adActivationState == AD_NOT_YET_ACTIVATED && 
            playerStatusController.Score >= CRITICAL_POINT_TO_ACTIVATE_AD)
        {
            activateAd();
        }
        else if (interstitialAdFailedToLoad && adActivationState == AD_ACTIVATED)
        {
            renewInterstitial();
        }

        // Tutorial games never show it, and a turn that wraps to 0 while no ad has loaded passes
        // without one.
        if (interstitialAd != null && !gameCommon.TutorialFlag &&
            showInterstitialCounter == 0 && interstitialAdHasContent)
        {
            interstitialAd.Show();
        }
    }

    private void gameCommon_GameStateToWait()
    {
        if (bannerAdMenu != null)
        {
            bannerAdMenu.Show();
        }
        if (bannerAdPlay != null)
        {
            bannerAdPlay.Hide();
        }
    }

    /// <summary>
    /// Releases whichever ads exist when the component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (bannerAdPlay != null)
        {
            bannerAdPlay.Destroy();
        }
        if (bannerAdMenu != null)
        {
            bannerAdMenu.Destroy();
        }
        if (interstitialAd != null)
        {
            interstitialAd.Destroy();
        }
    }
}
