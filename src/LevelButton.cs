/*
 * Handles a tap on a level tile. Level 1 and unlocked levels are stored as the selection in
 * LevelSingleton, and the parent's enter animation is triggered. A locked level opens a purchase
 * dialog when the coin balance meets its price, and a store banner otherwise. Both locked paths
 * stop the parent animator, disable the back button's collider and disable every BoxCollider2D
 * among the siblings, so the grid cannot be tapped behind the overlay. SetPriceAndIcon passes id
 * and this object to the YesButton under product's parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using SA.Common.Pattern;

public class LevelButton : MonoBehaviour {
	
	Vector3 originalSize;
	[Header("Game object Compomnent")]
	public int id;
	public GameObject storeBanner;
	public GameObject storeBlackSquare;
	public GameObject backButtonBanner;
	public GameObject backButtonLevel;
	public GameObject product;
	public GameObject coinBar;
	public GameObject gradStore;
	public Sprite[] levels;
	
	void Start () {
		originalSize = transform.localScale;
	}
	
	void OnMouseDown () {
		transform.localScale = transform.localScale * 0.9f;
	}

	void OnMouseUp () {
		GetComponent<AudioFromAnim>().PlayOnTouch(1);
		transform.localScale = originalSize;
		// The coin bar stops taking taps on every release, whichever branch follows.
		coinBar.GetComponent<BoxCollider2D>().enabled = false;
		if (id != 1){
			// A stored value above 0 under "level"+id, for example "level3", means the level is
			// unlocked.
			if (EncryptedPlayerPrefs.GetInt("level"+id) > 0){
				transform.GetChild(1).gameObject.SetActive(true);
				Singleton<LevelSingleton>.Instance.level.selected = id;
				transform.parent.GetComponent<Animator>().SetInteger("enter",1);
			}else{
				// This fills the purchase dialog with this level's icon and price before it grows.
				if (CanAfford(id)){
					product.transform.parent.gameObject.SetActive(true);
					gradStore.SetActive(true);
					gradStore.GetComponent<Animator>().SetBool("Fade In",true);
					SetPriceAndIcon();
					storeBlackSquare.GetComponent<Animator>().SetBool("Fade In",true);
					product.transform.parent.GetComponent<Animator>().SetBool("Grow",true);
					transform.parent.GetComponent<Animator>().enabled = false;
					backButtonLevel.GetComponent<CircleCollider2D>().enabled = false;
					transform.parent.GetComponent<Animator>().enabled = false;
					for (int i = 0; i < transform.parent.childCount; i++)
						if (transform.parent.GetChild(i).GetComponent<BoxCollider2D>() != null)
							transform.parent.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
				}else{
					storeBanner.transform.parent.gameObject.SetActive(true);
					// This disables the first sibling's circle collider.
					transform.parent.GetChild(0).GetComponent<CircleCollider2D>().enabled = false;
					gradStore.SetActive(true);
					gradStore.GetComponent<Animator>().SetBool("Fade In",true);
					transform.parent.GetComponent<Animator>().enabled = false;
					storeBlackSquare.GetComponent<Animator>().SetBool("Fade In",true);
					storeBanner.SetActive(true);
					storeBanner.GetComponent<Animator>().SetBool("Grow",true);
					backButtonLevel.GetComponent<CircleCollider2D>().enabled = false;
					storeBanner.transform.parent.GetChild(1).GetComponent<CircleCollider2D>().enabled = true;
					// The banner's second child grows 0.18 s after the banner itself.
					StartCoroutine(EnterBackDelayed());
					transform.parent.GetComponent<Animator>().enabled = false;
					for (int i = 0; i < transform.parent.childCount; i++)
						if (transform.parent.GetChild(i).GetComponent<BoxCollider2D>() != null)
							transform.parent.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
				}
			}
		}else{
			Singleton<LevelSingleton>.Instance.level.selected = 1;
			transform.GetChild(1).gameObject.SetActive(true);
			transform.parent.GetComponent<Animator>().SetInteger("enter",1);
		}
	}

	/// <summary>
	/// The prices are 100 for level 2, 200 for 3, 350 for 4, 500 for 5 and 700 for 6, and a balance
	/// equal to the price counts as affordable. Any other id returns false and goes to the store
	/// banner. For example, 250 coins open the dialog for levels 2 and 3, but level 4 shows the
	/// banner.
	/// </summary>
	bool CanAfford(int idLevel){
		switch(idLevel){
		case 2:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 100)
				return true;
			else
				return false;
		case 3:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 200)
				return true;
			else
				return false;
		case 4:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 350)
				return true;
			else {
				Debug.Log(idLevel);
				return false;
			}

		case 5:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 500)
				return true;
			else
				return false;
		case 6:
			if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 700)
				return true;
			else
				return false;
		}
		return false;
	}

	IEnumerator EnterBackDelayed(){
		yield return new WaitForSeconds(0.18f);
		storeBanner.transform.parent.GetChild(1).GetComponent<Animator>().SetBool("Grow",true);
	}

	void SetPriceAndIcon () {
		product.transform.GetChild(7).gameObject.SetActive(true);
		// This is reached only for ids 2 to 6, and levels[0] is level 2's sprite, so the array
		// needs at least five entries.
		product.transform.GetChild(7).GetComponent<SpriteRenderer>().sprite = levels[id - 2];
		// Copies the price text shown on this tile's child 5 into the dialog.
		product.transform.GetChild(6).GetComponent<EasyFontTextMesh>().Text = transform.GetChild(5).GetComponent<EasyFontTextMesh>().Text;
		product.transform.parent.GetChild(2).GetComponent<YesButton>().id = id;
		product.transform.parent.GetChild(2).GetComponent<YesButton>().buttonToUnlock = this.gameObject;
	}			
}
