/*
 * A popup that is hidden at Awake and hidden again by its OK button.
 */
using UnityEngine;

public class GamePopup : MonoBehaviour {

	void Awake ()
	{
		gameObject.SetActive (false);
	}

	public void OKButton_Click () 
	{
		gameObject.SetActive (false);
	}
}
