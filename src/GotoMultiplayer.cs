/*
 * A button that shrinks while pressed. On release it restores scale, plays a sound and turns off
 * its collider. It then sets multiplayer on blackFade's GoToGame and starts that object's Fade.
 */
using UnityEngine;

public class GotoMultiplayer : MonoBehaviour
{
	private Vector3 originalSize;
	public GameObject blackFade;

	void Start ()
	{
		originalSize = transform.localScale;
	}

	void OnMouseDown ()
	{
		transform.localScale *= 0.9f;
	}

	void OnMouseUp ()
	{
		transform.localScale = originalSize;
		GetComponent<AudioFromAnim> ().PlayOnTouch (1);
		GetComponent<BoxCollider2D> ().enabled = false;
		blackFade.GetComponent<GoToGame> ().multiplayer = true;
		blackFade.GetComponent<Animator> ().SetBool("Fade", true);
	}
}
