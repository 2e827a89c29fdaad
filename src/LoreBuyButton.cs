/*
 * The buy button on a character's lore panel. On release, CanAfford compares the stored coin
 * balance with the price for idCharacter. If the balance is enough, it freezes character select,
 * turns off the listed colliders and hides the lore panel. It then opens a purchase confirmation
 * set up for this character. Otherwise it opens the store banner, enables its back button and
 * grows the banner parent's child 1 after 0.25 s.
 */
using UnityEngine;
using System.Collections;

public class LoreBuyButton : MonoBehaviour {
	private Vector3 originalSize;
	/// <summary>
	/// Only ids 2 to 7 have prices; CanAfford treats any other id as unaffordable.
	/// </summary>
	public int idCharacter;
	public GameObject characterSelect,product;
	public GameObject gradStore, storeBanner, storeBlackSquare, coinBar, backStore;
	public Animator fadeOverBanner;
	public GameObject[] disableColliders;
	public GameObject[] characters;

	// Use this for initialization
	void Start () {
		originalSize = transform.localScale;
	}

	void DisableColliders(){
		for (int i = 0; i < disableColliders.Length; i++) {
			if(disableColliders[i].GetComponent<CircleCollider2D>()!=null){
				disableColliders[i].GetComponent<CircleCollider2D>().enabled = false;
			}else if(disableColliders[i].GetComponent<BoxCollider2D>()!=null){
				disableColliders[i].GetComponent<BoxCollider2D>().enabled = false;
			}
		}
	}

	IEnumerator EnterBackDelayed(){
		yield return new WaitForSeconds (0.25f);
		storeBanner.transform.parent.GetChild (1).GetComponent<Animator> ().SetBool ("Grow", true);
	}

	void SetPriceAndCharacter(){
		// Ids map to zero-based indices: id 4 shows product child 0's third child and passes
		// characters[2] to the YesButton.
		product.transform.GetChild (0).GetChild (idCharacter-2).gameObject.SetActive (true);
		// The confirmation's child 2 holds the YesButton, which receives the id and the object
		// stored in buttonToUnlock.
		product.transform.parent.GetChild (2).GetComponent<YesButton> ().id = idCharacter;
		product.transform.parent.GetChild (2).GetComponent<YesButton> ().buttonToUnlock = characters [idCharacter - 2];
	}

	/// <summary>
	/// Prices rise with the id: 2 costs 100, 3 costs 200, 4 costs 350, 5 costs 500, 6 costs 750 and
	/// 7 costs 1000. A balance of 350 affords ids 2 to 4. The balance is read fresh on each call.
	/// </summary>
	bool CanAfford(int idChar){
		switch (idChar) {
		case 2:
			if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") >= 100)
				return true;
			else
				return false;
		case 3:
			if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") >= 200)
				return true;
			else
				return false;
		case 4:
			if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") >= 350)
				return true;
			else
				return false;
		case 5:
			if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") >= 500)
				return true;
			else
				return false;
		case 6:
			if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") >= 750)
				return true;
			else
				return false;
		case 7:
			if (EncryptedPlayerPrefs.GetInt ("coin_currency_ID") >= 1000)
				return true;
			else
				return false;
		default:
			return false;
		}
	}
	void OnMouseDown(){
		transform.localScale *= 0.9f;
	}
	void OnMouseUp(){
		transform.localScale = originalSize;
		GetComponent<AudioFromAnim> ().PlayOnTouch (1);

		// Affordable: open the confirmation; no coins are deducted in this method.
		if (CanAfford (idCharacter)) {
			characterSelect.GetComponent<Animator>().enabled = false;
			//turn off colliders
			DisableColliders();
			transform.parent.GetComponent<Animator>().SetBool("Grow", false);
			product.transform.parent.gameObject.SetActive(true);

			gradStore.SetActive (true);
			gradStore.GetComponent<Animator>().SetBool("Fade In", true);
			SetPriceAndCharacter();

			storeBlackSquare.GetComponent<Animator>().SetBool ("Fade In", true);
			product.transform.parent.GetComponent<Animator> ().SetBool ("Grow", true);
			coinBar.GetComponent<BoxCollider2D> ().enabled = false;
		} else {
			storeBanner.transform.parent.gameObject.SetActive (true);
			gradStore.SetActive (true);

			gradStore.GetComponent<Animator>().SetBool("Fade In", true);
			fadeOverBanner.SetBool("Fade In", true);
			characterSelect.GetComponent<Animator>().enabled = false;
			//turn off colliders
			DisableColliders();

			storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", true);
			storeBanner.GetComponent<Animator>().SetBool("Grow", true);
			backStore.GetComponent<CircleCollider2D> ().enabled = true;
			coinBar.GetComponent<BoxCollider2D> ().enabled = false;

			//enable return to level select
			StartCoroutine(EnterBackDelayed ());
		}
	}
}
