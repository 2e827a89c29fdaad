/*
 * A main-menu coin bar button that opens the store over either character select or level select.
 * On release it restores scale, plays a sound and turns off its own BoxCollider2D. It then starts
 * one of two coroutines, chosen by character, which other scripts set. Both coroutines activate
 * the store banner's parent and gradient, freeze the screen underneath, and start fade and grow
 * animations. After short waits they grow the banner parent's child 1 and enable its collider.
 */
using UnityEngine;
using System.Collections;

public class CoinBarMainMenu : MonoBehaviour {
	private Vector3 originalSize;
	public GameObject storeBanner,gradStore,characterSelect, storeBlackSquare, levelSelect, fadeOverBanner;
	public GameObject[] disableColliders;
	public bool character;
	
	// Use this for initialization
	void Start () {
		// Captured from child 2; OnMouseUp writes it back to this object's own localScale.
		originalSize = transform.GetChild (2).localScale;
	}
	void DisableGameObject(){

		gameObject.SetActive (false);
	}
	/// <summary>
	/// For each object, disables its CircleCollider2D if it has one, otherwise its BoxCollider2D;
	/// an object with neither is left as is. Every element must be non-null.
	/// </summary>
	void DisableColliders(){
		for (int i = 0; i < disableColliders.Length; i++) {
			if(disableColliders[i].GetComponent<CircleCollider2D>()!=null){
				disableColliders[i].GetComponent<CircleCollider2D>().enabled = false;
			}else if(disableColliders[i].GetComponent<BoxCollider2D>()!=null){
				disableColliders[i].GetComponent<BoxCollider2D>().enabled = false;
			}
		}
	}
	IEnumerator DeactivateCharacter(){
		storeBanner.transform.parent.gameObject.SetActive (true);
		gradStore.SetActive (true);
		
		gradStore.GetComponent<Animator>().SetBool("Fade In", true);
		characterSelect.GetComponent<Animator>().enabled = false;
		//turn off colliders
		DisableColliders();
		
		fadeOverBanner.GetComponent<Animator>().SetBool("Fade In", true);
		storeBlackSquare.GetComponent<Animator>().SetBool ("Fade In", true);
		storeBanner.GetComponent<Animator>().SetBool("Grow", true);

		// The second grow starts 0.3 s after the banner's, and its collider turns on 0.5 s after
		// release.
		yield return new WaitForSeconds (0.3f);

		storeBanner.transform.parent.GetChild (1).GetComponent<Animator>().SetBool ("Grow", true);
		yield return new WaitForSeconds (0.2f);
		storeBanner.transform.parent.GetChild (1).GetComponent<CircleCollider2D>().enabled = true;
	}

	/// <summary>
	/// Follows the same sequence as DeactivateCharacter but waits 0.18 s first. It also turns off
	/// the level select's child 0 CircleCollider2D and every BoxCollider2D on its direct children.
	/// </summary>
	IEnumerator DeactivateLevel(){
		storeBanner.transform.parent.gameObject.SetActive (true);

		levelSelect.transform.GetChild (0).GetComponent<CircleCollider2D> ().enabled = false;
		gradStore.SetActive (true);
		gradStore.GetComponent<Animator>().SetBool("Fade In", true);
		levelSelect.GetComponent<Animator>().enabled = false;

		storeBlackSquare.GetComponent<Animator>().SetBool ("Fade In", true);
		storeBanner.SetActive (true);
		storeBanner.GetComponent<Animator>().SetBool("Grow", true);

		levelSelect.transform.GetChild (0).GetComponent<CircleCollider2D> ().enabled = false;
		yield return new WaitForSeconds (0.18f);

		storeBanner.transform.parent.GetChild (1).GetComponent<Animator>().SetBool ("Grow", true);
		levelSelect.GetComponent<Animator>().enabled = false;

		// Only direct children are scanned; colliders on grandchildren stay on.
		for (int i = 0; i < levelSelect.transform.childCount; i++) {
			if(levelSelect.transform.GetChild(i).GetComponent<BoxCollider2D>()!=null){
				levelSelect.transform.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
			}
		}
		yield return new WaitForSeconds (0.2f);
		storeBanner.transform.parent.GetChild (1).GetComponent<CircleCollider2D>().enabled = true;
	}

	void OnMouseDown(){
		transform.GetComponent<Animator>().enabled = false;
		transform.localScale *= 0.9f;
	}
	void OnMouseUp(){
		transform.localScale = originalSize;

		GetComponent<AudioFromAnim> ().PlayOnTouch (1);
		
		// Turned off so a second tap cannot start another coroutine while the store opens; nothing
		// in this class turns it back on.
		transform.GetComponent<BoxCollider2D>().enabled = false;
		
		//target character
		if (character) {
			StartCoroutine (DeactivateCharacter());
		}
		//target level tree
		else {
			StartCoroutine(DeactivateLevel());
		}

		// The animator is re-enabled at once, while the started coroutine keeps running over later
		// frames.
		transform.GetComponent<Animator>().enabled = true;
	}
}
