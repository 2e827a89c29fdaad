/*
 * A press shrinks the button to 90%; the release restores the scale, plays a sound, fades to
 * black, and moves clickability from sibling 0 to this object.
 */
using UnityEngine;

public class ReadyHost : MonoBehaviour {

	private Vector3 originalSize;

	public Animator blackFade;

	// Use this for initialization
	void Start () {

		originalSize = transform.localScale;

	}

	/// <summary>
	/// The Animator is disabled so it can't override the pressed scale.
	/// </summary>
	void OnMouseDown() {

		GetComponent<Animator>().enabled = false;
		transform.localScale *= 0.90f;

	}

	void OnMouseUp() {

		transform.localScale = originalSize;
		GetComponent<Animator>().enabled = true;
		GetComponent<AudioFromAnim>().PlayOnTouch(1f);
		blackFade.SetBool("Fade", true);
		GetComponent<BoxCollider2D>().enabled = true;
		transform.parent.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;

	}

}
