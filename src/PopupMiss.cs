/*
 * Shows a miss popup and plays a sound for 1.3 seconds, then hides the popup and runs the callback
 * given to StartShowingPopup.
 */
using UnityEngine;
using System.Collections;
using System;

public class PopupMiss : MonoBehaviour {

	void Awake () 
	{
		gameObject.SetActive (false);
	}
	

	Action actionCallback;

	const float PERIOD = 1.3f;

	public void StartShowingPopup (Action callback)
	{
		gameObject.SetActive (true);
		actionCallback = callback;

		SoundManager.Current.PlayMiss ();
		StartCoroutine (wait ());
	}
	

	IEnumerator wait ()
	{
		yield return new WaitForSeconds (PERIOD);
		gameObject.SetActive (false);
		actionCallback ();
	}
}
