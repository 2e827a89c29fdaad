/*
 * The single-player button on the mode menu. Release restores scale, plays a sound, turns off its
 * own collider and stops sibling 0's animator. It also reverses the grow and font-fade animations
 * on its siblings. A coroutine then waits 0.1 s, brings up character select and the coin bar, and
 * hides this menu.
 */
using UnityEngine;
using System.Collections;

public class GotoSinglePlayer : MonoBehaviour {
	private Vector3 originalSize;
	public GameObject characterSelect, maskParent, coinBar;

	// Use this for initialization
	void Start () {
		originalSize = transform.localScale;
	}

	IEnumerator EnterSinglePlayer(){
		// Everything below runs 0.1 s after release.
		yield return new WaitForSeconds(0.1f);
		characterSelect.SetActive(true);
		maskParent.gameObject.SetActive(true);
		characterSelect.GetComponent<Animator>().SetInteger("enter", 2);
		characterSelect.transform.GetChild(4).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
		characterSelect.transform.GetChild(6).GetComponent<Animator>().SetBool("Grow", true);
		coinBar.SetActive(true);
		coinBar.GetComponent<Animator>().SetBool("Enter", true);
		// Points the coin bar at character select, so its store coroutine takes the
		// DeactivateCharacter path.
		coinBar.transform.GetComponent<CoinBarMainMenu>().character = true;
		characterSelect.transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = true;
		characterSelect.transform.GetChild(6).GetComponent<CircleCollider2D>().enabled = true;
		coinBar.GetComponent<BoxCollider2D>().enabled = true;
		// Comes last because deactivating the parent also deactivates this object, which stops any
		// coroutine running on it.
		transform.parent.gameObject.SetActive(false);
		
	}

	void OnMouseDown(){
		transform.localScale *= 0.9f;
	}
	void OnMouseUp(){
		transform.localScale = originalSize;
		GetComponent<AudioFromAnim> ().PlayOnTouch (1);
		GetComponent<BoxCollider2D> ().enabled = false;
		// All lookups below use fixed sibling indices, so reordering the parent's children changes
		// which objects are affected.
		transform.parent.GetChild(0).GetComponent<Animator>().enabled = false;
		//braces
		transform.parent.GetChild(2).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
		//single-multi
		transform.parent.GetChild(3).GetComponent<Animator>().SetBool("Font Fade In", false);
		transform.parent.GetChild(6).GetComponent<Animator>().SetBool("Font Fade In", false);
		transform.parent.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);
		StartCoroutine(EnterSinglePlayer());
	}
}
