/*
 * Shows only the medal at index; an out-of-range index hides them all.
 */
using UnityEngine;

public class MedalsController : MonoBehaviour {

	public GameObject[] medals;

	void Awake ()
	{
	}

	public void SetMedal (int index)
	{
		for (int i = 0; i < medals.Length; i ++) {
			medals[i].SetActive (i == index);
		}
	}
}
