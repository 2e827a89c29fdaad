/*
 * Back control for a multiplayer screen that returns the player to character selection. A press
 * shrinks it; release restores the scale, plays a sound, disables its collider, starts the
 * blackFade fade and runs the first coroutine whose flag is set, checking backStranger, then
 * backHost, then backJoin. Each coroutine clears its own flag, sets the matching flag on
 * backSelectedButton's BackSecondMultiplayer, hides siblings under the shared parent by fixed
 * child index, clears the fade, replays selectCharacter's entrance animations in timed steps,
 * re-enables input and finally deactivates the parent. Reordering children of the parent or of
 * selectCharacter changes which objects these indices reach.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackThirdMultiplayer : MonoBehaviour {

	/// <summary>
	/// Scale captured in Start; OnMouseUp writes it back after OnMouseDown's 10% shrink, so
	/// repeated presses do not compound (1 becomes 0.9, then 1 again).
	/// </summary>
	private Vector3 originalSize;

	/// <summary>
	/// Calling ReturnStranger() only builds the iterator; its body does not run until that instance
	/// is started, and this class starts fresh instances from OnMouseUp rather than this one.
	/// </summary>
	public IEnumerator backStrangerCR;
	public GameObject blackFade, selectCharacter, backSelectedButton, shareButton, readyButton;
	public InputField nameText, codeNumber;
	/// <summary>
	/// Mode flags read by OnMouseUp; each coroutine clears its own flag at its first step, so a
	/// second return needs the flag set again.
	/// </summary>
	public bool backStranger, backHost, backJoin;

	void Start(){

		originalSize = transform.localScale;
		backStrangerCR = ReturnStranger ();

	}//Start
	
	/// <summary>
	/// Stranger path; its waits add up to 2.4 s (0.4 + 0.4 + 0.1 + 0.6 + 0.2 + 0.4 + 0.3) before
	/// the parent is switched off.
	/// </summary>
	public IEnumerator ReturnStranger(){
		
		backStranger = false;
		backSelectedButton.GetComponent<BackSecondMultiplayer> ().backStranger = true;
		// Stops the QueuePlayers simulation on child 8 at once, before the first delay.
		transform.parent.GetChild (8).GetComponent<QueuePlayers> ().StopSimulateFindGame ();
		//mostrando banner
		yield return new WaitForSeconds (0.4f);

		//escondo os demais objs
		transform.parent.GetChild (2).GetComponent<TimeLeft> ().CancelInvoke ("CountDown");
		// The invoked CountDown is cancelled first and the text reset to 20, so the counter reads
		// 20 when it is next shown.
		transform.parent.GetChild (2).GetComponent<EasyFontTextMesh> ().Text = "20";
		transform.parent.GetChild (1).gameObject.SetActive (false);
		transform.parent.GetChild (2).gameObject.SetActive (false);
		transform.parent.GetChild (3).gameObject.SetActive (false);
		transform.parent.GetChild (5).GetChild (0).GetComponent<Animator> ().SetBool ("Grow", false);
		// Starting at 1 leaves child 0 of child 6 in its current state; the rest are deactivated
		// before child 6 itself.
		for (int i = 1; i < transform.parent.GetChild (6).childCount; i++) {
			transform.parent.GetChild (6).GetChild (i).gameObject.SetActive (false);
		}
		transform.parent.GetChild (6).gameObject.SetActive (false);
		transform.parent.GetChild (7).GetComponent<Animator> ().SetBool ("Font Fade In", false);
		transform.parent.GetChild (8).GetComponent<Animator> ().SetBool ("Font Fade In", false);
		// Child 8 is the only one set active here, so it is active again whenever the parent is
		// reactivated.
		transform.parent.GetChild (8).gameObject.SetActive (true);
		transform.parent.GetChild (9).gameObject.SetActive (false);
		transform.parent.GetChild (10).gameObject.SetActive (false);
			
		yield return new WaitForSeconds (0.4f);

		//fade in do menu principal
		blackFade.GetComponent<Animator> ().SetBool ("Fade", false);
		transform.parent.GetChild (7).gameObject.SetActive (false);

		//select character
		selectCharacter.gameObject.SetActive (true);
		// These entrance animations start together; child 8 enters 0.1 s later and its items are
		// enabled after a further 0.6 s.
		selectCharacter.transform.GetChild (1).GetChild(0).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (2).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (5).GetChild(0).GetComponent<Animator> ().SetBool ("Move", true);
		selectCharacter.transform.GetChild (6).GetComponent<Animator> ().SetBool ("Enter", true);
		selectCharacter.transform.GetChild (7).GetComponent<Animator> ().SetBool ("Grow", true);
		yield return new WaitForSeconds (0.1f);
		selectCharacter.transform.GetChild (8).GetComponent<Animator> ().SetBool ("Enter", true);
		yield return new WaitForSeconds (0.6f);
		// Animators and colliders of the first seven children of child 8 are enabled only after
		// the 0.6 s wait; the count is fixed, so child 8 needs at least seven children or GetChild
		// throws.
		for (int i = 0; i < 7; i++) {
			selectCharacter.transform.GetChild (8).GetChild(i).GetComponent<Animator> ().enabled = true;
			selectCharacter.transform.GetChild (8).GetChild(i).GetComponent<BoxCollider2D> ().enabled = true;
		}
		selectCharacter.transform.GetChild (9).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (10).GetComponent<Animator> ().SetBool ("Grow", true);
		yield return new WaitForSeconds (0.2f);
		selectCharacter.transform.GetChild (12).GetChild(0).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (14).gameObject.SetActive (true);

		yield return new WaitForSeconds (0.4f);
		//fade in textos do curso do dia e mensagem
		for (int i = 0; i < selectCharacter.transform.GetChild (14).childCount; i++) {
			// Every child of child 14 gets Grow, so children added there are included without code
			// changes.
			selectCharacter.transform.GetChild (14).GetChild (i).GetComponent<Animator> ().SetBool ("Grow", true);
		}

		yield return new WaitForSeconds (0.3f);
		// Input comes back only after the last 0.3 s wait, once all entrance animations have been
		// started.
		nameText.interactable = true;
		selectCharacter.transform.GetChild (2).GetComponent<BoxCollider2D> ().enabled = true;
		selectCharacter.transform.GetChild (14).GetChild (0).GetComponent<BoxCollider2D> ().enabled = true;
		transform.parent.GetChild (5).gameObject.SetActive (false);
		// Deactivating the parent also deactivates this object, which stops its coroutines, so
		// this must stay the final step.
		transform.parent.gameObject.SetActive (false);

	}//ReturnStranger

	/// <summary>
	/// Host variant: also sets startHost on ReadyButton, and unlike the other paths activates
	/// selectCharacter children 3 and 4.
	/// </summary>
	IEnumerator ReturnHost(){

		backHost = false;
		readyButton.transform.GetComponent<ReadyButton> ().startHost = true;
		backSelectedButton.GetComponent<BackSecondMultiplayer> ().backHost = true;
		GetComponent<BoxCollider2D> ().enabled = false;

		//mostrando banner
		yield return new WaitForSeconds (0.4f);

		//banner do código
		transform.parent.GetChild (11).gameObject.SetActive (false);
		// Children 10 and 9 are moved back to fixed positions before hiding, so they reappear from
		// there next time.
		transform.parent.GetChild (10).localPosition = new Vector3 (0, -3.23f, 0);
		transform.parent.GetChild (10).gameObject.SetActive (false);
		transform.parent.GetChild (9).localPosition = new Vector3 (0, -2.51f, 0);
		transform.parent.GetChild (9).gameObject.SetActive (false);

		//escondo os demais objs do banner
		transform.parent.GetChild (7).GetComponent<Animator> ().SetBool ("Font Fade In", false);
		transform.parent.GetChild (7).gameObject.SetActive (false);
		for (int i = 1; i < transform.parent.GetChild (6).childCount; i++) {
			transform.parent.GetChild (6).GetChild (i).gameObject.SetActive (false);
		}
		transform.parent.GetChild (6).gameObject.SetActive (false);
		transform.parent.GetChild (5).GetChild(0).GetComponent<Animator> ().SetBool ("Grow", false);

		yield return new WaitForSeconds (0.4f);

		//fade in do menu principal
		blackFade.GetComponent<Animator> ().SetBool ("Fade", false);

		//select character
		selectCharacter.gameObject.SetActive (true);
		selectCharacter.transform.GetChild (1).GetChild(0).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (2).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (3).gameObject.SetActive(true);
		selectCharacter.transform.GetChild (3).GetChild(0).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (4).gameObject.SetActive(true);
		selectCharacter.transform.GetChild (5).GetChild(0).GetComponent<Animator> ().SetBool ("Move", true);
		selectCharacter.transform.GetChild (6).GetComponent<Animator> ().SetBool ("Enter", true);
		selectCharacter.transform.GetChild (7).GetComponent<Animator> ().SetBool ("Grow", true);
		yield return new WaitForSeconds (0.1f);
		selectCharacter.transform.GetChild (8).GetComponent<Animator> ().SetBool ("Enter", true);
		yield return new WaitForSeconds (0.6f);
		for (int i = 0; i < 7; i++) {
			selectCharacter.transform.GetChild (8).GetChild(i).GetComponent<Animator> ().enabled = true;
			selectCharacter.transform.GetChild (8).GetChild(i).GetComponent<BoxCollider2D> ().enabled = true;
		}
		selectCharacter.transform.GetChild (9).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (10).GetComponent<Animator> ().SetBool ("Grow", true);
		yield return new WaitForSeconds (0.2f);
		selectCharacter.transform.GetChild (12).GetChild(0).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (14).gameObject.SetActive (true);

		yield return new WaitForSeconds (0.4f);
		//fade in textos do curso do dia e mensagem
		for (int i = 0; i < selectCharacter.transform.GetChild (14).childCount; i++) {
			selectCharacter.transform.GetChild (14).GetChild (i).GetComponent<Animator> ().SetBool ("Grow", true);
		}

		yield return new WaitForSeconds (0.3f);
		nameText.interactable = true;
		selectCharacter.transform.GetChild (2).GetComponent<BoxCollider2D> ().enabled = true;
		selectCharacter.transform.GetChild (14).GetChild (0).GetComponent<BoxCollider2D> ().enabled = true;
		transform.parent.GetChild (5).gameObject.SetActive (false);
		transform.parent.gameObject.SetActive (false);

	}//ReturnHost

	/// <summary>
	/// Join variant: sets startJoin on ReadyButton, shrinks this button via its own Grow, clears
	/// the fade before the second wait rather than after, and grows children 9 and 10 of
	/// selectCharacter 0.4 s later than the other paths.
	/// </summary>
	IEnumerator ReturnJoin(){

		backJoin = false;
		readyButton.transform.GetComponent<ReadyButton> ().startJoin = true;
		backSelectedButton.GetComponent<BackSecondMultiplayer> ().backJoin = true;

		//mostrando banner
		yield return new WaitForSeconds (0.4f);

		GetComponent<Animator> ().SetBool ("Grow", false);
		transform.parent.GetChild (5).GetChild(0).GetComponent<Animator> ().SetBool ("Grow", false);
		for (int i = 1; i < transform.parent.GetChild (6).childCount; i++) {
			transform.parent.GetChild (6).GetChild (i).gameObject.SetActive (false);
		}
		transform.parent.GetChild (6).gameObject.SetActive (false);
		transform.parent.GetChild (7).GetComponent<Animator> ().SetBool ("Font Fade In", false);
		transform.parent.GetChild (7).gameObject.SetActive (false);
		transform.parent.GetChild (9).gameObject.SetActive (false);//removendo o banner do código
		transform.parent.GetChild (10).gameObject.SetActive (false);//removendo o banner do código

		blackFade.GetComponent<Animator> ().SetBool ("Fade", false);

		yield return new WaitForSeconds (0.4f);
		//select character
		selectCharacter.gameObject.SetActive (true);
		selectCharacter.transform.GetChild (1).GetChild(0).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (2).GetComponent<Animator> ().SetBool ("Grow", true);

		selectCharacter.transform.GetChild (5).GetChild(0).GetComponent<Animator> ().SetBool ("Move", true);
		selectCharacter.transform.GetChild (6).GetComponent<Animator> ().SetBool ("Enter", true);
		yield return new WaitForSeconds (0.1f);
		selectCharacter.transform.GetChild (8).GetComponent<Animator> ().SetBool ("Enter", true);
		yield return new WaitForSeconds (0.6f);
		for (int i = 0; i < 7; i++) {
			selectCharacter.transform.GetChild (8).GetChild(i).GetComponent<Animator> ().enabled = true;
			selectCharacter.transform.GetChild (8).GetChild(i).GetComponent<BoxCollider2D> ().enabled = true;
		}
		yield return new WaitForSeconds (0.2f);
		selectCharacter.transform.GetChild (12).GetChild(0).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (14).gameObject.SetActive (true);

		yield return new WaitForSeconds (0.4f);
		selectCharacter.transform.GetChild (9).GetComponent<Animator> ().SetBool ("Grow", true);
		selectCharacter.transform.GetChild (10).GetComponent<Animator> ().SetBool ("Grow", true);
		for (int i = 0; i < selectCharacter.transform.GetChild (14).childCount; i++) {
			selectCharacter.transform.GetChild (14).GetChild (i).GetComponent<Animator> ().SetBool ("Grow", true);
		}

		yield return new WaitForSeconds (0.3f);
		nameText.interactable = true;
		selectCharacter.transform.GetChild (2).GetComponent<BoxCollider2D> ().enabled = true;
		selectCharacter.transform.GetChild (14).GetChild (0).GetComponent<BoxCollider2D> ().enabled = true;
		transform.parent.GetChild (5).gameObject.SetActive (false);
		transform.parent.gameObject.SetActive (false);
		
	}//ReturnJoin

	/// <summary>
	/// While held the Animator is paused and the scale drops by 10%; OnMouseUp restores both.
	/// </summary>
	private void OnMouseDown(){

		GetComponent<Animator> ().enabled = false;
		transform.localScale *= 0.9f;

	}//OnMouseDown

	private void OnMouseUp(){

		transform.localScale = originalSize;
		GetComponent<Animator> ().enabled = true;
		GetComponent<AudioFromAnim> ().PlayOnTouch (1f);

		// The collider is disabled on release so another click cannot start a second coroutine
		// during the transition; nothing in this class re-enables it.
		GetComponent<BoxCollider2D> ().enabled = false;

		blackFade.GetComponent<Animator> ().SetBool ("Fade", true);

		// Only the first set flag runs; with none set, the fade still starts but no coroutine
		// follows.
		if (backStranger) {
			StartCoroutine (ReturnStranger ());
		} else if (backHost) {
			StartCoroutine (ReturnHost ());
		} else if (backJoin) {
			StartCoroutine (ReturnJoin ());
		}

	}//OnMouseUp

}//BackThirdMultiplayer
