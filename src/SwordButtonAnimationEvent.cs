/*
 * Each ChangeFallAnimation call sets Fall on the next button in array order, and the counter
 * resets only in Start.
 */
using UnityEngine;

public class SwordButtonAnimationEvent : MonoBehaviour {

	public GameObject[] buttons;
	int currentIndex;
	Transform thisTransform;

	void Start () {
		currentIndex = 0;
	}

	void ChangeFallAnimation(){
		buttons[currentIndex].GetComponent<Animator>().SetBool("Fall",true);
		currentIndex ++;
	}
}
