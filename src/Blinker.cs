/*
 * Cycles blinkObject through five timed on/off steps, holding each state for its timeline entry in
 * seconds and wrapping after the last step, a 3-second on state.
 */
using UnityEngine;

public class Blinker : MonoBehaviour {

	[SerializeField]
	GameObject blinkObject;

	bool[] state = new bool[]{true, false, true, false, true};
	float[] timeline = new float[]{1f, 0.1f, 0.05f, 0.1f, 3f};
	float value;

	const int maxIndex = 4;

	int target;
	
	void Start ()
	{
		blinkObject.SetActive (state[0]);
	}
	
	void Update ()
	{
		value += Time.deltaTime;
		if (value > timeline[target]) {
			if (target == maxIndex) {
				target = 0;
			}else {
				target += 1;
			}
			value = 0;
			blinkObject.SetActive (state[target]);
		}
	}
}
