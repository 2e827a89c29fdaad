/*
 * DisableParent deactivates the parent, which also disables this object and runs OnDisable; that
 * starts the black square's Fade unless character is set.
 */
using UnityEngine;

public class CaveButtonAnimationEvent : MonoBehaviour {
	
	public GameObject blackSquare;
	public bool character;
	void DisableParent(){
		transform.parent.gameObject.SetActive (false);
	}
	void OnDisable(){
		if (!character) {
			blackSquare.GetComponent<Animator>().SetBool("Fade", true);
		}
	}
}
