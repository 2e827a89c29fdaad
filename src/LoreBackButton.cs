/*
 * A back button that closes the character lore panel, on tap or on Escape while the store is
 * closed. Both paths play a sound, reverse the grow on the panel's child 0, clear the store black
 * square's fade and re-enable character select's animator. A coroutine then waits 0.3 s, destroys
 * the panel's nested content and turns the character screen's colliders back on. Last, it hides
 * the panel.
 */
using UnityEngine;
using System.Collections;

public class LoreBackButton : MonoBehaviour {
	private Vector3 originalSize;
	public GameObject characterSelect, backCharacter, coinBar, store;
	public Animator storeBlackSquare;


	// Use this for initialization
	void Start () {
		originalSize = transform.localScale;
	}
	void Update(){
		if (transform.parent.gameObject.activeSelf && store.gameObject.activeSelf == false && Input.GetKeyUp (KeyCode.Escape)) {
			
			GetComponent<AudioFromAnim>().PlayOnTouch(1);
			transform.parent.GetChild (0).GetComponent<Animator>().SetBool ("Grow", false);
			storeBlackSquare.SetBool("Fade In", false);
			characterSelect.GetComponent<Animator>().enabled = true;
			StartCoroutine(DeactivateCharacter());
		}
	}
	IEnumerator DeactivateCharacter(){
		yield return new WaitForSeconds (0.3f);
		
		// The object is destroyed rather than hidden, so it has to be recreated before the panel
		// opens again; GetChild throws if any level of that chain is missing.
		Destroy(transform.parent.GetChild(0).GetChild(0).GetChild(0).gameObject);
		EnableCharacterChildButtons ();
		// Last step, since deactivating the parent also stops this coroutine.
		transform.parent.gameObject.SetActive (false);
	}

	/// <summary>
	/// Turns back on the colliders that the buy and store paths turned off.
	/// </summary>
	void EnableCharacterChildButtons(){
		backCharacter.GetComponent<CircleCollider2D> ().enabled = true;
		characterSelect.GetComponent<Animator> ().enabled = true;
		characterSelect.transform.GetChild (6).GetComponent<CircleCollider2D> ().enabled = true;
		coinBar.GetComponent<BoxCollider2D> ().enabled = true;
	}

	void OnMouseDown(){
		transform.localScale *= 0.9f;
	}
	void OnMouseUp(){
		transform.localScale = originalSize;
		GetComponent<AudioFromAnim> ().PlayOnTouch (1);
		transform.parent.GetChild (0).GetComponent<Animator>().SetBool ("Grow", false);
		storeBlackSquare.SetBool("Fade In", false);
		characterSelect.GetComponent<Animator>().enabled = true;
		StartCoroutine(DeactivateCharacter());
	}
}
