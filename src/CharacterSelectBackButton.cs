/*
 * Returns from the character select screen to the mode select screen when the button is released
 * or when Escape is pressed. Both paths run BacktoSelectMode. It first disables this button's
 * collider, then animates the character screen out and mode select in over about 0.7 seconds, and
 * only at the end deactivates its own parent.
 */
using System.Collections;
using UnityEngine;

public class CharacterSelectBackButton : MonoBehaviour
{
	private Vector3 originalSize;

	public GameObject selectMode;

	public GameObject characterSelect;

	public GameObject coinBar;

	public GameObject store;

	public GameObject loreComponents;

	public GameObject parentMask;

	private void Start()
	{
		originalSize = transform.localScale;
	}

	private void Update()
	{
		// Escape acts only while the parent is shown and neither the lore panel nor the store is
		// open.
		if (transform.parent.gameObject.activeSelf && !loreComponents.gameObject.activeSelf && !store.gameObject.activeSelf && Input.GetKeyUp(KeyCode.Escape))
		{
			GetComponent<AudioFromAnim>().PlayOnTouch(1f);
			StartCoroutine(BacktoSelectMode());
		}
	}

	private IEnumerator BacktoSelectMode()
	{
		// Disabled first so further taps during the waits below cannot start a second run.
		GetComponent<CircleCollider2D>().enabled = false;
		characterSelect.GetComponent<Animator>().SetInteger("enter", 1);
		parentMask.transform.GetChild(0).GetChild(0).GetComponent<Animator>()
			.SetBool("Grow", false);
		parentMask.transform.GetChild(1).GetChild(0).GetComponent<Animator>()
			.SetBool("Grow", false);
		characterSelect.transform.GetChild(4).GetChild(0).GetComponent<Animator>()
			.SetBool("Grow", false);
		coinBar.GetComponent<Animator>().SetBool("Enter", false);
		selectMode.gameObject.SetActive(true);
		characterSelect.transform.GetChild(6).GetComponent<Animator>()
			.SetBool("Grow", false);
		yield return new WaitForSeconds(0.3f);
		selectMode.transform.GetChild(2).GetChild(0).GetComponent<Animator>()
			.SetBool("Grow", true);
		selectMode.transform.GetChild(5).GetChild(0).GetComponent<Animator>()
			.SetBool("Grow", true);
		yield return new WaitForSeconds(0.1f);
		// Mode select's buttons get their colliders back only after their grow animations have
		// begun.
		selectMode.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
		selectMode.transform.GetChild(3).GetComponent<Animator>().SetBool("Font Fade In", true);
		selectMode.transform.GetChild(6).GetComponent<Animator>().SetBool("Font Fade In", true);
		selectMode.transform.GetChild(6).GetChild(0).GetComponent<Animator>()
			.SetBool("Font Fade In", true);
		selectMode.transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = true;
		selectMode.transform.GetChild(3).GetComponent<BoxCollider2D>().enabled = true;
		parentMask.gameObject.SetActive(false);
		// The last 0.3 s wait lets the out-animations play before the parent, and this button with
		// it, is deactivated.
		yield return new WaitForSeconds(0.3f);
		transform.parent.gameObject.SetActive(false);
	}

	private void OnMouseDown()
	{
		transform.localScale *= 0.9f;
	}

	private void OnMouseUp()
	{
		transform.localScale = originalSize;
		StartCoroutine(BacktoSelectMode());
	}
}
