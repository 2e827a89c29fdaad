/*
 * Character slot in a multiplayer selection row, one instance per sibling under a shared parent,
 * with selectCharacter as its 1-based id. On enable it ensures PlayerSelected exists, shows this
 * slot's unlock state, and marks the stored selection's slot, name and localized description on
 * two of the grandparent's children. On release an unlocked slot becomes the stored selection
 * while siblings are deselected; a locked slot compares the coin balance with a fixed price and
 * opens the buy banner or the store, both of which lock the rest of the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterMultiplayer : MonoBehaviour {

	private Vector3 originalSize;

	public GameObject storeBlackSquare, gradStore, buyBanner, backButton, shareButton, readyButton, store;
	/// <summary>
	/// selectCharacter must equal the slot's sibling index plus one, since OnEnable reaches the
	/// stored selection's slot by PlayerSelected minus one; names is indexed the same way.
	/// </summary>
	public int selectCharacter, priceProduct;
	public bool selected;
	public string[] names;
	public InputField nameText, codeNumber;

	void Start(){

		originalSize = transform.localScale;

	}//Start

	private void OnEnable(){

		// First run stores 1, so slot 1 is selected and index 0 is used below.
		if (!PlayerPrefs.HasKey ("PlayerSelected")) {
			PlayerPrefs.SetInt ("PlayerSelected", 1);
		}//if

		// Slot 1 is always unlocked; other slots unlock when their encrypted char key is above 0.
		if (selectCharacter == 1) {
			GetComponent<Animator> ().SetBool ("Unlocked", true);
		} else {
			if (EncryptedPlayerPrefs.GetInt ("char" + selectCharacter) > 0) {
				GetComponent<Animator> ().SetBool ("Unlocked", true);
			}//if
		}//if

		//define o personagem atual
		transform.parent.GetChild (PlayerPrefs.GetInt ("PlayerSelected")-1).GetComponent<Animator> ().SetBool ("Selected", true);
		// With PlayerSelected 3 this marks sibling index 2; each slot repeats the same writes on
		// enable.
		transform.parent.GetChild (PlayerPrefs.GetInt ("PlayerSelected")-1).GetComponent<CharacterMultiplayer> ().selected = true;

		//muda o texto no banner sobre o personagem que aparece
		transform.parent.parent.GetChild (9).GetComponent<EasyFontTextMesh> ().Text = names [PlayerPrefs.GetInt ("PlayerSelected") - 1];

		//escreve sobre a descrição do personagem na outra aba
		transform.parent.parent.GetChild (10).GetComponent<EasyFontTextMesh> ().Text = LocalizationText.GetText("PowerUpDescription" + PlayerPrefs.GetInt ("PlayerSelected"));

	}//OnEnable

	/// <summary>
	/// Opens the buy banner for this locked slot and disables every sibling slot's collider, the
	/// three buttons and both input fields.
	/// </summary>
	void EnoughMoney(){

		storeBlackSquare.GetComponent<Animator> ().SetBool ("Fade In", true);
		gradStore.GetComponent<Animator> ().SetBool ("Fade In", true);
		buyBanner.gameObject.SetActive (true);
		buyBanner.GetComponent<Animator> ().SetBool ("Grow", true);
		buyBanner.transform.GetChild (3).GetChild(7).GetComponent<EasyFontTextMesh> ().Text = priceProduct.ToString();

		// Slot 1 is never sold, so icons start at slot 2: slot 4 shows child 2.
		buyBanner.transform.GetChild (3).GetChild(0).GetChild(selectCharacter-2).gameObject.SetActive(true);

		buyBanner.transform.GetChild (2).GetComponent<Soomla.Store.Example.YesBuyMultiplayer> ().id = selectCharacter;

		for (int i = 0; i < transform.parent.childCount; i++) {
			transform.parent.GetChild (i).GetComponent<BoxCollider2D> ().enabled = false;
		}//for

		backButton.GetComponent<BoxCollider2D> ().enabled = false;
		shareButton.GetComponent<BoxCollider2D> ().enabled = false;
		readyButton.GetComponent<BoxCollider2D> ().enabled = false;
		nameText.interactable = false;
		codeNumber.interactable = false;

	}//EnoughMoney

	/// <summary>
	/// Same lock-down as EnoughMoney but opens the store instead, then enables the store's child 1
	/// CircleCollider2D so it stays clickable.
	/// </summary>
	public void NotEnoughMoney(){

		storeBlackSquare.GetComponent<Animator> ().SetBool ("Fade In", true);
		gradStore.GetComponent<Animator> ().SetBool ("Fade In", true);
		store.gameObject.SetActive (true);
		store.transform.GetChild(0).GetComponent<Animator> ().SetBool ("Grow", true);
		store.transform.GetChild(1).GetComponent<Animator> ().SetBool ("Grow", true);

		for (int i = 0; i < transform.parent.childCount; i++) {
			transform.parent.GetChild (i).GetComponent<BoxCollider2D> ().enabled = false;
		}//for

		backButton.GetComponent<BoxCollider2D> ().enabled = false;
		shareButton.GetComponent<BoxCollider2D> ().enabled = false;
		readyButton.GetComponent<BoxCollider2D> ().enabled = false;
		nameText.interactable = false;
		codeNumber.interactable = false;
		store.transform.GetChild (1).GetComponent<CircleCollider2D> ().enabled = true;

	}//NotEnoughMoney

	private void OnMouseDown(){

		transform.localScale *= 0.9f;

	}//OnMouseDown

	private void OnMouseUp(){

		transform.localScale = originalSize;
		GetComponent<AudioFromAnim> ().PlayOnTouch (1f);

		for (int i = 0; i < transform.parent.childCount; i++) {
			// Each sibling with this slot's id takes the first branch; with unique ids that is
			// only this object, and every other sibling takes the deselect branch.
			if (transform.parent.GetChild (i).gameObject.GetComponent<CharacterMultiplayer> ().selectCharacter == selectCharacter) {
				//se não for o personagem básico
				if (selectCharacter != 1) {
					//bloqueado
					if (EncryptedPlayerPrefs.GetInt ("char" + selectCharacter) == 0) {
						// Fixed coin thresholds: 2 needs 100, 3 needs 200, 4 needs 350, 5 needs
						// 500, 6 needs 750, 7 needs 1000; a balance equal to the price opens the
						// buy banner, e.g. 350 coins for slot 4, and ids above 7 do nothing.
						if (selectCharacter == 2) {
							if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") < 100) {
								NotEnoughMoney ();
							} else {
								EnoughMoney ();
							}//else
						} else if (selectCharacter == 3) {
							if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") < 200) {
								NotEnoughMoney ();
							} else {
								EnoughMoney ();
							}//else
						} else if (selectCharacter == 4) {
							if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") < 350) {
								NotEnoughMoney ();
							} else {
								EnoughMoney ();
							}//else
						} else if (selectCharacter == 5) {
							if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") < 500) {
								NotEnoughMoney ();
							} else {
								EnoughMoney ();
							}//else
						} else if (selectCharacter == 6) {
							if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") < 750) {
								NotEnoughMoney ();
							} else {
								EnoughMoney ();
							}//else
						} else if (selectCharacter == 7) {
							if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") < 1000) {
								NotEnoughMoney ();
							} else {
								EnoughMoney ();
							}//else
						} //else if

					} else {
						// Unlocked slot: stored as PlayerSelected and shown with its name and
						// localized description.
						transform.localScale = originalSize;
						PlayerPrefs.SetInt ("PlayerSelected", selectCharacter);
						selected = true;
						transform.GetComponent<Animator> ().SetBool ("Selected", true);
						//muda o texto no banner sobre o personagem que aparece
						transform.parent.parent.GetChild (9).GetComponent<EasyFontTextMesh> ().Text = names [selectCharacter - 1];
						//escreve sobre a descrição do personagem na outra aba
						transform.parent.parent.GetChild (10).GetComponent<EasyFontTextMesh> ().Text = LocalizationText.GetText("PowerUpDescription" + selectCharacter);

					}//else
				} else {//se for o personagem básico
					PlayerPrefs.SetInt ("PlayerSelected", selectCharacter);
					selected = true;
					transform.GetComponent<Animator> ().SetBool ("Selected", true);
					//muda o texto no banner sobre o personagem que aparece
					transform.parent.parent.GetChild (9).GetComponent<EasyFontTextMesh> ().Text = names [0];
					//escreve sobre a descrição do personagem na outra aba
					transform.parent.parent.GetChild (10).GetComponent<EasyFontTextMesh> ().Text = LocalizationText.GetText("PowerUpDescription" + selectCharacter);
				}//else
			} else {
				// Other siblings are deselected only when this slot is 1 or unlocked, so tapping a
				// locked slot leaves the current highlight; locked siblings other than slot 1 are
				// left untouched.
				if (selectCharacter != 1) {
					if (EncryptedPlayerPrefs.GetInt ("char" + selectCharacter) > 0) {
						if (transform.parent.GetChild (i).GetComponent<CharacterMultiplayer> ().selectCharacter != 1) {//se o personagem anteriormente selecionado não for o básico
							if (EncryptedPlayerPrefs.GetInt ("char" + transform.parent.GetChild (i).GetComponent<CharacterMultiplayer> ().selectCharacter) > 0) {
								transform.parent.GetChild (i).GetComponent<Animator> ().SetBool ("Selected", false);
							}//if
						} else {//caso seja, remove a seleção do básico
							transform.parent.GetChild (i).GetComponent<Animator> ().SetBool ("Selected", false);
						}//else
					}//if
				} else {
					transform.parent.GetChild (i).GetComponent<Animator> ().SetBool ("Selected", false);
				}//else
			}//else
		}//for
	}//OnMouseUp

}//CharacterMultiplayer
