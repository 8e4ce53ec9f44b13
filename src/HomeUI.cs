/*
 * Drives the home screen: buttons slide panels, open store and social links, show leaderboards, or
 * start play, tutorial or credits. For play, tutorial and credits, the logo slides away and
 * finishEffectActionFlag records what runs when the logo's TranslateY finishes moving. Play and
 * tutorial then hide this menu, while credits enable the scroller and hide the switch buttons.
 * Awake syncs the sound toggles, fetches the slide components and registers that callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HomeUI : MonoBehaviour {

	const string RATING_URI = "market://details?id=com.example.game.sample";
	const string MORE_URI = "market://search?q=pub:Example+Studio";
	const string LIKE_URL = "https://m.facebook.com/ExampleGamePage";
	const string LIKE_URI = "fb://page/000000000000000";

	[SerializeField] GameCommon gameCommon;
	[SerializeField] GameObject mainMenuPanel;
	[SerializeField] GameObject settingPanel;
	[SerializeField] GameObject logo;

	[SerializeField] Toggle backgroundMusicToggle;
	[SerializeField] Toggle effectSoundToggle;

	[SerializeField] GameObject switchLeftButton;
	[SerializeField] GameObject switchRightButton;


	TranslateY logoTranslateY;
	TranslateY mainMenuTranslateY;
	TranslateY settingMenuTranslateY;

	CreditsController creditsController;

	const int FINISH_EFFECT_ACTION_PLAY = 1;
	const int FINISH_EFFECT_ACTION_TUTORIAL = 2;
	const int FINISH_EFFECT_ACTION_CREDIT = 3;

	int finishEffectActionFlag;

#region Click callbacks

	public void Play_Click ()
	{
		// Play starts only when the selected hunter is available; otherwise the click does
		// nothing.
		if (HunterSwitcher.Current.IsCurrentHunterAvailable) {
			logoTranslateY.MoveToY (900);
			mainMenuTranslateY.MoveToY (-600);

			finishEffectActionFlag = FINISH_EFFECT_ACTION_PLAY;
			
			// TutorialFlag is cleared before the state change, because the GameCommon setter sets
			// it again while the tutorial has not been passed, and the Play listeners run inside
			// that setter.
			gameCommon.TutorialFlag = false;
			gameCommon.CurrentState = GameState.Play;
		} 
	}
	
	public void Setting_Click ()
	{
		// The settings panel slides in from the right as the main menu slides 768 units off to the
		// left.
		mainMenuPanel.GetComponent <TranslateX> ().MoveToX (-768);
		settingPanel.GetComponent <TranslateX> ().MoveToX (0);
	}

	public void LeaderBoard_Click ()
	{
		gameObject.GetComponent <MyGameCenter> ().ShowLeaderboard ();
	}

	public void Achievements_Click ()
	{
		gameObject.GetComponent <MyGameCenter> ().ShowAchievements ();
	}

	public void Tutorial_Click ()
	{
		// The tutorial cannot start while a purchase is in progress.
		if (HunterSwitcher.Current.InPurchaseProcessFlag) {
			return;
		}

		logoTranslateY.MoveToY (900);
		settingMenuTranslateY.MoveToY (-600);

		finishEffectActionFlag = FINISH_EFFECT_ACTION_TUTORIAL;

		gameCommon.TutorialFlag = true;
		gameCommon.CurrentState = GameState.Play;

		MyAnalytics.sendEventClickTutorial ();
	}
	
	public void BackgroundMusic_Click ()
	{
		SoundManager.Current.UseBackground = backgroundMusicToggle.isOn;
	}
	
	public void EffectSound_Click ()
	{
		SoundManager.Current.UseEffect = effectSoundToggle.isOn;
	}
	
	public void BackToMainMenu_Click ()
	{
		mainMenuPanel.GetComponent <TranslateX> ().MoveToX (0);
		settingPanel.GetComponent <TranslateX> ().MoveToX (768);
	}
	
	public void LikePage_Click ()
	{
		StartCoroutine (openFacebookPage ());
	}
	IEnumerator openFacebookPage ()
	{
		// Opens the app URI and waits 200 frames. If less real time passed than 200 ×
		// fixedDeltaTime + 1 s (5 s at the default 0.02 step), the web URL is opened too.
		float startTime = Time.realtimeSinceStartup;

		Application.OpenURL (LIKE_URI);

		for (int i = 0; i < 200; i++) {
			yield return new WaitForEndOfFrame ();
		}
		float endTime = Time.realtimeSinceStartup;
		float criticalTime = 200 * Time.fixedDeltaTime + 1f;

		float deltaTime = endTime - startTime;
		
		Debug.Log (string.Format ("open fb page {0} {1}", criticalTime, deltaTime));
		if (deltaTime < criticalTime) {
			Application.OpenURL (LIKE_URL);
		}
	}



	public void Rate_Click ()
	{
		Application.OpenURL(RATING_URI);
	}

	public void MoreGame_Click ()
	{
		Application.OpenURL(MORE_URI);
	}

	public void Credit_Click ()
	{
		logoTranslateY.MoveToY (900);
		settingMenuTranslateY.MoveToY (-600);

		finishEffectActionFlag = FINISH_EFFECT_ACTION_CREDIT;
		
		 // Credits change no game state; the hunter switcher is prepared instead.
		 HunterSwitcher.Current.setupForCredits ();
	}

#endregion

	void Awake ()
	{
		backgroundMusicToggle.isOn = SoundManager.Current.UseBackground;
		effectSoundToggle.isOn = SoundManager.Current.UseEffect;

		logoTranslateY = logo.GetComponent <TranslateY> ();
		mainMenuTranslateY = mainMenuPanel.GetComponent <TranslateY> ();
		settingMenuTranslateY = settingPanel.GetComponent <TranslateY> ();

		creditsController = GetComponent <CreditsController> ();

		// Runs each time the logo finishes a slide, acting on whichever action was recorded last.
		logoTranslateY.FinishMoving += delegate {
			switch (finishEffectActionFlag) {
			 case FINISH_EFFECT_ACTION_CREDIT :
					creditsController.enabled = true;
					switchLeftButton.SetActive (false);
					switchRightButton.SetActive (false);
					break;
			 case FINISH_EFFECT_ACTION_PLAY :
					gameObject.SetActive (false);
					break;
			 case FINISH_EFFECT_ACTION_TUTORIAL :
					gameObject.SetActive (false);
					break;
			}
		};

		MyPaymentManager.init ();
	}

	
	// Update is called once per frame
	void Update () {
	}
}
