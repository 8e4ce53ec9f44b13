/*
 * Slides a UI element vertically to a target y at constant speed over time seconds, clamping the
 * final step, then disables itself and raises FinishMoving. An immediate move jumps straight to y
 * without enabling the component or raising the event.
 */
using UnityEngine;
using System;

public class TranslateY : MonoBehaviour {

	RectTransform rectTransform;

	[SerializeField] float targetY;
	float speedY;

	[SerializeField] float time = 0.2f;

	public event Action FinishMoving;

	void Awake ()
	{
		enabled = false;
		rectTransform = GetComponent <RectTransform> ();
	}

#region public

	public void MoveToY (float y, bool immediately = false)
	{
		if (immediately) {
			Vector2 anchoredPosition = rectTransform.anchoredPosition;
			anchoredPosition.y = y;
			rectTransform.anchoredPosition = anchoredPosition;
		}else {
			enabled = true;
			targetY = y;
			speedY = (y - rectTransform.anchoredPosition.y) / time;
		}
	}

#endregion

	void Update ()
	{
		if (rectTransform.anchoredPosition.y == targetY) {
			enabled = false;
			if (FinishMoving != null) {
				FinishMoving();
			}
			return;
		}

		Vector2 anchoredPosition = rectTransform.anchoredPosition;
		anchoredPosition.y += speedY * Time.deltaTime;
		// Clamping makes the position equal targetY exactly, which the equality check in the next
		// Update needs in order to stop.
		if (anchoredPosition.y > targetY && speedY > 0 || anchoredPosition.y < targetY && speedY < 0) {
			anchoredPosition.y = targetY;
		}

		rectTransform.anchoredPosition = anchoredPosition;
	}
}
