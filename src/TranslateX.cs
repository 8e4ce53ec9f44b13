/*
 * Slides a UI element horizontally to a target x at constant speed over time seconds, clamping the
 * last step. It then disables itself and raises FinishMoving.
 */
using UnityEngine;
using System;

public class TranslateX : MonoBehaviour {

	RectTransform rectTransform;

	[SerializeField] float targetX;
	float speedX;

	[SerializeField] float time = 0.2f;

	public event Action FinishMoving;

	void Awake ()
	{
		rectTransform = GetComponent <RectTransform> ();
		enabled = false;
	}

	public void MoveToX (float x)
	{
		enabled = true;
		targetX = x;
		// Speed comes from the current distance: moving from 0 to -768 over 0.2 s gives -3840
		// units per second.
		speedX = (x - rectTransform.anchoredPosition.x) / time;
	}

	void Update ()
	{
		if (rectTransform.anchoredPosition.x == targetX) {
			enabled = false;
			if (FinishMoving != null) {
				FinishMoving();
			}
			return;
		}

		Vector2 anchoredPosition = rectTransform.anchoredPosition;
		anchoredPosition.x += speedX * Time.deltaTime;
		if (anchoredPosition.x > targetX && speedX > 0 || anchoredPosition.x < targetX && speedX < 0) {
			anchoredPosition.x = targetX;
		}

		rectTransform.anchoredPosition = anchoredPosition;
	}
}
