/*
 * Quit-dialog Yes button: release plays a sound, disables its collider so it cannot be tapped
 * twice, and quits the application after a one-second wait.
 */
using System.Collections;
using UnityEngine;

public class YesExit : MonoBehaviour {

	private Vector3 originalSize;

	// Use this for initialization
	void Start () {
		originalSize = transform.localScale;
	}

	IEnumerator QuitGame() {
		yield return new WaitForSeconds (1.0f);
		Application.Quit ();
	}

	void OnMouseDown() {
		GetComponent<Animator> ().enabled = false;
		this.transform.localScale = this.transform.localScale * 0.9f;
	}

	void OnMouseUp() {
		GetComponent<AudioFromAnim>().PlayOnTouch(1.0f);

		this.transform.localScale = originalSize;
		GetComponent<BoxCollider2D> ().enabled = false;
		GetComponent<Animator> ().enabled = true;
		StartCoroutine(QuitGame());
	}
}
