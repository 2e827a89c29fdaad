/*
 * Ad-removal purchase button: a press shrinks it to 0.9 and stops its Animator, release restores
 * the scale and starts the IAPManager purchase, and the purchase event for that item restarts the
 * Animator and turns the button off.
 */
using UnityEngine;

public class NoAds : MonoBehaviour
{
	private Vector3 originalScale;

	void Start ()
	{
		originalScale = transform.localScale;
	}

	void OnEnable() {
		
		EncryptedPlayerPrefs.OnItemPurchased += OnItemPurchased;
	}

	void OnItemPurchased(string id)
	{
		if (id == "NoMoreAds") {
			
			GetComponent<Animator> ().enabled = true;
			// Taps stop here, so the item cannot be bought again while the button shrinks away.
			GetComponent<CapsuleCollider2D> ().enabled = false;
			GetComponent<Animator> ().SetBool ("Grow", false);
		}
	}

	void OnMouseUp()
	{
		transform.localScale = originalScale;

		IAPManager.Instance.BuyNonConsumable ("nomoreads_id"); //non consumable
	}
	void OnMouseDown()
	{
		GetComponent<Animator>().enabled = false;
		transform.localScale = transform.localScale * 0.9f;
	}

	void OnDisable() {
		
		EncryptedPlayerPrefs.OnItemPurchased -= OnItemPurchased;
	}

    void OnDestroy()
    {
		
		EncryptedPlayerPrefs.OnItemPurchased -= OnItemPurchased;
    }
}
