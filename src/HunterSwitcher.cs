/*
 * Runs the hunter picker shown before play: a carousel of a centre hunter with left and right
 * neighbours, slid by touch or mouse drags or by the slide buttons. A single scrollPosition from
 * -1 to 1 sets positions and scales each frame. On release, restorePosition either snaps back to 0
 * or finishes the slide, and crossing ±1 makes a neighbour the new centre. Purchases and restores
 * go through MyPaymentManager and report back through PurchaseComplete and the Restore methods,
 * while inPurchaseProcessFlag freezes sliding. On entering play the chosen hunter is handed to
 * HunterRepresenter and the switcher disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class HunterSwitcher : MonoBehaviour {

	/// <summary>
	/// World x at which hidden neighbours wait; a full slide moves a hunter by this distance.
	/// </summary>
	const float MaxX = 3.5f;
	const float MidX = 1.0f;
	/// <summary>
	/// Slide speed in scroll units per second after the carousel is released.
	/// </summary>
	const float RESTORE_SPEED = 15.0f;

	const string KEY_LAST_HUNTER = "lastUsedHunter";

	const string TEXT_HIGHSCORE = "{0} HIGH SCORE";
	const string TEXT_UNLOCK_PREVIOUS = "UNLOCK PREVIOUS DOG FIRST";

	HunterSwitcher() {
        Current = this;
    }

	public bool InPurchaseProcessFlag {
		get {
			return inPurchaseProcessFlag;
		}
	}

    bool isCurrentHunterAvailable;
    public bool IsCurrentHunterAvailable {
        get {
            return isCurrentHunterAvailable;
        }
    }

	public static HunterSwitcher Current {
		get;
		private set;
	}

	[SerializeField]
	Button btnPlay;
	[SerializeField]
	GameObject lockedPanel;
	[SerializeField]
	Text txtHighScore;
	[SerializeField]
	Button btnBuyHunter;
	[SerializeField]
	GameObject restoringPanel;
	[SerializeField]
	Camera staticCamera;

	HunterRepresenter hunterRepresenter;
	GameObject hunterCenter;
	GameObject hunterLeft;
	GameObject hunterRight;

	int hunterIndexCenter;
	int hunterIndexLeft;
	int hunterIndexRight;
	/// <summary>
	/// Last slot in the carousel, which wraps from maxIndex back to 0.
	/// </summary>
	int maxIndex;

	float hunterY;
	float scrollPosition;
	float restoreSpeed;

	bool inPurchaseProcessFlag = false;

	// control data
	Vector2 lastTouchPosition;
	bool validTouch;
	Vector3 lastMousePosition;
	bool validMouse;

	void Awake() {
		restoringPanel.SetActive(false);

		hunterRepresenter = GetComponent<HunterRepresenter>();

		int lastHunter = PlayerPrefs.GetInt(KEY_LAST_HUNTER, 0);
		maxIndex = 9;
		// maxIndex becomes the first Locked slot, so the carousel holds every unlocked slot plus
		// one locked placeholder. Example: Playable, Playable, OnSale, Locked gives maxIndex 3;
		// with all ten unlocked it stays 9.
		for(int i = 0; i < 10; i++) {
			if(hunterRepresenter.GetHunterAvailability(i) == HunterAvailability.Locked) {
				maxIndex = i;
				break;
			}
		}
		hunterCenter = hunterRepresenter.CreateHunter(lastHunter).gameObject;
		// Height comes from the representer's scene hunter so the carousel lines up with it.
		Vector3 pos = hunterRepresenter.Hunter.transform.position;
		pos.x = 0;
		hunterCenter.transform.position = pos;
		hunterIndexCenter = lastHunter;
		hunterY = pos.y;
		getLeftAndRightHunter();

		GameCommon gameCommon = GameCommon.Current;
		gameCommon.GameStateToPlay.AddListener(gameCommon_GameStateToPlay);

		// The last hunter is stored only when it was playable, so the starting centre counts as
		// available.
		isCurrentHunterAvailable = true;

        // Drags only count when they start within 2 world units above or below the hunters.
        minY = hunterY - 2.0f;
        maxY = hunterY + 2.0f;

		updateUI();
	}

	void getLeftAndRightHunter() {
		// Neighbours wrap around: centre maxIndex has 0 on its right, and centre 0 has maxIndex on
		// its left. Both start at zero scale at ±MaxX.
		if(hunterIndexCenter == maxIndex) {
			hunterIndexRight = 0;
		} else {
			hunterIndexRight = hunterIndexCenter + 1;
		}
		if(hunterIndexCenter == 0) {
			hunterIndexLeft = maxIndex;
		} else {
			hunterIndexLeft = hunterIndexCenter - 1;
		}
		hunterLeft = getGameObjectForHunter(hunterIndexLeft);
		hunterLeft.transform.position = new Vector3(-MaxX, hunterY);
		hunterLeft.transform.localScale = Vector3.zero;
		hunterRight = getGameObjectForHunter(hunterIndexRight);
		hunterRight.transform.position = new Vector3(MaxX, hunterY);
		hunterRight.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// Playable and on-sale slots show their real hunter; locked slots show a shared placeholder
	/// prefab.
	/// </summary>
	GameObject getGameObjectForHunter(int index) {
		GameObject hunterObject = null;
		switch(hunterRepresenter.GetHunterAvailability(index)) {
		case HunterAvailability.Playable:
		case HunterAvailability.OnSale:
			hunterObject = hunterRepresenter.CreateHunter(index).gameObject;
			break;
		case HunterAvailability.Locked:
			hunterObject = Instantiate(Resources.Load<GameObject>("Hunters/LockedHunter"));
			break;
		default:
			break;
		}
		return hunterObject;
	}

	float minY;
	float maxY;
    void Update () {
		// hunterY follows the representer's hunter each frame, so the carousel tracks its height.
		hunterY = hunterRepresenter.Hunter.transform.position.y;
		// Input is read by priority: nothing while purchasing, then a single touch, then the left
		// mouse button. The carousel settles only when there is neither.
		if(inPurchaseProcessFlag) {
			// nothing
		} else if(Input.touchCount == 1) {
			scrollByTouches();
		} else if (Input.GetMouseButton (0)) {
			scrollByMouse();
		} else {
			restorePosition ();
		}
		updateToPosition();
	}

	void scrollByTouches() {
		Touch touch = Input.GetTouch(0);
		if(touch.phase == TouchPhase.Began) {
			float y = staticCamera.ScreenToWorldPoint(touch.position).y;
			// A drag that begins outside the band is ignored until the next touch begins.
			validTouch = (y >= minY && y <= maxY);
			lastTouchPosition = touch.position;
		} else if(validTouch) {
			float dx = staticCamera.ScreenToWorldPoint(touch.position).x - staticCamera.ScreenToWorldPoint(lastTouchPosition).x;
			// World x movement divided by the design width, so dragging half the design width
			// changes scrollPosition by 0.5.
			scrollPosition += dx / ResolutionSetter.DesignWidth;
			lastTouchPosition = touch.position;
		}
	}

	void scrollByMouse() {
		if(Input.GetMouseButtonDown(0)) {
			Vector3 pos = staticCamera.ScreenToWorldPoint(Input.mousePosition);
			validMouse = (pos.y >= minY && pos.y <= maxY);
			lastMousePosition = pos;
		} else if (validMouse) {
			Vector3 pos = staticCamera.ScreenToWorldPoint(Input.mousePosition);
			float dx = pos.x - lastMousePosition.x;
			lastMousePosition = pos;
			scrollPosition += dx / ResolutionSetter.DesignWidth;
		}
	}

	void restorePosition() {
		// A release within about 0.286 of centre springs back to 0; one further out carries on to
		// ±1 and completes the slide. Example: at 0.2 the speed is -15, and the first step landing
		// in (-0.286, 0) snaps to 0. At 0.5 the speed is +15 and scrollPosition passes 1, which
		// updateToPosition turns into a switch.
		float maxRestoreRange = 0.5f / 1.75f;
		if(scrollPosition != 0) {
			if(scrollPosition < -maxRestoreRange) {
				restoreSpeed = -RESTORE_SPEED;
			} else if(scrollPosition < 0) {
				restoreSpeed = RESTORE_SPEED;
			} else if(scrollPosition < maxRestoreRange) {
				restoreSpeed = -RESTORE_SPEED;
			} else {
				restoreSpeed = RESTORE_SPEED;
			}
		} 
		// With scrollPosition at 0 and no slide running there is nothing to do; otherwise
		// restoreSpeed keeps its value between frames.
		if(restoreSpeed == 0)
			return;
		scrollPosition += restoreSpeed * Time.deltaTime;
		// Stops once the slide has crossed zero into the near range on the other side, so the snap
		// back ends exactly at 0.
		if((restoreSpeed > 0 && scrollPosition > 0 && scrollPosition < maxRestoreRange) || (restoreSpeed < 0 && scrollPosition > -maxRestoreRange && scrollPosition < 0) ) {
			scrollPosition = 0;
			restoreSpeed = 0;
		}
	}

	void updateToPosition() {
        float hunterCenterScale = 0;
		// Past ±1 the slide is finished: a neighbour becomes centre and nothing is drawn this
		// frame. Exactly ±1, as set by the slide buttons, is drawn as the finished slide and goes
		// past 1 on the next restorePosition step.
		if (scrollPosition > 1.0f) {
			scrollPosition = 1.0f;
			newHunterSet();
			restoreSpeed = 0;
			return;
		} else if (scrollPosition < -1.0f) {
			scrollPosition = -1.0f;
			newHunterSet();
			restoreSpeed = 0;
			return;
		}

		// left hunter
		if (scrollPosition >= 0) {
			// The left hunter grows in as the scroll goes positive. Example: at 0.5 it sits at x
			// -1.75 with scale 0.4, while the centre sits at 1.75 with scale 0.4.
			hunterLeft.transform.position = new Vector3(MaxX * (scrollPosition - 1), hunterY);
			hunterLeft.transform.localScale = Vector3.one * scrollPosition * 0.8f;
		} else {
			hunterLeft.transform.position = new Vector3(-MaxX, hunterY);
			hunterLeft.transform.localScale = Vector3.zero;
		}

		// right hunter
		if (scrollPosition <= 0) {
			hunterRight.transform.position = new Vector3(MaxX * (scrollPosition + 1), hunterY);
			// Negating makes the scale positive for a negative scroll, mirroring the left hunter.
			hunterRight.transform.localScale = -Vector3.one * scrollPosition * 0.8f;
		} else {
			hunterRight.transform.position = new Vector3(MaxX, hunterY);
			hunterRight.transform.localScale = Vector3.zero;
		}

		// center hunter
		hunterCenter.transform.position = new Vector3(scrollPosition * MaxX, hunterY);
		hunterCenterScale = 1.0f - Mathf.Abs(scrollPosition);
		hunterCenter.transform.localScale = new Vector3(hunterCenterScale, hunterCenterScale, hunterCenterScale) * 0.8f;
	}

	void newHunterSet() {
		// After clamping, 1 means the carousel slid right, so the left hunter moves to the centre;
		// otherwise the right one does. The hunter on the far side is destroyed, and both
		// neighbours are then rebuilt.
		if (scrollPosition == 1) {
			DestroyObject(hunterCenter);
			DestroyObject(hunterRight);
			hunterIndexCenter = hunterIndexLeft;
			hunterCenter = hunterLeft;
		} else {
			DestroyObject(hunterCenter);
			DestroyObject(hunterLeft);
			hunterIndexCenter = hunterIndexRight;
			hunterCenter = hunterRight;
		}
		getLeftAndRightHunter();
		scrollPosition = 0;

        // Only playable hunters can start play; on-sale and locked ones keep the play button
        // hidden.
        isCurrentHunterAvailable = hunterRepresenter.IsHunterPlayable(hunterIndexCenter);

        updateUI();
    }

	void gameCommon_GameStateToPlay() {
		// Outside the tutorial, the centre hunter becomes the game's hunter only when playable,
		// and its index is stored as the last used. In the tutorial, slot 0 is used and all
		// carousel hunters are destroyed.
		if(!GameCommon.Current.TutorialFlag) {
			if(isCurrentHunterAvailable) {
				hunterRepresenter.Hunter = hunterCenter.GetComponent<HunterController>();
				DestroyObject(hunterLeft);
				DestroyObject(hunterRight);
				PlayerPrefs.SetInt(KEY_LAST_HUNTER, hunterIndexCenter);
				PlayerPrefs.Save();
			}
		} else {
			HunterController hunter = hunterRepresenter.CreateHunter(0);
			hunter.transform.position = hunterCenter.transform.position;
			hunterRepresenter.Hunter = hunter;

			DestroyObject(hunterLeft);
			DestroyObject(hunterRight);
			DestroyObject(hunterCenter);
		}
		// Runs once per scene: the listener is removed and the switcher disabled, so later replays
		// keep this hunter.
		hunterRepresenter.Hunter.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

        GameCommon.Current.GameStateToPlay.RemoveListener(gameCommon_GameStateToPlay);
        enabled = false;
    }

    /// <summary>
    /// Same handover as the tutorial path: slot 0 replaces the carousel and the switcher stops
    /// updating.
    /// </summary>
    public void setupForCredits() {
        HunterController hunter = hunterRepresenter.CreateHunter(0);
        hunter.transform.position = hunterCenter.transform.position;
        hunterRepresenter.Hunter = hunter;

        DestroyObject(hunterLeft);
        DestroyObject(hunterRight);
        DestroyObject(hunterCenter);

        lockedPanel.SetActive (false);
		enabled = false;
    }

	void updateUI() {
		btnPlay.gameObject.SetActive(IsCurrentHunterAvailable);
		// OnSale shows the slot's score cost with the buy button; Locked asks for the previous
		// slot first and hides the buy button.
		switch(hunterRepresenter.GetHunterAvailability(hunterIndexCenter)) {
		case HunterAvailability.OnSale:
			lockedPanel.SetActive(true);
			txtHighScore.text = string.Format(TEXT_HIGHSCORE, hunterRepresenter.GetHunterPointCost(hunterIndexCenter));
			btnBuyHunter.gameObject.SetActive(true);
			break;
		case HunterAvailability.Playable:
			lockedPanel.SetActive(false);
			break;
		case HunterAvailability.Locked:
			lockedPanel.SetActive(true);
			txtHighScore.text = TEXT_UNLOCK_PREVIOUS;
			btnBuyHunter.gameObject.SetActive(false);
			break;
		default:
			break;
		}
	}

	public void ButtonSlideLeft_Click() {
		if(inPurchaseProcessFlag) {
			return;
		}
		scrollPosition = 1.0f;
        updateToPosition();
	}

	public void ButtonSlideRight_Click() {
		if(inPurchaseProcessFlag) {
			return;
		}
		scrollPosition = -1.0f;
        updateToPosition();
    }

	void unlockCenterHunter() {
		hunterRepresenter.UnlockHunter(hunterIndexCenter);
		isCurrentHunterAvailable = true;
		lockedPanel.SetActive (false);
		btnPlay.gameObject.SetActive (true);
		// One more slot joins the carousel, matching the slot UnlockHunter just put on sale.
		if(maxIndex < 9) {
			maxIndex++;
		}
		// The neighbours were made while the next slot was locked, so they are made again.
		DestroyObject(hunterLeft);
		DestroyObject(hunterRight);
		getLeftAndRightHunter();
	}

	public void PurchaseButton_Click() {
		if(inPurchaseProcessFlag) {
			return;
		}
		// Set first, so repeated taps and sliding are blocked until PurchaseComplete clears it.
		inPurchaseProcessFlag = true;
		txtHighScore.text = "purchasing...";
		btnBuyHunter.interactable = false;
		// While fewer than three purchases have been made, a tip is shown first and the purchase
		// starts when it is dismissed.
		if(MyPaymentManager.PurchaseCount < 3) {
			PlatformCommon.ShowMessage("PURCHASE TIP", "Ad will be removed after purchasing 3 dogs", () => {
				buyHunter();
			});
		} else {
			buyHunter();
		}
	}

	void buyHunter() {
		// Registers this switcher with MyPaymentManager before asking for the centre slot;
		// PurchaseComplete clears the registration.
		MyPaymentManager.HunterSwitcher = this;
		MyPaymentManager.buyHunter(hunterIndexCenter);
	}

	public void RestoreButton_Click() {
		restoringPanel.SetActive(true);
		// Cleared for each restore, so a failure in an earlier attempt does not suppress this one.
		restorationFailedFlag = false;
		MyPaymentManager.HunterSwitcher = this;
		MyPaymentManager.RestoreInAppPurchases ();
	}

	public void PurchaseComplete(bool successful) {
		if(successful) {
			unlockCenterHunter();
            // The achievement index is the unlocked slot index.
            MyGameCenter.Current.CompleteAchievement (hunterIndexCenter);
			PlatformCommon.ShowMessage("Dog and Chicken", "Succeeds! Thanks for purchasing.", () => {
				// Ads are removed right after the third purchase; later purchases skip this.
				if(MyPaymentManager.PurchaseCount == 3) {
					MyAdManager.Current.removeAd ();
					PlatformCommon.ShowMessage("Dog and Chicken", "Congratulation! Ads are removed.", null);
				} 
			});
		} else {
			txtHighScore.text = string.Format(TEXT_HIGHSCORE, hunterRepresenter.GetHunterPointCost(hunterIndexCenter));
			PlatformCommon.ShowMessage("Dog and Chicken", "Purchase failed!", null);
		}
		inPurchaseProcessFlag = false;
		btnBuyHunter.interactable = true;
		MyPaymentManager.HunterSwitcher = null;
	}

	int maxHunterRestored;
	public void RestoreComplete(int hunterIndex) {
		// Keeps the highest slot index reported during the restore, starting from 0.
		if(hunterIndex > maxHunterRestored) {
			maxHunterRestored = hunterIndex;
		}
	}

	bool restorationFailedFlag;
	public void RestoreFailed() {
		restorationFailedFlag = true;
		restoringPanel.SetActive(false);
		PlatformCommon.ShowMessage("Dog and Chicken", "Failed to restore. Try again later.", null);
	}

	public void RestoreCompleteAll() {
		// After a reported failure the completion is ignored, since the restoring panel is already
		// closed.
		if(restorationFailedFlag) {
			return;
		}
		restoringPanel.SetActive(false);
		// Unlocks each slot up to the highest restored one by passing that slot's cost as a score.
		// Example: highest restored 4 gives 140, making slots 0 to 4 playable and putting slot 5
		// on sale.
		hunterRepresenter.UnlockHuntersByScore (hunterRepresenter.GetHunterPointCost(maxHunterRestored));
		if(MyPaymentManager.PurchaseCount >= 3) {
			MyAdManager.Current.removeAd ();
		}

		// Reloading the first scene rebuilds the carousel from the saved availability.
		PlatformCommon.ShowMessage("Dog and Chicken", "Restoration completed!", () => { Application.LoadLevel(0); });
	}
 
}
