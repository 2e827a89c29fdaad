/*
 * The level select screen. At Awake it hides four children of each level entry whose saved value
 * is positive, then deactivates itself until shown. EnableCharacterSelection swaps this screen for
 * character select and sets the coin bar's character flag. LoadLevel starts the fade object's
 * Fade.
 */
using UnityEngine;

namespace Soomla.Store.Example {
	public class LevelSelect : MonoBehaviour {
		public GameObject levelSelectButton;
		Transform thisTransform;
		public GameObject characterSelect, fade, coinBar;
		
		void Awake(){
			thisTransform = GetComponent<Transform>();
			// Children 2 to 6 are handled; for any whose level key holds a value above zero, that
			// child's children 2, 4, 5 and 6 are hidden.
			for (int i = 2; i < 7; i++) {
				if(EncryptedPlayerPrefs.GetInt("level"+i)>0){
					thisTransform.GetChild(i).GetChild(2).gameObject.SetActive(false);
					thisTransform.GetChild(i).GetChild(4).gameObject.SetActive(false);
					thisTransform.GetChild(i).GetChild(5).gameObject.SetActive(false);
					thisTransform.GetChild(i).GetChild(6).gameObject.SetActive(false);
				}
			}
			// Deactivates itself after setup, so the screen starts hidden with its entries already
			// prepared.
			gameObject.SetActive(false);

		}

		void EnableCharacterSelection(){
			// Switches the coin bar to its character path, so the store opens over character
			// select.
			coinBar.GetComponent<CoinBarMainMenu>().character = true;
			gameObject.SetActive(false);
			characterSelect.SetActive(true);
			characterSelect.transform.GetChild(4).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
			characterSelect.GetComponent<Animator>().SetInteger("enter", 2);
			characterSelect.transform.GetChild(6).GetComponent<Animator>().SetBool("Grow", true);
			coinBar.GetComponent<BoxCollider2D>().enabled = true;
		}
		void LoadLevel(){
			fade.GetComponent<Animator>().SetBool("Fade", true);
		}
	}
}
