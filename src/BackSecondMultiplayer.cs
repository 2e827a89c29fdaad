using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Back button of the multiplayer character screen. PlayStrangers, PlayJoin and
/// BackThirdMultiplayer mark here which path led to the screen, and a tap returns along it: the
/// stranger path to the mode screen that playStrangers left, the host and join paths to the
/// host-or-join screen that playJoin left. The flags of the path it leaves are cleared, here and
/// on the ready button, so the next choice runs its own transition.
/// </summary>
public class BackSecondMultiplayer : MonoBehaviour {

	private Vector3 originalSize;

	public GameObject blackFade, playStrangers, playJoin, readyButton;
	public InputField nameText, codeNumber;
	public bool backStranger, backHost, backJoin;

	void Start(){

		originalSize = transform.localScale;

	}//Start

	/// <summary>
	/// Undoes what PlayStrangers hid and faded on its way out, and arms both choices again.
	/// </summary>
	IEnumerator ReturnStranger(){

		backStranger = false;
		readyButton.GetComponent<ReadyButton> ().startStranger = false;
		PlayStrangers strangers = playStrangers.GetComponent<PlayStrangers> ();

		// The 0.5 s wait lets the black fade cover the screen before the menus swap.
		yield return new WaitForSeconds (0.5f);

		blackFade.GetComponent<Animator> ().SetBool ("Fade", false);
		playStrangers.transform.parent.parent.gameObject.SetActive (true);
		playStrangers.transform.parent.parent.GetChild (2).gameObject.SetActive (true);
		playStrangers.transform.parent.parent.GetChild (6).gameObject.SetActive (true);
		strangers.maskStrangers.SetActive (true);
		strangers.maskFriends.SetActive (true);
		strangers.playFriends.SetActive (true);
		strangers.maskStrangers.transform.GetChild (0).GetComponent<Animator> ().SetBool ("Grow", true);
		strangers.maskFriends.transform.GetChild (0).GetComponent<Animator> ().SetBool ("Grow", true);
		strangers.playFriends.transform.GetChild (0).GetComponent<Animator> ().SetBool ("Font Fade In", true);
		strangers.internetBar.transform.GetChild (0).GetComponent<Animator> ().SetBool ("Move", true);
		strangers.backButton.GetComponent<Animator> ().SetBool ("Grow", true);
		playStrangers.GetComponent<Animator> ().SetBool ("Font Fade In", true);
		playStrangers.GetComponent<BoxCollider2D> ().enabled = true;
		playStrangers.transform.parent.parent.GetChild (0).GetComponent<BoxCollider2D> ().enabled = true;
		LeaveCharacterSelect ();

	}//ReturnStranger

	/// <summary>
	/// Shows the host-or-join screen again; PlayJoin re-arms itself on enable, and what it faded
	/// on its way out fades back in.
	/// </summary>
	IEnumerator ReturnHostOrJoin(){

		backHost = false;
		backJoin = false;
		readyButton.GetComponent<ReadyButton> ().startHost = false;
		readyButton.GetComponent<ReadyButton> ().startJoin = false;
		PlayJoin join = playJoin.GetComponent<PlayJoin> ();

		yield return new WaitForSeconds (0.5f);

		blackFade.GetComponent<Animator> ().SetBool ("Fade", false);
		playJoin.transform.parent.parent.gameObject.SetActive (true);
		join.playHost.transform.GetChild (0).GetComponent<Animator> ().SetBool ("Font Fade In", true);
		join.backButton.GetComponent<Animator> ().SetBool ("Grow", true);
		join.blackBar.transform.GetChild (0).GetComponent<Animator> ().SetBool ("Move", true);
		LeaveCharacterSelect ();

	}//ReturnHostOrJoin

	/// <summary>
	/// Locks the character screen's input and hides its path-specific groups (13, the code
	/// banner, and 14, the ready group), which the entries show again.
	/// </summary>
	void LeaveCharacterSelect(){

		for (int i = 0; i < 7; i++) {
			transform.parent.GetChild (8).GetChild (i).GetComponent<Animator> ().enabled = false;
			transform.parent.GetChild (8).GetChild (i).GetComponent<BoxCollider2D> ().enabled = false;
		}
		readyButton.GetComponent<BoxCollider2D> ().enabled = false;
		nameText.interactable = false;
		codeNumber.interactable = false;
		transform.parent.GetChild (13).gameObject.SetActive (false);
		transform.parent.GetChild (14).gameObject.SetActive (false);
		// This button sits under the character screen, so this stops the coroutine and must stay
		// last.
		transform.parent.gameObject.SetActive (false);

	}//LeaveCharacterSelect

	private void OnMouseDown(){

		GetComponent<Animator> ().enabled = false;
		transform.localScale *= 0.9f;

	}//OnMouseDown

	private void OnMouseUp(){

		transform.localScale = originalSize;
		GetComponent<Animator> ().enabled = true;
		GetComponent<AudioFromAnim> ().PlayOnTouch (1f);

		GetComponent<BoxCollider2D> ().enabled = false;

		blackFade.GetComponent<Animator> ().SetBool ("Fade", true);

		if (backStranger) {
			StartCoroutine (ReturnStranger ());
		} else if (backHost || backJoin) {
			StartCoroutine (ReturnHostOrJoin ());
		}

	}//OnMouseUp

}//BackSecondMultiplayer
