/*
 * Back button that, on release, restores its pressed scale, plays a sound, disables its collider
 * and starts the fade, then after 0.5 s shows glowInferior's sprite, clears the fade, waits
 * briefly, activates menuGameMode and deactivates its grandparent screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackUltimateMultiplayer : MonoBehaviour {
	
	private Vector3 originalSize;

	public GameObject glowInferior, menuGameMode;
	public Animator blackFade;

	void Start(){

		originalSize = transform.localScale;

	}//Start

	IEnumerator MainMenuMultiplayer(){
		yield return new WaitForSeconds (0.5f);
		glowInferior.transform.GetComponent<SpriteRenderer> ().enabled = true;
		blackFade.SetBool ("Fade", false);
		yield return new WaitForSeconds (0.01f);
		menuGameMode.gameObject.SetActive (true);
		// Deactivating the grandparent also deactivates this object and stops the coroutine, so it
		// comes last.
		transform.parent.parent.gameObject.SetActive (false);//selectHostorJoinGame

	}//MainMenuMultiplayer

	private void OnMouseDown() {

		GetComponent<Animator> ().enabled = false;
		transform.localScale *= 0.9f;

	}//OnMouseDown

	private void OnMouseUp(){

		transform.localScale = originalSize;
		GetComponent<Animator> ().enabled = true;
		GetComponent<AudioFromAnim> ().PlayOnTouch (1f);

		GetComponent<BoxCollider2D> ().enabled = false;

		blackFade.SetBool ("Fade", true);

		StartCoroutine (MainMenuMultiplayer ());

	}//OnMouseUp

}//BackUltimateMultiplayer
