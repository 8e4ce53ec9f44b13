/*
 * Build first registers each prefab under its Resources path, then creates the scene's objects one
 * after another. It fills their fields by name through set, which hands each value to
 * Engine.SetField. Several instances are shared: the same GameCommon, HunterRepresenter,
 * TilesManager and PlayerStatusController go to more than one object, and TilesManager and
 * PreysManager point at each other. The helpers child, ui, text and button make a named object
 * under a parent; all but child give it a RectTransform, and button also adds its click handler.
 * Each make method builds one part, and makePlayerStatus returns its controller for the wiring
 * that follows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Builds the scene "GameScene" in code, as the editor's scene file holds it on a device: the
/// prefabs registered for Resources.Load, then the scene's objects in the order they Awake, their
/// inspector values and references, and each button and toggle wired to its handler. Art is left
/// out: only what the game's files look up, bind or load is made.
/// </summary>
public static class GameScene
{
	public const string Name = "GameScene";

	/// <summary>
	/// Shell.Launch registers this method as the builder of scene 0 under Name and then loads that
	/// scene.
	/// </summary>
	public static void Build ()
	{
		registerPrefabs ();

		// Main Camera
		GameObject mainCamera = new GameObject ("Main Camera");
		// Camera.main matches the MainCamera tag, and the static camera below has no tag, so
		// Camera.main can only find this camera.
		mainCamera.tag = "MainCamera";
		Camera camera = mainCamera.AddComponent<Camera> ();
		mainCamera.AddComponent<ResolutionSetter> ();
		HunterFollower hunterFollower = mainCamera.AddComponent<HunterFollower> ();
		mainCamera.AddComponent<CameraVibrator> ().enabled = false;

		// Static Camera
		GameObject staticCameraObject = new GameObject ("Static Camera");
		// This untagged camera goes to InputProcessor and HunterSwitcher as their staticCamera.
		Camera staticCamera = staticCameraObject.AddComponent<Camera> ();
		staticCameraObject.AddComponent<ResolutionSetter> ();

		// managers
		GameCommon gameCommon = new GameObject ("GameCommon").AddComponent<GameCommon> ();
		// set hands back its target, so a component can be created and given its first field in
		// one expression.
		InputProcessor inputProcessor = set (new GameObject ("InputProcessor").AddComponent<InputProcessor> (), "staticCamera", staticCamera);
		makeSoundManager ();
		set (new GameObject ("DifficultyAdjuster").AddComponent<DifficultyAdjuster> (), "hunterPreySpeedDifference", 0f);

		// the scene's dog
		HunterController hunter = makeHunter ("Hunter");
		hunter.transform.position = new Vector3 (0f, -3.5f, 0f);

		// Hunters
		GameObject hunters = new GameObject ("Hunters");
		// HunterRepresenter and HunterSwitcher share the one Hunters object.
		HunterRepresenter hunterRepresenter = hunters.AddComponent<HunterRepresenter> ();
		HunterSwitcher hunterSwitcher = hunters.AddComponent<HunterSwitcher> ();

		// background, rows, preys and player status
		set (new GameObject ("BackgroundController").AddComponent<BackgroundController> (), "camera", camera);
		// TilesManager and PreysManager refer to each other, so both are created first and their
		// fields are filled afterwards.
		TilesManager tilesManager = set (new GameObject ("TilesManager").AddComponent<TilesManager> (), "camera", camera);
		PreysManager preysManager = new GameObject ("PreysManager").AddComponent<PreysManager> ();
		set (tilesManager, "preysManager", preysManager);
		set (preysManager, "hunterRepresenter", hunterRepresenter);
		set (preysManager, "tilesManager", tilesManager);
		set (preysManager, "gameCommon", gameCommon);
		PlayerStatusController playerStatus = makePlayerStatus ();

		// HunterFollower was added with the camera before the representer existed, and each refers
		// to the other, so both get their fields here.
		set (hunterFollower, "hunterRepresenter", hunterRepresenter);
		set (hunterFollower, "distanceToHunter", 3.5f);
		set (hunterRepresenter, "hunter", hunter);
		set (hunterRepresenter, "inputProcessor", inputProcessor);
		set (hunterRepresenter, "gameCommon", gameCommon);
		set (hunterRepresenter, "playerStatus", playerStatus);
		set (hunterRepresenter, "tileManager", tilesManager);
		set (hunterRepresenter, "hunterFollower", hunterFollower);

		// panels, ads and analytics
		makeHomeUI (gameCommon, hunterSwitcher, staticCamera);
		makeOverUI (hunterRepresenter);
		makeTutorialUI (hunterRepresenter, playerStatus, tilesManager);
		new GameObject ("MyAdManager").AddComponent<MyAdManager> ();
		new GameObject ("MyAnalytics").AddComponent<MyAnalytics> ();
	}

	static void registerPrefabs ()
	{
		// There are two maps. Each has a background tagged with its own name and holding its map
		// number as Kind, plus two tiles tagged "Tile" with a 1.92 by 0.64 box. For example, map
		// 1, breed 0 is stored as "Maps/Tile_1_0".
		for (int map = 0; map < 2; map++) {
			GameObject background = new GameObject ("Background_" + map);
			background.tag = background.name;
			background.AddComponent<CustomData> ().Kind = map;
			Resources.Register ("Maps/Background_" + map, background);
			for (int breed = 0; breed < 2; breed++) {
				GameObject tile = new GameObject ("Tile_" + map + "_" + breed);
				tile.tag = "Tile";
				tile.AddComponent<BoxCollider2D> ().size = new Vector2 (1.92f, 0.64f);
				Resources.Register ("Maps/" + tile.name, tile);
			}
		}
		// There is one bridge for each direction between the two maps, and each is tagged with its
		// own name.
		foreach (string bridgeName in new string[] { "Bridge_0_1", "Bridge_1_0" }) {
			GameObject bridge = new GameObject (bridgeName);
			bridge.tag = bridgeName;
			Resources.Register ("Maps/" + bridgeName, bridge);
		}
		// Ten hunters and ten medals, numbered from 1 to 10: i = 3 gives "Hunters/cho
		// 3/entity_000" and "Medals/3". Each hunter prefab is built by makeHunter, like the
		// scene's dog.
		for (int i = 1; i <= 10; i++) {
			Resources.Register (string.Format ("Hunters/cho {0}/entity_000", i), makeHunter ("entity_000").gameObject);
			Resources.Register ("Medals/" + i, new GameObject (i.ToString ()));
		}
		Resources.Register ("Hunters/LockedHunter", new GameObject ("LockedHunter"));
		// There are four prey kinds, 0 to 3, each stored at "Preys/ga{kind}/entity_000". Each has
		// its Shade child wired as preyShade and its kind kept in CustomData.
		for (int kind = 0; kind < 4; kind++) {
			GameObject prey = new GameObject ("entity_000");
			set (prey.AddComponent<PreyController> (), "preyShade", child ("Shade", prey));
			prey.AddComponent<CustomData> ().Kind = kind;
			prey.AddComponent<Animator> ();
			prey.AddComponent<BoxCollider2D> ().size = new Vector2 (0.6f, 0.6f);
			prey.AddComponent<ParticleSystem> ();
			Resources.Register (string.Format ("Preys/ga{0}/entity_000", kind), prey);
		}
	}

	/// <summary>
	/// The dog is tagged "Hunter" and has a Shade child as hunterShade, a Rigidbody2D, an Animator
	/// and a 0.8 by 0.8 box. This builds both the scene's dog and each of the ten hunter prefabs.
	/// </summary>
	static HunterController makeHunter (string name)
	{
		GameObject hunterObject = new GameObject (name);
		hunterObject.tag = "Hunter";
		HunterController hunter = set (hunterObject.AddComponent<HunterController> (), "hunterShade", child ("Shade", hunterObject));
		hunterObject.AddComponent<Rigidbody2D> ();
		hunterObject.AddComponent<BoxCollider2D> ().size = new Vector2 (0.8f, 0.8f);
		hunterObject.AddComponent<Animator> ();
		return hunter;
	}

	/// <summary>
	/// The manager's own object carries an AudioSource and the AudioListener. Each of the five
	/// sounds gets its own child AudioSource named after it.
	/// </summary>
	static void makeSoundManager ()
	{
		GameObject soundObject = new GameObject ("SoundManager");
		soundObject.AddComponent<AudioSource> ();
		soundObject.AddComponent<AudioListener> ();
		SoundManager soundManager = soundObject.AddComponent<SoundManager> ();
		set (soundManager, "audioBark", child ("Bark", soundObject).AddComponent<AudioSource> ());
		set (soundManager, "audioHitTile", child ("HitTile", soundObject).AddComponent<AudioSource> ());
		set (soundManager, "audioCatchPrey", child ("CatchPrey", soundObject).AddComponent<AudioSource> ());
		set (soundManager, "audioPassTutorialPartially", child ("PassTutorialPartially", soundObject).AddComponent<AudioSource> ());
		set (soundManager, "audioMiss", child ("Miss", soundObject).AddComponent<AudioSource> ());
	}

	static PlayerStatusController makePlayerStatus ()
	{
		// Passing typeof(RectTransform) gives the object a RectTransform when it is created, as
		// for every UI root here.
		GameObject statusObject = new GameObject ("PlayerStatus", typeof (RectTransform));
		PlayerStatusController playerStatus = statusObject.AddComponent<PlayerStatusController> ();
		statusObject.AddComponent<MyGameCenter> ();
		Text score = text ("Score", statusObject);
		score.text = "0";
		set (playerStatus, "txtScore", score);
		GameObject panelPause = ui ("PausePanel", statusObject);
		set (playerStatus, "panelPause", panelPause);
		// Resume, inside the pause panel, calls the status controller's ButtonPlay_Click.
		button ("Resume", panelPause, playerStatus.ButtonPlay_Click);
		GameObject resumePanel = ui ("ResumePanel", statusObject);
		PanelResumeController resume = resumePanel.AddComponent<PanelResumeController> ();
		set (playerStatus, "panelResumeController", resume);
		// The counter text sits under ResumePanel and goes to PanelResumeController, not to the
		// status controller.
		set (resume, "txtCounter", text ("Counter", resumePanel));
		return playerStatus;
	}

	static void makeHomeUI (GameCommon gameCommon, HunterSwitcher hunterSwitcher, Camera staticCamera)
	{
		GameObject homeObject = new GameObject ("HomeUI", typeof (RectTransform));
		HomeUI home = set (homeObject.AddComponent<HomeUI> (), "gameCommon", gameCommon);
		homeObject.AddComponent<MyGameCenter> ();
		CreditsController credits = homeObject.AddComponent<CreditsController> ();

		GameObject logo = ui ("Logo", homeObject);
		logo.AddComponent<TranslateY> ();
		// The Eyes child of Logo is the object Blinker gets as blinkObject.
		set (logo.AddComponent<Blinker> (), "blinkObject", ui ("Eyes", logo));

		GameObject mainMenu = ui ("MainMenu", homeObject);
		mainMenu.AddComponent<TranslateX> ();
		mainMenu.AddComponent<TranslateY> ();
		Button play = button ("Play", mainMenu, home.Play_Click);
		button ("Setting", mainMenu, home.Setting_Click);
		button ("LeaderBoard", mainMenu, home.LeaderBoard_Click);
		button ("Achievements", mainMenu, home.Achievements_Click);
		button ("Rate", mainMenu, home.Rate_Click);
		button ("MoreGame", mainMenu, home.MoreGame_Click);
		button ("LikePage", mainMenu, home.LikePage_Click);
		GameObject lockedPanel = ui ("LockedPanel", mainMenu);
		Text lockedText = text ("LockedText", lockedPanel);
		// Buy calls HunterSwitcher rather than HomeUI, as do Restore and the two switch buttons
		// below.
		Button buy = button ("Buy", lockedPanel, hunterSwitcher.PurchaseButton_Click);

		GameObject settings = ui ("Settings", homeObject);
		// Settings starts at anchored x 768 and the credits panel at y 3000, while the main menu
		// keeps its default position.
		settings.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (768f, 0f);
		settings.AddComponent<TranslateX> ();
		settings.AddComponent<TranslateY> ();
		Toggle music = ui ("Music", settings).AddComponent<Toggle> ();
		// The toggle handlers take no arguments, so each is wrapped in a delegate that drops the
		// new value.
		music.onValueChanged.AddListener (delegate { home.BackgroundMusic_Click (); });
		Toggle effect = ui ("Effect", settings).AddComponent<Toggle> ();
		effect.onValueChanged.AddListener (delegate { home.EffectSound_Click (); });
		button ("Tutorial", settings, home.Tutorial_Click);
		button ("Credit", settings, home.Credit_Click);
		button ("Restore", settings, hunterSwitcher.RestoreButton_Click);
		button ("Back", settings, home.BackToMainMenu_Click);

		GameObject switchLeft = button ("SwitchLeft", homeObject, hunterSwitcher.ButtonSlideLeft_Click).gameObject;
		GameObject switchRight = button ("SwitchRight", homeObject, hunterSwitcher.ButtonSlideRight_Click).gameObject;
		GameObject restoringPanel = ui ("RestoringPanel", homeObject);
		GameObject creditsPanel = ui ("Credits", homeObject);
		creditsPanel.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 3000f);

		set (home, "mainMenuPanel", mainMenu);
		set (home, "settingPanel", settings);
		set (home, "logo", logo);
		set (home, "backgroundMusicToggle", music);
		set (home, "effectSoundToggle", effect);
		set (home, "switchLeftButton", switchLeft);
		set (home, "switchRightButton", switchRight);
		set (credits, "creditsPanel", creditsPanel);

		// HunterSwitcher's fields point into the home screen. btnPlay is the main menu's Play
		// button, and txtHighScore is LockedText under LockedPanel.
		set (hunterSwitcher, "btnPlay", play);
		set (hunterSwitcher, "lockedPanel", lockedPanel);
		set (hunterSwitcher, "txtHighScore", lockedText);
		set (hunterSwitcher, "btnBuyHunter", buy);
		set (hunterSwitcher, "restoringPanel", restoringPanel);
		set (hunterSwitcher, "staticCamera", staticCamera);
	}

	static void makeOverUI (HunterRepresenter hunterRepresenter)
	{
		GameObject overObject = new GameObject ("OverUI", typeof (RectTransform));
		// TranslateY is added to OverUI's object and also handed to OverUI as its translateY
		// field.
		TranslateY translateY = overObject.AddComponent<TranslateY> ();
		OverUI over = overObject.AddComponent<OverUI> ();
		overObject.AddComponent<MyGameCenter> ();
		set (over, "txtHighScore", text ("OverHighScore", overObject));
		set (over, "txtScore", text ("OverScore", overObject));
		GameObject medalsObject = ui ("Medals", overObject);
		MedalsController medals = medalsObject.AddComponent<MedalsController> ();
		// The medals array is assigned directly rather than through set. Slot i holds "Medal"
		// followed by i + 1, so slot 0 is Medal1.
		medals.medals = new GameObject[10];
		for (int i = 0; i < 10; i++) {
			medals.medals[i] = ui ("Medal" + (i + 1), medalsObject);
		}
		set (over, "medal", medals);
		set (over, "hunterRepresenter", hunterRepresenter);
		set (over, "txtUnlock", text ("Unlock", overObject));
		set (over, "translateY", translateY);
		set (over, "popupMiss", ui ("PopupMiss", overObject).AddComponent<PopupMiss> ());
		button ("Replay", overObject, over.Play_Click);
		button ("Home", overObject, over.Home_Click);
		button ("OverLeaderBoard", overObject, over.LeaderBoard_Click);
		button ("OverAchievements", overObject, over.Achievements_Click);
		button ("Share", overObject, over.ShareScore_Click);
	}

	static void makeTutorialUI (HunterRepresenter hunterRepresenter, PlayerStatusController playerStatus, TilesManager tilesManager)
	{
		GameObject tutorialObject = new GameObject ("TutorialUI", typeof (RectTransform));
		TutorialUI tutorial = set (tutorialObject.AddComponent<TutorialUI> (), "hunterRepresenter", hunterRepresenter);
		set (tutorial, "txtTip", text ("Tip", tutorialObject));
		set (tutorial, "txtComment", text ("Comment", tutorialObject));
		set (tutorial, "playerStatus", playerStatus);
		set (tutorial, "tileManager", tilesManager);
		// leftHand, rightHand and tipPanel get Image components, while midtHand gets the MidHand
		// object itself.
		set (tutorial, "leftHand", ui ("LeftHand", tutorialObject).AddComponent<Image> ());
		set (tutorial, "rightHand", ui ("RightHand", tutorialObject).AddComponent<Image> ());
		set (tutorial, "midtHand", ui ("MidHand", tutorialObject));
		set (tutorial, "tipPanel", ui ("TipPanel", tutorialObject).AddComponent<Image> ());
		button ("ExitTutorial", tutorialObject, tutorial.ExitTutorial_Click);
	}

	/// <summary>
	/// This writes value into the field named field on target through Engine.SetField, then returns
	/// target so calls can be nested.
	/// </summary>
	static T set<T> (T target, string field, object value)
	{
		Engine.SetField (target, field, value);
		return target;
	}

	/// <summary>
	/// Makes a plain named object under parent, with an ordinary Transform.
	/// </summary>
	static GameObject child (string name, GameObject parent)
	{
		GameObject go = new GameObject (name);
		go.transform.SetParent (parent.transform);
		return go;
	}

	/// <summary>
	/// Works like child, but the new object is a UI element with a RectTransform.
	/// </summary>
	static GameObject ui (string name, GameObject parent)
	{
		GameObject go = new GameObject (name, typeof (RectTransform));
		go.transform.SetParent (parent.transform);
		return go;
	}

	static Text text (string name, GameObject parent)
	{
		return ui (name, parent).AddComponent<Text> ();
	}

	/// <summary>
	/// The handler is added as a listener on the new button's onClick.
	/// </summary>
	static Button button (string name, GameObject parent, UnityAction handler)
	{
		Button result = ui (name, parent).AddComponent<Button> ();
		result.onClick.AddListener (handler);
		return result;
	}
}
