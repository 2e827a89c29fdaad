/*
 * Drives a ready button: a press shrinks it, and a release checks the stored coin balance. On a
 * low balance it shows a not-enough-money message; otherwise it locks the lobby's inputs, fades to
 * black and starts one of six transition coroutines. The public flags choose the coroutine:
 * stranger, host or join, each with a first-match variant that first resets the lobby's animators
 * and a second-match variant that skips that reset. Each transition waits for the fade, activates
 * serverConnection and sets a mode flag on its child 0's BackThirdMultiplayer. It then clears the
 * fade, turns on that panel's children by fixed index and deactivates the lobby it came from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

public class ReadyButton : MonoBehaviour {

	/// <summary>
	/// Scale captured in Start; OnMouseUp restores it instead of dividing by 0.9, so repeated
	/// presses cannot make the size drift.
	/// </summary>
	private Vector3 originalSize;

	public GameObject characters;
	public GameObject blackFade;
	public GameObject serverConnection;
	public GameObject backButton;
	public GameObject shareButton;
	public GameObject glowInferior;
	public GameObject backgroundNottMoney;
	public GameObject menuGameMode;
	public GameObject moreMoney;
	/// <summary>
	/// Made non-interactable on an accepted press so the fields can't be edited during the
	/// transition; YesBuyMultiplayer sets them interactable again.
	/// </summary>
	public InputField nameText;
	public InputField codeNumber;


	/// <summary>
	/// Mode flags that OnMouseUp reads to pick a coroutine; they are public, and within this class
	/// only StrangerComponents2 writes one.
	/// </summary>
	public bool startStranger;
	public bool startHost;
	public bool startJoin;
	/// <summary>
	/// When true, OnMouseUp uses the second-match coroutines, and on a low balance it runs this
	/// class's own NotEnoughMoney instead of the character's.
	/// </summary>
	public bool startSecondMatch;

	// Use this for initialization
	void Start () {

		originalSize = transform.localScale;

	}

	/// <summary>
	/// First-match stranger transition. The first 0.5 s wait lets the fade started in OnMouseUp
	/// cover the screen before the lobby's animators are reset. A second 0.5 s wait and a 0.2 s
	/// wait follow, so the new panel starts growing about 1.2 s after release.
	/// </summary>
	public IEnumerator StrangerComponents () {

		yield return new WaitForSeconds(0.5f);

		transform.GetComponent<Animator>().SetBool("Grow", false);

		// Resets Grow on every sibling, including this button again; every sibling must carry an
		// Animator or the loop stops with an exception.
		for (int i = 0; i < transform.parent.childCount; i++)
		{

			transform.parent.GetChild(i).GetComponent<Animator>().SetBool("Grow", false);

		}

		// These GetChild calls address the lobby's children by position, so reordering them in the
		// scene points each call at a different object; index 12 is used, so the lobby needs at
		// least 13 children.
		transform.parent.parent.GetChild(12).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(10).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(9).GetComponent<Animator>().SetBool("Grow", false);

		// Turns off the Animator and BoxCollider2D on exactly the first 7 children of child 8, so
		// that group needs at least 7 children, and none of them can be clicked or keep animating
		// during the transition.
		for (int i = 0; i < 7; i++)
		{

			transform.parent.parent.GetChild(8).GetChild(i).GetComponent<Animator>().enabled = false;
			transform.parent.parent.GetChild(8).GetChild(i).GetComponent<BoxCollider2D>().enabled = false;

		}

		transform.parent.parent.GetChild(8).GetComponent<Animator>().SetBool("Enter", false);
		transform.parent.parent.GetChild(7).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(6).GetComponent<Animator>().SetBool("Enter", false);
		transform.parent.parent.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Move", false);
		transform.parent.parent.GetChild(2).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(4).gameObject.SetActive(false);
		transform.parent.parent.GetChild(3).gameObject.SetActive(false);

		// The second 0.5 s wait lets the reset animations run before the server panel appears.
		yield return new WaitForSeconds(0.5f);

		serverConnection.gameObject.SetActive(true);

		// Marks stranger mode on child 0's BackThirdMultiplayer before the panel is shown; the
		// host and join paths set backHost and backJoin instead.
		serverConnection.transform.GetChild(0).GetComponent<BackThirdMultiplayer>().backStranger = true;
		serverConnection.transform.GetChild(5).gameObject.SetActive(true);

		// The fade is cleared only after serverConnection is active, so the fade reveals the new
		// panel, not the old lobby.
		blackFade.GetComponent<Animator>().SetBool("Fade", false);

		yield return new WaitForSeconds(0.2f);

		serverConnection.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(8).GetComponent<Animator>().SetBool("Font Fade In", true);
		// Child 0's collider is enabled only after its Grow has started, so it can't be clicked
		// before it appears.
		serverConnection.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
		// Deactivating the parent deactivates this button and ends this coroutine, so nothing may
		// follow it.
		transform.parent.gameObject.SetActive(false);


	}

	/// <summary>
	/// Second-match stranger transition with no lobby reset and only the 0.5 s wait for the fade.
	/// It then hides children 0 and 8 and shows children 1-3, 6, 7, 9 and 10, a different layout
	/// from the first-match path. It ends by deactivating the grandparent, which also stops this
	/// coroutine.
	/// </summary>
	IEnumerator StrangerComponents2()
	{
		startStranger = true;

		yield return new WaitForSeconds(0.5f);

		glowInferior.GetComponent<SpriteRenderer>().enabled = true;

		serverConnection.gameObject.SetActive(true);

		serverConnection.transform.GetChild(0).GetComponent<BackThirdMultiplayer>().backStranger = true;
		serverConnection.transform.GetChild(5).gameObject.SetActive(true);

		blackFade.GetComponent<Animator>().SetBool("Fade", false);

		// WaitForSeconds(0.01f) resumes no earlier than the next frame.
		yield return new WaitForSeconds(0.01f);

		serverConnection.transform.GetChild(0).gameObject.SetActive(false);
		serverConnection.transform.GetChild(1).gameObject.SetActive(true);
		serverConnection.transform.GetChild(1).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(2).gameObject.SetActive(true);
		serverConnection.transform.GetChild(2).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(3).gameObject.SetActive(true);
		serverConnection.transform.GetChild(3).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(6).gameObject.SetActive(true);
		serverConnection.transform.GetChild(7).gameObject.SetActive(true);
		serverConnection.transform.GetChild(7).GetComponent<Animator>().SetBool("Font Fade In", true);
		serverConnection.transform.GetChild(8).gameObject.SetActive(false);
		serverConnection.transform.GetChild(9).gameObject.SetActive(true);
		serverConnection.transform.GetChild(9).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(10).gameObject.SetActive(true);
		serverConnection.transform.GetChild(10).GetComponent<Animator>().SetBool("Grow", true);
		transform.parent.parent.gameObject.SetActive(false);

	}

	/// <summary>
	/// First-match host transition: the same lobby reset as StrangerComponents. It then shows
	/// children 6, 7, 9, 10 and 11 of serverConnection, moves 9 and 10 to fixed positions, and
	/// makes child 11 clickable alongside child 0.
	/// </summary>
	public IEnumerator HostComponents () {

		yield return new WaitForSeconds(0.5f);

		transform.GetComponent<Animator>().SetBool("Grow", false);

		for (int i = 0; i < transform.parent.childCount; i++)
		{

			transform.parent.GetChild(i).GetComponent<Animator>().SetBool("Grow", false);

		}
			
		transform.parent.parent.GetChild(12).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(10).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(9).GetComponent<Animator>().SetBool("Grow", false);

		for (int i = 0; i < 7; i++)
		{

			transform.parent.parent.GetChild(8).GetChild(i).GetComponent<Animator>().enabled = false;
			transform.parent.parent.GetChild(8).GetChild(i).GetComponent<BoxCollider2D>().enabled = false;

		}

		transform.parent.parent.GetChild(8).GetComponent<Animator>().SetBool("Enter", false);
		transform.parent.parent.GetChild(7).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(6).GetComponent<Animator>().SetBool("Enter", false);
		transform.parent.parent.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Move", false);
		transform.parent.parent.GetChild(4).gameObject.SetActive(false);
		transform.parent.parent.GetChild(3).gameObject.SetActive(false);
		transform.parent.parent.GetChild(2).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(4).gameObject.SetActive(false);
		transform.parent.parent.GetChild(3).gameObject.SetActive(false);

		yield return new WaitForSeconds(0.5f);

		serverConnection.gameObject.SetActive(true);

		serverConnection.transform.GetChild(0).GetComponent<BackThirdMultiplayer>().backHost = true;
		serverConnection.transform.GetChild(5).gameObject.SetActive(true);

		serverConnection.transform.GetChild(7).gameObject.SetActive(true);

		blackFade.GetComponent<Animator>().SetBool("Fade", false);

		yield return new WaitForSeconds(0.2f);

		serverConnection.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(6).gameObject.SetActive(true);

		serverConnection.transform.GetChild(7).GetComponent<Animator>().SetBool("Font Fade In", true);

		// Children 9 and 10 are placed 0.7 units apart (y -2.04 and -2.74); the join paths leave
		// them at their current positions.
		serverConnection.transform.GetChild(9).localPosition = new Vector3 (0f, -2.04f, 0f);
		serverConnection.transform.GetChild(9).gameObject.SetActive(true);
		serverConnection.transform.GetChild(9).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(10).localPosition = new Vector3 (0f, -2.74f, 0f);
		serverConnection.transform.GetChild(10).gameObject.SetActive(true);
		serverConnection.transform.GetChild(10).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(11).gameObject.SetActive(true);
		serverConnection.transform.GetChild(11).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
		serverConnection.transform.GetChild(11).GetComponent<BoxCollider2D>().enabled = true;
		// As in StrangerComponents, this stops this coroutine, so it must stay last.
		transform.parent.gameObject.SetActive(false);


	}

	/// <summary>
	/// Second-match host transition: unlike StrangerComponents2, it clears the fade only after the
	/// 0.2 s wait, and it ends by deactivating the grandparent rather than the parent.
	/// </summary>
	IEnumerator HostComponents2 () {

		yield return new WaitForSeconds(0.5f);

		glowInferior.GetComponent<SpriteRenderer>().enabled = true;

		serverConnection.gameObject.SetActive(true);

		serverConnection.transform.GetChild(0).GetComponent<BackThirdMultiplayer>().backHost = true;
		serverConnection.transform.GetChild(5).gameObject.SetActive(true);

		serverConnection.transform.GetChild(7).gameObject.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		blackFade.GetComponent<Animator>().SetBool("Fade", false);


		serverConnection.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(6).gameObject.SetActive(true);

		serverConnection.transform.GetChild(7).GetComponent<Animator>().SetBool("Font Fade In", true);

		serverConnection.transform.GetChild(9).localPosition = new Vector3 (0f, -2.04f, 0f);
		serverConnection.transform.GetChild(9).gameObject.SetActive(true);
		serverConnection.transform.GetChild(9).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(10).localPosition = new Vector3 (0f, -2.74f, 0f);
		serverConnection.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
		serverConnection.transform.GetChild(10).gameObject.SetActive(true);
		serverConnection.transform.GetChild(10).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(11).gameObject.SetActive(true);
		serverConnection.transform.GetChild(11).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(11).GetComponent<BoxCollider2D>().enabled = true;
		transform.parent.parent.gameObject.SetActive(false);


	}

	/// <summary>
	/// First-match join transition: child 0 starts growing before the 0.2 s wait, and child 8 is
	/// activated, unlike the host path.
	/// </summary>
	public IEnumerator JoinComponents () {

		yield return new WaitForSeconds(0.5f);

		transform.GetComponent<Animator>().SetBool("Grow", false);

		for (int i = 0; i < transform.parent.childCount; i++)
		{

			transform.parent.GetChild(i).GetComponent<Animator>().SetBool("Grow", false);

		}

		transform.parent.parent.GetChild(12).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(10).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(9).GetComponent<Animator>().SetBool("Grow", false);

		for (int i = 0; i < 7; i++)
		{

			transform.parent.parent.GetChild(8).GetChild(i).GetComponent<Animator>().enabled = false;
			transform.parent.parent.GetChild(8).GetChild(i).GetComponent<BoxCollider2D>().enabled = false;

		}

		transform.parent.parent.GetChild(8).GetComponent<Animator>().SetBool("Enter", false);
		transform.parent.parent.GetChild(7).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(6).GetComponent<Animator>().SetBool("Enter", false);
		transform.parent.parent.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Move", false);
		transform.parent.parent.GetChild(4).gameObject.SetActive(false);
		transform.parent.parent.GetChild(3).gameObject.SetActive(false);
		transform.parent.parent.GetChild(2).GetComponent<Animator>().SetBool("Grow", false);
		transform.parent.parent.GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);

		yield return new WaitForSeconds(0.5f);

		serverConnection.gameObject.SetActive(true);

		serverConnection.transform.GetChild(0).GetComponent<BackThirdMultiplayer>().backJoin = true;

		serverConnection.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(5).gameObject.SetActive(true);

		blackFade.GetComponent<Animator>().SetBool("Fade", false);

		yield return new WaitForSeconds(0.2f);

		serverConnection.transform.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(6).gameObject.SetActive(true);

		serverConnection.transform.GetChild(7).gameObject.SetActive(true);
		serverConnection.transform.GetChild(7).GetComponent<Animator>().SetBool("Font Fade In", true);

		serverConnection.transform.GetChild(8).gameObject.SetActive(true);

		serverConnection.transform.GetChild(9).gameObject.SetActive(true);
		serverConnection.transform.GetChild(9).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(10).gameObject.SetActive(true);
		serverConnection.transform.GetChild(10).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;

		// Child 14 of the lobby is hidden before the lobby itself is deactivated, which also stops
		// this coroutine.
		transform.parent.parent.GetChild(14).gameObject.SetActive(false);
		transform.parent.parent.gameObject.SetActive(false);

	}

	/// <summary>
	/// Second-match join transition: it shows the same children as JoinComponents, but it clears
	/// the fade after the 0.2 s wait and turns on the glowInferior sprite.
	/// </summary>
	IEnumerator JoinComponents2 () {

		yield return new WaitForSeconds(0.5f);

		glowInferior.GetComponent<SpriteRenderer>().enabled = true;

		serverConnection.gameObject.SetActive(true);

		serverConnection.transform.GetChild(0).GetComponent<BackThirdMultiplayer>().backJoin = true;

		serverConnection.transform.GetChild(5).gameObject.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		blackFade.GetComponent<Animator>().SetBool("Fade", false);

		serverConnection.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
		serverConnection.transform.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(6).gameObject.SetActive(true);

		serverConnection.transform.GetChild(7).gameObject.SetActive(true);
		serverConnection.transform.GetChild(7).GetComponent<Animator>().SetBool("Font Fade In", true);

		serverConnection.transform.GetChild(8).gameObject.SetActive(true);

		serverConnection.transform.GetChild(9).gameObject.SetActive(true);
		serverConnection.transform.GetChild(9).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(10).gameObject.SetActive(true);
		serverConnection.transform.GetChild(10).GetComponent<Animator>().SetBool("Grow", true);

		serverConnection.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;

		transform.parent.parent.gameObject.SetActive(false);

	}
		
	/// <summary>
	/// Low-balance message for the second match. It plays a sound, and after 0.2 s the message
	/// grows over its background. After 2 s it shrinks while the screen fades, and 0.5 s later
	/// (about 2.7 s in) the game-mode menu replaces this lobby.
	/// </summary>
	IEnumerator NotEnoughMoney () {

		GetComponent<AudioFromAnim>().PlayAudio();

		yield return new WaitForSeconds(0.2f);

		backgroundNottMoney.GetComponent<SpriteRenderer>().enabled = true;
		moreMoney.gameObject.SetActive(true);
		moreMoney.GetComponent<Animator>().SetBool("Grow", true);

		yield return new WaitForSeconds(2f);

		backgroundNottMoney.GetComponent<SpriteRenderer>().enabled = false;
		moreMoney.GetComponent<Animator>().SetBool("Grow", false);

		blackFade.GetComponent<Animator>().SetBool("Fade", true);

		yield return new WaitForSeconds(0.5f);

		moreMoney.gameObject.SetActive(false);

		glowInferior.GetComponent<SpriteRenderer>().enabled = true;

		blackFade.GetComponent<Animator>().SetBool("Fade", false);

		yield return new WaitForSeconds(0.01f);

		// menuGameMode must be activated first, because deactivating the grandparent stops this
		// coroutine and any later step would not run.
		menuGameMode.gameObject.SetActive(true);
		transform.parent.parent.gameObject.SetActive(false);


	}

	/// <summary>
	/// The Animator is disabled so it can't overwrite the 0.9 press scale (for example 1.0 to 0.9)
	/// until OnMouseUp restores the scale and re-enables it.
	/// </summary>
	void OnMouseDown() {

		GetComponent<Animator>().enabled = false;
		transform.localScale *= 0.90f;

	}

	void OnMouseUp() {

		transform.localScale = originalSize;
		GetComponent<Animator>().enabled = true;

		// Only compares the stored coin balance with 10: a balance of 9 takes the message path and
		// 10 proceeds. This method does not change the balance.
		if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") < 10) {

			if (startSecondMatch) {
				
				StartCoroutine(NotEnoughMoney());

			} else {

				// In the first match, the message is handed to the CharacterMultiplayer on the
				// first child of characters.
				characters.transform.GetChild(0).GetComponent<CharacterMultiplayer>().NotEnoughMoney();

				}

		} else {

			GetComponent<AudioFromAnim>().PlayOnTouch(1f);

			// This button, back and share lose their colliders so a second press can't start
			// another coroutine mid-transition.
			GetComponent<BoxCollider2D>().enabled = false;

			backButton.GetComponent<BoxCollider2D>().enabled = false;
			shareButton.GetComponent<BoxCollider2D>().enabled = false;

			nameText.interactable = false;
			codeNumber.interactable = false;

			// The fade starts here, and every coroutine below first waits 0.5 s for it.
			blackFade.GetComponent<Animator>().SetBool("Fade", true);

			// Checks run in the order stranger, host, join, so if several flags are set stranger
			// wins; with no flag set, nothing starts after the fade.
			if (startStranger && startSecondMatch == false) {
				StartCoroutine(StrangerComponents());
			}
			else if (startHost && startSecondMatch == false) {
				StartCoroutine(HostComponents());
			}
			else if (startJoin && startSecondMatch == false) {
				StartCoroutine(JoinComponents());
			}

			else if (startSecondMatch) {
				
				// Same order of precedence as above; if no mode flag is set, no second-match
				// coroutine starts.
				if (startStranger) {
					StartCoroutine(StrangerComponents2());
				} else if (startHost) {
					StartCoroutine(HostComponents2());
				} else if (startJoin) {
					StartCoroutine(JoinComponents2());
				}
			}

		}

	}

}
