/*
 * A coin bar that opens the store during play. Pressing freezes the bar's animator and shrinks
 * children 1 and 2. Releasing restores them, plays a sound and turns off colliders under the
 * advertisements object. It then activates the store and starts its fade and grow animations.
 */
using UnityEngine;

public class CoinBarGamePlay : MonoBehaviour {
	public GameObject store, advertisements;
	
	void SetBooleanFalse(){
		GetComponent<Animator> ().SetBool ("Enter", false);
	}
	void DeactivateColliders(){
		// Only children 1 to 3 of advertisements are scanned, and only the active ones; every
		// direct child of those that has a BoxCollider2D gets it disabled.
		for (int i = 1; i < 4; i++) {
			if(advertisements.transform.GetChild(i).gameObject.activeSelf){
				for(int j=0; j<advertisements.transform.GetChild(i).childCount; j++){
					if(advertisements.transform.GetChild(i).GetChild(j).GetComponent<BoxCollider2D>()!=null){
						advertisements.transform.GetChild(i).GetChild(j).GetComponent<BoxCollider2D>().enabled=false;
					}
				}
			}
		}
	}

	void OnMouseDown () {
		GetComponent<Animator>().enabled = false;
		// Shrinks to 80% while held; OnMouseUp resets to exactly (1,1,1) rather than a saved size,
		// so these children must start at unit scale.
		transform.GetChild (1).localScale *= 0.8f;
		transform.GetChild (2).localScale *= 0.8f;
	
	}
	void OnMouseUp () {
		transform.GetChild (1).localScale = new Vector3 (1f, 1f, 1f);
		transform.GetChild (2).localScale = new Vector3 (1f, 1f, 1f);
		GetComponent<Animator>().enabled = true;
		GetComponent<AudioFromAnim> ().PlayOnTouch (1);

		DeactivateColliders ();
		store.SetActive (true);
		store.GetComponent<Animator> ().SetBool ("Fade In", true);
		store.transform.GetChild (0).GetComponent<Animator> ().SetBool ("Grow", true);
		store.transform.GetChild (1).GetComponent<Animator> ().SetBool ("Grow", true);
		// Store child 1's collider is turned on here, in the same call that starts its grow
		// animation.
		store.transform.GetChild (1).GetComponent<CircleCollider2D> ().enabled = true;
	}
}
