/*
 * Main menu play button that also runs menu start-up work. On enable it staggers the menu buttons
 * in and listens for leaderboard score results, and Start auto-connects to the game service and
 * shows the stored high score. Release plays a sound, moves the camera and runs a staggered exit
 * into the mode select screen, while Escape, once the intro has finished, opens the quit dialog.
 * Awake may show a promo banner once.
 */
using System.Collections;
using UnityEngine;
using SA.Common.Pattern;

public class PlayButton : MonoBehaviour {

	private Vector3 originalSize;
	public GameObject characterSelect;
	public GameObject maskParent;
	public GameObject mainMenu;
	public GameObject selectMode;
	public GameObject background;
	public GameObject logo;
	public GameObject quitGame;
    public Animator promoBanner;
    public Animator fadeBanner;
    public Animator coinbar;

    private void Awake()
    {
        // Shows the promo banner at most once: it needs FirstBanner at 3 and OnlyOne still 0
        // (GetInt gives 0 for a missing key), then OnlyOne is set to 1. Menu circle colliders are
        // turned off so only the banner takes taps until it closes.
        if (PlayerPrefs.GetInt("FirstBanner") == 3 && PlayerPrefs.GetInt("OnlyOne") == 0)
        {
            CircleCollider2D[] allColliders = mainMenu.transform.GetComponentsInChildren<CircleCollider2D>();
            for (int i = 0; i < allColliders.Length; i++)
            {
                mainMenu.transform.GetComponentsInChildren<CircleCollider2D>()[i].enabled = false;
            }
            promoBanner.SetBool("Grow", true);
            fadeBanner.SetBool("Fade In", true);
            coinbar.SetBool("Enter", true);
            PlayerPrefs.SetInt("OnlyOne", 1);
        }
    }

    void OnEnable() {

		StartCoroutine(ActivateButton());
        UM_GameServiceManager.ActionScoreSubmitted += ActionScoreSubmitted;
    }
	// Use this for initialization
	void Start () {
		originalSize = transform.localScale;

		//Autocconnect Online
		if (!PlayerPrefs.HasKey("Connect")) {
			
			// On the first run, with no Connect key, a reachable network connects and stores 1,
			// otherwise 0 is stored. Later runs connect only when it is 1, so a first run offline
			// leaves auto-connect off.
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				Singleton<UM_GameServiceManager>.Instance.Connect ();
				PlayerPrefs.SetInt ("Connect", 1);
			} else {
				PlayerPrefs.SetInt ("Connect", 0);
			}
		} else if (PlayerPrefs.GetInt("Connect") == 1) {
			Singleton<UM_GameServiceManager>.Instance.Connect ();
		}
        // set high score
        mainMenu.transform.GetChild(4).GetChild(0).GetChild(0).GetComponent<EasyFontTextMesh>().Text = EncryptedPlayerPrefs.GetInt("score").ToString();
    }

    private void ActionScoreSubmitted(UM_LeaderboardResult result) {
		if(result.IsSucceeded) {

			UM_Score onlineScore = result.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);
			// The local score is pushed only when it beats this player's all-time global score
			// online; an equal or higher online score is left alone.
			if (onlineScore.LongScore < EncryptedPlayerPrefs.GetInt ("score")) {
				Singleton<UM_GameServiceManager>.Instance.SubmitScore ("Kabusan_MaxScore", EncryptedPlayerPrefs.GetInt ("score")); 
			} 
		} 
	}
	// Update is called once per frame
	void Update () {
		//Escape key
		if(transform.parent.gameObject.activeSelf && mainMenu.transform.GetChild(7).GetChild(0).GetComponent<Animator>().GetBool("enter")
			&& !quitGame.gameObject.activeSelf && Input.GetKeyUp(KeyCode.Escape)) {

			// Reached only while the parent is active, the animator that ActivateButton sets to
			// enter at its end has that flag, and the quit dialog is not already open, so Escape
			// is ignored during the intro and cannot open the dialog twice.
			StartCoroutine(ActivateExitGame());
		}
	}

	/// <summary>
	/// Buttons grow one after another 0.05 s apart; 0.05 × 4 + 0.30 = 0.5 s after enabling, the
	/// flag Update waits on is set and the background starts moving.
	/// </summary>
	IEnumerator ActivateButton() {
				
		mainMenu.transform.GetChild (4).GetChild (0).GetComponent<Animator> ().SetBool ("Grow", true);
		yield return new WaitForSeconds (0.05f);
		GetComponent<Animator>().SetBool("Grow", true);
		yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild (1).GetComponent<Animator> ().SetBool ("Grow", true);
		yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild (2).GetComponent<Animator> ().SetBool ("Grow", true);
		yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild (3).GetComponent<Animator> ().SetBool ("Grow", true);
		yield return new WaitForSeconds (0.30f);
		mainMenu.transform.GetChild (7).GetChild (0).GetComponent<Animator> ().SetBool ("enter", true);
		background.transform.GetComponent<Animator> ().SetBool ("Move", true);
	}

	/// <summary>
	/// Reverse of ActivateButton, shrinking items from child 3 down to 0; the waits add up to 0.05
	/// × 5 + 0.25 + 0.126 + 0.1 = 0.726 s before select mode is shown and its colliders enabled.
	/// </summary>
	IEnumerator EnterSelectMode() {
		yield return new WaitForSeconds (0.05f);

		mainMenu.transform.GetChild (3).GetComponent<Animator> ().SetBool ("Grow", false);
		yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild (2).GetComponent<Animator> ().SetBool ("Grow", false);
		yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild (1).GetComponent<Animator> ().SetBool ("Grow", false);
        mainMenu.transform.GetChild(6).GetComponent<Animator>().SetBool("enter", false);
        yield return new WaitForSeconds (0.05f);
		mainMenu.transform.GetChild (0).GetComponent<Animator> ().SetBool("Grow", false);
		mainMenu.transform.GetChild (7).GetChild (0).GetComponent<Animator> ().SetBool ("enter", false);
		yield return new WaitForSeconds(0.05f);
		mainMenu.transform.GetChild (4).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
		yield return new WaitForSeconds (0.25f);
		mainMenu.transform.GetChild (10).GetChild (0).GetComponent <Animator>().SetBool ("Grow", false);
		mainMenu.transform.GetChild (11).GetChild (0).GetComponent <Animator>().SetBool ("Grow", false);
		yield return new WaitForSeconds (0.126f);
		selectMode.gameObject.SetActive (true);
		selectMode.transform.GetChild (2).GetChild (0).GetComponent<Animator> ().SetBool ("Grow", true);
		selectMode.transform.GetChild (5).GetChild (0).GetComponent<Animator> ().SetBool ("Grow", true);
		yield return new WaitForSeconds (0.025f + 0.075f);
		selectMode.transform.GetChild (0).GetComponent<Animator> ().SetBool ("Grow", true); 
		selectMode.transform.GetChild (3).GetComponent<Animator> ().SetBool ("Font Fade In", true);
        selectMode.transform.GetChild(6).GetComponent<Animator>().SetBool("Font Fade In", true);
        selectMode.transform.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", true);
        selectMode.transform.GetChild (0).GetComponent<CircleCollider2D> ().enabled = true;
		selectMode.transform.GetChild (3).GetComponent<BoxCollider2D> ().enabled = true;
		// Play takes taps again when the menu comes back.
		GetComponent<CircleCollider2D> ().enabled = true;
		// Hiding the menu is the final step, after select mode is up.
		mainMenu.SetActive (false);
	}

	IEnumerator ActivateExitGame() {
		//Disable main menu buttons
		for (int i = 0; i < 4; i++) {
			// Each of the parent's first four children must have a CircleCollider2D; they stay off
			// while the dialog is open.
			transform.parent.GetChild (i).GetComponent<CircleCollider2D> ().enabled = false;
		}
		quitGame.gameObject.SetActive (true);
		quitGame.transform.GetChild (3).GetComponent<Animator> ().SetBool ("Fade In", true);
		quitGame.transform.GetChild (0).GetComponent<Animator> ().SetBool ("Grow", true);
		quitGame.transform.GetChild (1).GetComponent<Animator> ().SetBool ("Grow", true);
		quitGame.transform.GetChild (2).GetComponent<Animator> ().SetBool ("Grow", true);
		// Yes and No get their colliders only after 0.4 s, so taps during the grow animation are
		// ignored.
		yield return new WaitForSeconds (0.4f);
		quitGame.transform.GetChild (1).GetComponent<BoxCollider2D> ().enabled = true;
		quitGame.transform.GetChild (2).GetComponent<BoxCollider2D> ().enabled = true;
	}

	void OnMouseDown() {
		this.transform.localScale = this.transform.localScale * 0.9f;
		GetComponent<Animator> ().enabled = false;
	}

	void OnMouseUp() {

		GetComponent<AudioFromAnim>().PlayOnTouch(1.0f);

		this.transform.localScale = originalSize;
		GetComponent<Animator> ().enabled = true;
		// Off until the menu hides, so a second tap cannot start the change again.
		GetComponent<CircleCollider2D> ().enabled = false;
		StartCoroutine (EnterSelectMode ());
		logo.GetComponent<CameraMove> ().MoveCamera ();
	}

	void OnDisable() {
        UM_GameServiceManager.ActionScoreSubmitted -= ActionScoreSubmitted;
    }

	void OnDestroy() {
    }
}
