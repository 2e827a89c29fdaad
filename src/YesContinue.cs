/*
 * On release, continues play in one of five ways chosen by continueBanner: a rewarded ad, a free
 * continue, or continues costing 10, 25 or 50 coins. Every successful path runs the same steps. It
 * fades out the glows and the dialog animators, counts an attempt and resets GameLogic to 3
 * starting lives. It then adds three lives one at a time in GiveLives and shows resumeGameCounter.
 * If coins are short, it disables colliders behind the dialog and opens the store. The ad path
 * grants the continue later, through HandleShowResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class YesContinue : MonoBehaviour {

    private Vector3 originalSize;

    /// <summary>
    /// Selects the CheckBanner branch: 1 is the ad, 2 is free, and 3, 4 and 5 cost 10, 25 and 50
    /// coins. Any other value makes a press only reset the scale and play the sound.
    /// </summary>
    public int continueBanner;
    public GameObject pauseButton;
    public GameObject livesGameObject;
    public GameObject gamelogic;
    public GameObject resumeGameCounter;
    public GameObject store;
    public GameObject coinBar;

    public GameObject glows;
	// Use this for initialization
	void Start () {
        originalSize = transform.localScale;

	}
	
	

    /// <summary>
    /// Disables BoxCollider2Ds on the direct children of the grandparent's children 1 to 3,
    /// skipping inactive ones and children without the component. It is called just before the
    /// store is shown, so those children no longer receive clicks while it is open.
    /// </summary>
    void DeactivateColliders()
    {

        for (int i = 1; i < 4; i++)
        {
            if (transform.parent.parent.GetChild(i).gameObject.activeSelf)
            {
                for (int j = 0; j < transform.parent.parent.GetChild(i).transform.childCount; ++j)
                {
                    if (transform.parent.parent.GetChild(i).GetChild(j).GetComponent<BoxCollider2D>() != null)
                    {
                        transform.parent.parent.GetChild(i).GetChild(j).GetComponent<BoxCollider2D>().enabled = false;
                    }

                }
            }
        }
    }

    void CheckBanner()
    {

        switch (continueBanner)
        {
            // Starts the ad only; the continue is granted in HandleShowResult, not here.
            case 1:                

               ShowRewardedAd();

                break;

            // Free continue: the same success steps as the paid cases, with no balance check or
            // charge.
            case 2:                

                glows.transform.GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);
                glows.transform.GetChild(1).GetComponent<Animator>().SetBool("Fade In", false);

                gamelogic.GetComponent<GameLogic>().attempts += 1;

                // startLiveNumber is set to 3 and applied through SetLiveNumber before GiveLives
                // starts adding lives, so that value is in place first.
                gamelogic.GetComponent<GameLogic>().startLiveNumber = 3;
                gamelogic.GetComponent<GameLogic>().SetLiveNumber();

                StartCoroutine(GiveLives());
                coinBar.GetComponent<Animator>().SetBool("Enter2", false);

                coinBar.GetComponent<BoxCollider2D>().enabled = false;
                coinBar.transform.GetChild(3).GetComponent<SpriteRenderer>().enabled = false;
                transform.parent.GetComponent<Animator>().SetBool("Grow", false);

                transform.parent.parent.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
                transform.parent.parent.GetChild(7).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);

                transform.parent.parent.GetChild(7).GetChild(1).GetComponent<Animator>().SetBool("Font Fade In", false);

                transform.parent.parent.GetComponent<Animator>().SetBool("Fade In", false);

                transform.parent.parent.GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);

                // Triggered after every fade-out. GiveLives later deactivates this button's parent
                // on its own timer.
                resumeGameCounter.SetActive(true);

                break;

            case 3:
                // The comparison is >=, so exactly 10 coins is enough and leaves 0; with 9 the
                // store branch runs instead.
                if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 10)
                {
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", (EncryptedPlayerPrefs.GetInt("coin_currency_ID")) - 10);
                    glows.transform.GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);
                    glows.transform.GetChild(1).GetComponent<Animator>().SetBool("Fade In", false);

                    gamelogic.GetComponent<GameLogic>().attempts += 1;

                    gamelogic.GetComponent<GameLogic>().startLiveNumber = 3;
                    gamelogic.GetComponent<GameLogic>().SetLiveNumber();

                    StartCoroutine(GiveLives());
                    coinBar.GetComponent<Animator>().SetBool("Enter2", false);

                    coinBar.GetComponent<BoxCollider2D>().enabled = false;
                    coinBar.transform.GetChild(3).GetComponent<SpriteRenderer>().enabled = false;
                    transform.parent.GetComponent<Animator>().SetBool("Grow", false);

                    transform.parent.parent.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
                    transform.parent.parent.GetChild(7).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);

                    transform.parent.parent.GetChild(7).GetChild(1).GetComponent<Animator>().SetBool("Font Fade In", false);

                    transform.parent.parent.GetComponent<Animator>().SetBool("Fade In", false);

                    transform.parent.parent.GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);

                    resumeGameCounter.SetActive(true);

                }
                else
                {
                    // Not enough coins: blocks the screens behind, disables the collider on this
                    // dialog's child 5, then activates the store. It starts the store's fade and
                    // grow animations and enables the collider on its second child.
                    DeactivateColliders();

                    transform.parent.GetChild(5).GetComponent<BoxCollider2D>().enabled = false;

                    store.SetActive(true);

                    store.GetComponent<Animator>().SetBool("Fade In", true);

                    store.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

                    store.transform.GetChild(1).GetComponent<Animator>().SetBool("Grow", true);

                    store.transform.GetChild(1).GetComponent<CircleCollider2D>().enabled = true;
                }
                
                break;

            case 4:

                if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 25)
                {
                    // The new balance is computed here but saved after the glow animators change.
                    // Example: 30 coins gives newValue 5. Here attempts is counted near the end
                    // rather than first, which changes nothing within the frame.
                    int newValue = EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 25;
                    glows.transform.GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);
                    glows.transform.GetChild(1).GetComponent<Animator>().SetBool("Fade In", false);
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", newValue);
                    gamelogic.GetComponent<GameLogic>().startLiveNumber = 3;
                    gamelogic.GetComponent<GameLogic>().SetLiveNumber();

                    StartCoroutine(GiveLives());
                    coinBar.GetComponent<Animator>().SetBool("Enter2", false);

                    coinBar.GetComponent<BoxCollider2D>().enabled = false;
                    coinBar.transform.GetChild(3).GetComponent<SpriteRenderer>().enabled = false;
                    transform.parent.GetComponent<Animator>().SetBool("Grow", false);

                    transform.parent.parent.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
                    transform.parent.parent.GetChild(7).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);

                    transform.parent.parent.GetChild(7).GetChild(1).GetComponent<Animator>().SetBool("Font Fade In", false);

                    transform.parent.parent.GetComponent<Animator>().SetBool("Fade In", false);

                    transform.parent.parent.GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);

                    gamelogic.GetComponent<GameLogic>().attempts += 1;


                    resumeGameCounter.SetActive(true);
                }
                else
                {
                    DeactivateColliders();

                    transform.parent.GetChild(5).GetComponent<BoxCollider2D>().enabled = false;

                    store.SetActive(true);

                    store.GetComponent<Animator>().SetBool("Fade In", true);

                    store.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

                    store.transform.GetChild(1).GetComponent<Animator>().SetBool("Grow", true);

                    store.transform.GetChild(1).GetComponent<CircleCollider2D>().enabled = true;
                }
                
                break;

                case 5:
                if (EncryptedPlayerPrefs.GetInt("coin_currency_ID") >= 50)
                {
                    int newValue = EncryptedPlayerPrefs.GetInt("coin_currency_ID") - 50;
                    glows.transform.GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);
                    glows.transform.GetChild(1).GetComponent<Animator>().SetBool("Fade In", false);
                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", newValue);
                    gamelogic.GetComponent<GameLogic>().startLiveNumber = 3;
                    gamelogic.GetComponent<GameLogic>().SetLiveNumber();

                    StartCoroutine(GiveLives());

                    coinBar.GetComponent<Animator>().SetBool("Enter2", false);

                    coinBar.GetComponent<BoxCollider2D>().enabled = false;
                    coinBar.transform.GetChild(3).GetComponent<SpriteRenderer>().enabled = false;
                    transform.parent.GetComponent<Animator>().SetBool("Grow", false);

                    transform.parent.parent.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
                    transform.parent.parent.GetChild(7).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);

                    transform.parent.parent.GetChild(7).GetChild(1).GetComponent<Animator>().SetBool("Font Fade In", false);

                    transform.parent.parent.GetComponent<Animator>().SetBool("Fade In", false);

                    transform.parent.parent.GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);

                    gamelogic.GetComponent<GameLogic>().attempts += 1;


                    resumeGameCounter.SetActive(true);
                }
                else
                {
                    DeactivateColliders();

                    transform.parent.GetChild(5).GetComponent<BoxCollider2D>().enabled = false;
                    // Unlike cases 3 and 4, this branch also disables the collider on this
                    // dialog's child 6 before opening the store.
                    transform.parent.GetChild(6).GetComponent<BoxCollider2D>().enabled = false;

                    store.SetActive(true);

                    store.GetComponent<Animator>().SetBool("Fade In", true);

                    store.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

                    store.transform.GetChild(1).GetComponent<Animator>().SetBool("Grow", true);

                    store.transform.GetChild(1).GetComponent<CircleCollider2D>().enabled = true;
                }
                break;
        }
    }

    /// <summary>
    /// Shows the Unity Ads "rewardedVideo" placement when the device reports any network
    /// reachability. If it is reachable but the ad is not ready, nothing happens and no message
    /// appears. With no network, an Android message is created instead. Being public, it can also
    /// be called from outside this class.
    /// </summary>
    public void ShowRewardedAd()
    {
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
            }
        }
        else
        {
            AndroidMessage.Create("Fail", "You need to be connected to the internet.");
        }
        
    }

    /// <summary>
    /// Adds one life three times at 0.1 second intervals, waits 0.3 seconds more, then deactivates
    /// this button's parent, about 0.6 seconds in total. WaitForSecondsRealtime ignores
    /// Time.timeScale, so this runs even while scaled time is stopped. Deactivating the parent also
    /// ends this coroutine.
    /// </summary>
    IEnumerator GiveLives()
    {

        for (int i = 0; i < 3; ++i)
        {
            gamelogic.GetComponent<GameLogic>().IncreaseLifeByOne();
            yield return new WaitForSecondsRealtime(.1f);
        }

        yield return new WaitForSecondsRealtime(.3f);

        transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Callback passed to Advertisement.Show. Only Finished grants the continue, with the same
    /// steps as the free case. Skipped and Failed leave the dialog and its animators unchanged, so
    /// the button can be pressed again.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                glows.transform.GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);
                glows.transform.GetChild(1).GetComponent<Animator>().SetBool("Fade In", false);

                gamelogic.GetComponent<GameLogic>().attempts += 1;

                gamelogic.GetComponent<GameLogic>().startLiveNumber = 3;
                gamelogic.GetComponent<GameLogic>().SetLiveNumber();

                StartCoroutine(GiveLives());
                coinBar.GetComponent<Animator>().SetBool("Enter2", false);

                coinBar.GetComponent<BoxCollider2D>().enabled = false;
                coinBar.transform.GetChild(3).GetComponent<SpriteRenderer>().enabled = false;
                transform.parent.GetComponent<Animator>().SetBool("Grow", false);

                transform.parent.parent.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
                transform.parent.parent.GetChild(7).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);

                transform.parent.parent.GetChild(7).GetChild(1).GetComponent<Animator>().SetBool("Font Fade In", false);

                transform.parent.parent.GetComponent<Animator>().SetBool("Fade In", false);

                transform.parent.parent.GetChild(0).GetComponent<Animator>().SetBool("Fade In", false);

                resumeGameCounter.SetActive(true);

                break;
            case ShowResult.Skipped:
               
                break;
            case ShowResult.Failed:

                break;
        }
    }

    void OnMouseDown()
    {
        // Shrinks to 90% of the current scale while held; OnMouseUp assigns originalSize back
        // rather than scaling up.
        transform.localScale *= .9f;
    }

    /// <summary>
    /// Restores scale and plays sound 1 before branching, so presses that open the store or find no
    /// ad still give feedback.
    /// </summary>
    void OnMouseUp()
    {
        transform.localScale = originalSize;

        GetComponent<AudioFromAnim>().PlayOnTouch(1);

        CheckBanner();

    }

}
