/*
 * Shakes the camera vertically after Vibrate, with an amplitude that falls linearly from
 * amplitudeMax to zero over duration seconds while hunter following is switched off. When the
 * shake ends, the component disables itself and sets the game state to Over.
 */
using UnityEngine;

public class CameraVibrator : MonoBehaviour
{
	new Camera camera;
	HunterFollower hunterFollower;
		
	float originalY;
		
	[SerializeField]
	float duration = 0.2f;
	
	[SerializeField]
	float amplitudeMax = 0.5f;
	float angularSpeed = 90;
	float phaseInitial = 90f;
	
	float amplitude;
	float amplitudeRestoreSpeed = 1;
		
	float phase;

	void Awake ()
	{
		camera = GetComponent<Camera> ();
		// This is the linear decay rate; for example, 0.5 / 0.2 gives 2.5 units per second.
		amplitudeRestoreSpeed = amplitudeMax / duration;
		hunterFollower = GetComponent<HunterFollower> ();
	}
	
	public void Vibrate ()
	{
		amplitude = amplitudeMax;
		phase = phaseInitial;
		originalY = camera.transform.position.y;
						
		if (hunterFollower != null) {
			hunterFollower.enabled = false;
		}
	}
	
	void Update ()
	{
		if (amplitude == 0) {
			enabled = false;
			if (hunterFollower != null) {
				hunterFollower.enabled = false;
			}
			GameCommon.Current.CurrentState = GameState.Over;

			return;
		}



		amplitude -= amplitudeRestoreSpeed * Time.deltaTime;
		if (amplitude < 0) {
			amplitude = 0;
		}
				
		phase += angularSpeed * Time.deltaTime;
				
		float y = originalY + Mathf.Cos (phase) * amplitude;
		Vector3 position = camera.transform.position;
		position.y = y;
		camera.transform.position = position;
	}
}
