/*
 * Scrolls the credits panel upward at a constant speed, looping from its start, and loads scene 0
 * on any touch or click.
 */
using UnityEngine;

public class CreditsController : MonoBehaviour {
	[SerializeField] GameObject creditsPanel;

	RectTransform rectTransform;

	float rollUpHeight;
	[SerializeField] float rollUpTimeTotal = 30f;
	float rollUpSpeed;

	void Awake () {
		rectTransform = creditsPanel.GetComponent <RectTransform> ();
		// The panel's designed y is taken as the scroll length; the panel is moved to 0 and covers
		// that length in rollUpTimeTotal seconds, 30 by default.
		rollUpHeight = rectTransform.anchoredPosition.y;
		rollUpSpeed = rollUpHeight / rollUpTimeTotal;


		Vector2 anchoredPosition = rectTransform.anchoredPosition;
		anchoredPosition.y = 0;
		rectTransform.anchoredPosition = anchoredPosition;

		enabled = false;
	}

	void Update ()
	{
		if (Input.touchCount == 1|| Input.GetMouseButton (0)) {
			Application.LoadLevel (0);
			return;
		}
		Vector2 anchoredPosition = rectTransform.anchoredPosition;
		anchoredPosition.y += rollUpSpeed * Time.deltaTime;

		if (anchoredPosition.y > rollUpHeight) {
			anchoredPosition.y = 0;
		}

		rectTransform.anchoredPosition = anchoredPosition;
	}
}
