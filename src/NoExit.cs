/*
 * Closes an exit-confirmation panel when this object is tapped, or when Escape is pressed while
 * the panel is active. DeactivateExitGame first disables this collider and sibling 1's collider,
 * then reverses the panel's animations. It waits 0.3 s for them, re-enables the main menu's four
 * colliders and deactivates the panel.
 */
using UnityEngine;
using System.Collections;

public class NoExit : MonoBehaviour {

	Vector3 originalSize;
	public GameObject mainMenu;
	
	void Start () {
		originalSize = transform.localScale;
	}

	void Update () {
		if (transform.parent.gameObject.activeSelf){
			// The collider is turned off once closing begins, so Escape cannot start a second
			// close.
			if (GetComponent<BoxCollider2D>().enabled){
				if (Input.GetKeyUp(KeyCode.Escape)){
					GetComponent<AudioFromAnim>().PlayOnTouch(1);
					StartCoroutine(DeactivateExitGame());
				}
			}
		}
	}

	IEnumerator DeactivateExitGame () {
		GetComponent<BoxCollider2D>().enabled = false;
		transform.parent.GetChild(1).GetComponent<BoxCollider2D>().enabled = false;
		transform.parent.GetChild(0).GetComponent<Animator>().SetBool("Grow",false);
		transform.parent.GetChild(1).GetComponent<Animator>().SetBool("Grow",false);
		transform.parent.GetChild(2).GetComponent<Animator>().SetBool("Grow",false);
		transform.parent.GetChild(3).GetComponent<Animator>().SetBool("Fade In",false);
		yield return new WaitForSeconds(0.3f);
		mainMenu.transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = true;
		mainMenu.transform.GetChild(1).GetComponent<CircleCollider2D>().enabled = true;
		mainMenu.transform.GetChild(2).GetComponent<CircleCollider2D>().enabled = true;
		mainMenu.transform.GetChild(3).GetComponent<CircleCollider2D>().enabled = true;
		transform.parent.gameObject.SetActive(false);
	}

	void OnMouseDown () {
		GetComponent<Animator>().enabled = false;
		transform.localScale = transform.localScale * 0.9f;
	}

	void OnMouseUp () {
		GetComponent<AudioFromAnim>().PlayOnTouch(1);
		transform.localScale = originalSize;
		GetComponent<Animator>().enabled = true;
		StartCoroutine(DeactivateExitGame());
	}
}
