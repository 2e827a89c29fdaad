/*
 * Settings button on the main menu: a press shrinks it to 0.9 and stops its Animator, and release
 * restores the scale, restarts the Animator, plays a sound and runs a coroutine. That coroutine
 * shrinks the menu items one by one, then swaps the main menu for the settings menu.
 */
using System.Collections;
using UnityEngine;

public class SettingsButton : MonoBehaviour {

	private Vector3 originalSize;
	public GameObject mainMenu;
	public GameObject settingsMenu;
	public GameObject mainCamera;

	// Use this for initialization
	void Start () {
		originalSize = transform.localScale;
	}

	void OnMouseDown() {
		this.transform.localScale = this.transform.localScale * 0.9f;
		GetComponent<Animator> ().enabled = false;
	}
	void OnMouseUp() {

		GetComponent<AudioFromAnim>().PlayOnTouch(1.0f);

		this.transform.localScale = originalSize;
		GetComponent<Animator> ().enabled = true;
		StartCoroutine (DeactivateButton ());
	}

	/// <summary>
	/// Same order as the play button's exit with a 0.3 s pause; the waits add up to 0.05 × 5 + 0.3
	/// + 0.125 = 0.675 s before the menus swap.
	/// </summary>
	IEnumerator DeactivateButton() {
		yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild(3).GetComponent<Animator>().SetBool("Grow", false);
		yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild(2).GetComponent<Animator>().SetBool("Grow", false);
		yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild(1).GetComponent<Animator>().SetBool("Grow", false);
        mainMenu.transform.GetChild(6).GetComponent<Animator>().SetBool("enter", false);
        yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
        mainMenu.transform.GetChild(7).GetChild(0).GetComponent<Animator>().SetBool("enter", false);
        yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild (4).GetChild (0).GetComponent<Animator> ().SetBool ("Grow", false);
		yield return new WaitForSeconds (0.3f);
		mainMenu.transform.GetChild (10).GetChild (0).GetComponent <Animator>().SetBool ("Grow", false);
		mainMenu.transform.GetChild (11).GetChild (0).GetComponent <Animator>().SetBool ("Grow", false);
		yield return new WaitForSeconds (0.025f + 0.1f);
		mainMenu.SetActive (false);
		settingsMenu.SetActive (true);
		// Only the settings menu's child 14 is grown here.
		settingsMenu.transform.GetChild (14).GetChild (0).GetComponent<Animator> ().SetBool ("Grow", true);
	}
}
