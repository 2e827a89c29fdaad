/*
 * Confirms a character choice in the multiplayer store. The release fills in the name and power-up
 * description texts and stores the chosen id in PlayerPrefs. It also selects that character on its
 * animator, closes the store overlay, re-enables the lobby's colliders and input fields, and
 * deactivates its banner after 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Soomla.Store.Example
{

	public class YesBuyMultiplayer : MonoBehaviour {

		private Vector3 originalSize;

		/// <summary>
		/// 1-based: child id - 1 of characters and names[id - 1] are used, while id itself is
		/// stored as PlayerSelected; for example, id 3 reads child 2.
		/// </summary>
		public int id;

		public GameObject storeBlackSquare;
		public GameObject gradStore;
		public GameObject characters;
		public GameObject backButton;
		public GameObject shareButton;
		public GameObject readyButton;
		private GameObject storeAssets;

		public InputField nameText;
		public InputField codeNumber;

		void OnEnable(){
		}

		// Use this for initialization
		void Start () {

			originalSize = transform.localScale;

			storeAssets = GameObject.FindGameObjectWithTag("Store Window Assets");

		}

		void OnItemPurchased(){

		}

		IEnumerator DeactivateBanner () {

			yield return new WaitForSeconds(0.5f);

			transform.parent.gameObject.SetActive(false);
		}

		void OnMouseDown() {

			transform.localScale *= 0.90f;

		}

		void OnMouseUp() {

			transform.localScale = originalSize;

			GetComponent<AudioFromAnim>().PlayOnTouch(1f);

			// Text meshes at positions 9 and 10 of the grandparent receive the name and the
			// localized description keyed by selectCharacter.
			transform.parent.parent.GetChild(9).GetComponent<EasyFontTextMesh>().Text = characters.transform.GetChild(id - 1).GetComponent<CharacterMultiplayer>().names[id - 1];
			transform.parent.parent.GetChild(10).GetComponent<EasyFontTextMesh>().Text = LocalizationText.GetText("PowerUpDescription" + characters.transform.GetChild(id - 1).GetComponent<CharacterMultiplayer>().selectCharacter);

			// Clears Selected on exactly the first 7 characters before the chosen one is marked,
			// so of those 7 only the chosen one stays selected.
			for (int i = 0; i < 7; i++)
			{
				characters.transform.GetChild(i).GetComponent<Animator>().SetBool("Selected", false);
			}

			PlayerPrefs.SetInt("PlayerSelected", id);
			characters.transform.GetChild(id - 1).GetComponent<Animator>().SetBool("Unlocked", true);
			characters.transform.GetChild(id - 1).GetComponent<Animator>().SetBool("Selected", true);
			transform.parent.GetComponent<Animator>().SetBool("Grow", false);
			storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", false);
			gradStore.GetComponent<Animator>().SetBool("Fade In", false);

			for (int j = 0; j < characters.transform.childCount; j++) 
			{
				characters.transform.GetChild(j).GetComponent<BoxCollider2D>().enabled = true;

			}

			// Hides every child under child 0 of the banner's sibling 3.
			for (int k = 0; k < transform.parent.GetChild(3).GetChild(0).childCount; k++)
			{
				transform.parent.GetChild(3).GetChild(0).GetChild(k).gameObject.SetActive(false);
			}

			backButton.GetComponent<BoxCollider2D>().enabled = true;
			shareButton.GetComponent<BoxCollider2D>().enabled = true;
			readyButton.GetComponent<BoxCollider2D>().enabled = true;
			nameText.interactable = true;
			codeNumber.interactable = true;

			// Gives the Grow=false set above 0.5 s before the banner is turned off.
			StartCoroutine(DeactivateBanner());

		}

		void OnDisable(){
		}

		void OnDestroy(){
		}

	}

}
