/*
 * Shows a 3, 2, 1 countdown at one-second steps, then hides the panel and sets the game state to
 * Play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PanelResumeController : MonoBehaviour {

	const int InitialCounter = 3;

	[SerializeField]
	Text txtCounter;

	int counter;

	void Awake () {
		gameObject.SetActive(false);
	}

	public void StartCounter() {
		counter = InitialCounter;
		gameObject.SetActive(true);
		StartCoroutine(resumeGame());
	}

	IEnumerator resumeGame() {
		while(counter > 0) {
			txtCounter.text = counter.ToString();
			counter--;
			yield return new WaitForSeconds(1.0f);
		}
		gameObject.SetActive(false);
        GameCommon.Current.CurrentState = GameState.Play;
    }
}
