/*
 * One script serves both buttons of the promo banner, told apart by noYes. No closes the banner
 * and gives the main menu its circle colliders back after half a second. Yes requests the
 * consumable promo pack, and the menu is restored only when the currency balance changes.
 */
using System.Collections;
using UnityEngine;

public class YesNoBanner : MonoBehaviour {

	private Vector3 originalSize;
	public bool noYes; // true for if yes, false for if no
	private GameObject storeAssets;

	public GameObject mainMenu;

	public Animator coinBar;
	public Animator fadeOverMainMenu;

	void OnEnable() {

		EncryptedPlayerPrefs.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
	}

	// Use this for initialization
	void Start () {       
		storeAssets = GameObject.FindGameObjectWithTag ("Store Window Assets");
		originalSize = transform.localScale;
	}

	void OnCurrencyBalanceChanged(string id) {

		// Runs on every subscribed instance, Yes or No, so bought is set either way; storeAssets
		// must have been found by tag in Start.
		storeAssets.GetComponent<IAPManager> ().bought = true;

		if (noYes == true) {
			transform.parent.GetComponent<Animator> ().SetBool ("Grow", false);
			fadeOverMainMenu.SetBool ("Fade In", false);
			coinBar.SetBool("Enter", false);
			// Undoes the collider lock set when the banner opened in PlayButton.Awake.
			CircleCollider2D[] allColliders = mainMenu.transform.GetComponentsInChildren<CircleCollider2D>();
			for (int i = 0; i < allColliders.Length; i++) {
				mainMenu.transform.GetComponentsInChildren<CircleCollider2D>()[i].enabled = true;
			}
		} 
	}

    IEnumerator DeactivateComponents()
    {
        transform.parent.GetComponent<Animator>().SetBool("Grow", false);
        fadeOverMainMenu.SetBool("Fade In", false);
        coinBar.SetBool("Enter", false);
        // Real-time wait, so it still ends when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.5f);
        CircleCollider2D[] collOn = mainMenu.transform.GetComponentsInChildren<CircleCollider2D>();
        for (int i = 0; i < collOn.Length; i++)
        {
            mainMenu.transform.GetComponentsInChildren<CircleCollider2D>()[i].enabled = true;
        }
    }

	void OnMouseDown() {
		transform.localScale = transform.localScale * 0.9f;
	}
	void OnMouseUp() {
		transform.localScale = originalSize;

		GetComponent<AudioFromAnim>().PlayOnTouch(1.0f);
        
        if (noYes == false) {
			StartCoroutine (DeactivateComponents ());
		} else {
			IAPManager.Instance.BuyConsumable ("promo_pack_id"); //consumable
		}
	}

	void OnDisable() {

        EncryptedPlayerPrefs.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
    }

	void OnDestroy() {

        EncryptedPlayerPrefs.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
    }
}
