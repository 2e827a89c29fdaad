/*
 * A back button for the level select that works on tap or on Escape. Both paths play the clip,
 * restore scale and reverse the grow on the first child of level select's child 7. They also set
 * level select's enter to 0 and turn off the coin bar collider.
 */
using UnityEngine;

public class LevelSelectBackButton : MonoBehaviour {
	private Vector3 originalSize;
	public GameObject levelSelect,backStore, robotButton, mainCamera, coinBar, store;
	public AudioClip sound;
	private AudioSource sfxSource;
	// Use this for initialization
	void Start () {
		originalSize = transform.localScale;
	}
	
	void OnEnable(){
		// Takes the camera's second AudioSource, so the camera needs at least two.
		sfxSource = mainCamera.GetComponents<AudioSource>()[1];
	}
	void Update(){
		// Escape counts only while the coin bar collider is on and the store is closed; turning
		// that collider off below stops repeat presses from firing again.
		if (transform.parent.gameObject.activeSelf && coinBar.GetComponent<BoxCollider2D>().enabled && store.gameObject.activeSelf == false && Input.GetKeyUp (KeyCode.Escape)) {

			sfxSource.PlayOneShot(sound);
			transform.localScale = originalSize;
			levelSelect.transform.GetChild (7).GetChild (0).GetComponent<Animator> ().SetBool ("Grow", false);
			levelSelect.GetComponent<Animator> ().SetInteger ("enter", 0);

			coinBar.GetComponent<BoxCollider2D> ().enabled = false;
		}
	}
	void OnMouseDown(){
		transform.localScale *= 0.9f;
	}
	void OnMouseUp(){
		sfxSource.PlayOneShot(sound);
		transform.localScale = originalSize;
		levelSelect.transform.GetChild (7).GetChild (0).GetComponent<Animator> ().SetBool ("Grow", false);
		levelSelect.GetComponent<Animator> ().SetInteger ("enter", 0);

		coinBar.GetComponent<BoxCollider2D> ().enabled = false;

	}

}
