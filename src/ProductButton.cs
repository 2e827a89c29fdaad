using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

/// <summary>
/// Store button whose behaviour is chosen by storePack: 1 is the free coin reward and 2 to 4 are
/// the paid packs. Any other value shows nothing and does nothing on tap.
/// </summary>
public class ProductButton : MonoBehaviour
{

    private Vector3 originalSize;                 // To control the animation size of the button
    public int storePack;                           // This variable tells us the assigned id to buy the product
    private GameObject mainCam;                     // For controlling the sounds coming from the animation
    private AudioSource[] sounds;                   // Same as the one above
    public AudioClip coinSound;                     // This is the sound that will play when the player receives the free coins
    private DateTime startTime;                     // Helper for the time 
    private DateTime finalTime;                     // Helper for the time 
    private TimeSpan left;                          // Helper for the time 
    private string total;                           // Helper for the time 

    private void Awake()
    {
        // Init runs before any EncryptedPlayerPrefs read in this class, since OnEnable and taps
        // read NoMoreAds and the coin balance.
        EncryptedPlayerPrefs.Init();

        mainCam = GameObject.FindGameObjectWithTag("MainCamera");
        sounds = mainCam.GetComponents<AudioSource>();

        // Initializes the price for each pack, depending on the id, and updates the price on the store based on the current currency of the user
        if (IAPManager.m_StoreController != null)
        {
            // Runs only once, in Awake. If the store controller is still null then, this class
            // leaves the label text untouched and never refreshes it.
            switch (storePack)
            {
                case 2: // 450 COINS PACK

                    if (IAPManager.m_StoreController.products.WithID("coins_450_id").availableToPurchase == true)
                    {
                        transform.GetChild(0).GetComponent<EasyFontTextMesh>().Text = IAPManager.m_StoreController.products.WithID("coins_450_id").metadata.localizedPriceString;
                    }
                    else
                    {
                        // A dash replaces the price when the store reports the product as not
                        // purchasable.
                        transform.GetChild(0).GetComponent<EasyFontTextMesh>().Text = "-";
                    }
                    break;

                case 3: // 800 COINS PACK

                    if (IAPManager.m_StoreController.products.WithID("coins_800_id").availableToPurchase == true)
                    {
                        transform.GetChild(0).GetComponent<EasyFontTextMesh>().Text = IAPManager.m_StoreController.products.WithID("coins_800_id").metadata.localizedPriceString;
                    }
                    else
                    {
                        transform.GetChild(0).GetComponent<EasyFontTextMesh>().Text = "-";
                    }

                    break;

                case 4: // 1500 COINS PACK

                    if (IAPManager.m_StoreController.products.WithID("coins_1500_id").availableToPurchase == true)
                    {
                        transform.GetChild(0).GetComponent<EasyFontTextMesh>().Text = IAPManager.m_StoreController.products.WithID("coins_1500_id").metadata.localizedPriceString;
                    }
                    else
                    {
                        transform.GetChild(0).GetComponent<EasyFontTextMesh>().Text = "-";
                    }

                    break;
            }
        }
    }

    private void OnEnable()
    {
        if (storePack == 1) // If the pack id is 1 means the pack is the one that gives free coins
        {
            // Ad-free players get the countdown instead of the video: the child 0 sprite is hidden
            // and the child 2 text is shown.
            if (EncryptedPlayerPrefs.GetInt("NoMoreAds") == 1) // If the user bought the remove ads pack then just show a timer
            {
                transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;

                transform.GetChild(2).gameObject.SetActive(true);

                if (PlayerPrefs.HasKey("FinalTime") == true) // If the user already played this out at least once the puts the seconds current
                {
                    // FinalTime is written and read with the invariant culture, so the stored
                    // string parses the same under any device locale.
                    finalTime = DateTime.Parse(PlayerPrefs.GetString("FinalTime"), CultureInfo.InvariantCulture); // Gets the last time the user played
                }
                else
                {
                    // No FinalTime means the reward was never claimed here. The collider keeps its
                    // current state and no timer runs until the first claim.
                    return;
                }

                // Compares the times and depending of the result does a certain action
                if (finalTime == startTime || startTime > finalTime)
                {
                    GetComponent<BoxCollider2D>().enabled = true;
                }
                else
                {
                    // startTime is set only by ticks and claims, so on the first enable it still
                    // holds DateTime.MinValue and the button starts greyed out. The first tick
                    // below, scheduled with no delay, unlocks it once FinalTime has passed.
                    GetComponent<BoxCollider2D>().enabled = false; // Deactivates the box collider of the store

                    // Then changes the colors and text to keep the text wit the same color than the background
                    transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(127, 127, 127, 255);
                     transform.GetChild(2).GetComponent<EasyFontTextMesh>().FontColorTop = new Color32(127, 127, 127, 255);                   
                    
                    

                }

                // Ticks once per second to update the remaining time and unlock the button, and a
                // repeating call is scheduled on every enable.
                InvokeRepeating("SubstractSeconds", 0, 1f);
            }
            else // If the user didnt bought remove ads then keep the button functionality to show a video and get the coins
            {
                transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                transform.GetChild(2).gameObject.SetActive(false);
            }
        }
    }

    private void Start()
    {
        originalSize = transform.localScale;
    }

    // <FUNCTION DESCRIPTION>
    // ----------------------
    // This function will give the free coins to the user and will deactivate the button for 4 hours
    // </FUNCTION DESCRIPTION>
    private void StartFreeCoins()
    {
        if (storePack == 1)
        {
            if (PlayerPrefs.HasKey("FinalTime") == false) // If the user never played this out will start the 4 hour timer and give the coins
            {
                startTime = DateTime.Now;
                // Example: a claim at 13:00 stores a FinalTime of 17:00, and the button stays
                // locked until a tick sees the clock at or past it.
                finalTime = startTime.AddHours(4f);

                PlayerPrefs.SetString("FinalTime", finalTime.ToString(CultureInfo.InvariantCulture));

                // The reward is 10 coins, added to the encrypted balance. Plain PlayerPrefs holds
                // only FinalTime.
                EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") + 10);

                // Deactivates the colider so now the user can't tap on this button
                GetComponent<BoxCollider2D>().enabled = false;

                // This is just to re assure the text and image colors
                transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(127, 127, 127, 255);
                transform.GetChild(2).GetComponent<EasyFontTextMesh>().FontColorTop = new Color32(127, 127, 127, 255);
              
            }
            else if (PlayerPrefs.HasKey("FinalTime") == true) // Same as the one above
            {
                // startTime here is the last tick's clock, so a repeat claim is granted only after
                // a tick has seen FinalTime pass.
                if (finalTime == startTime || startTime > finalTime)
                {
                    startTime = DateTime.Now;
                    finalTime = startTime.AddHours(4f);

                    PlayerPrefs.SetString("FinalTime", finalTime.ToString(CultureInfo.InvariantCulture));

                    EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") + 10);

                    // Deactivates the colider so now the user can't tap on this button
                    GetComponent<BoxCollider2D>().enabled = false;

                    // This is just to re assure the text and image colors
                    transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(127, 127, 127, 255);

                    transform.GetChild(2).GetComponent<EasyFontTextMesh>().FontColorTop = new Color32(127, 127, 127, 255);                  
        
                }
            }

            // Reloads finalTime from the stored string so the countdown uses the saved value,
            // whichever branch ran.
            finalTime = DateTime.Parse(PlayerPrefs.GetString("FinalTime"), CultureInfo.InvariantCulture); // Gets the last time the user played

            InvokeRepeating("SubstractSeconds", 0, 1f);
        }
    }

    // <FUNCTION DESCRIPTION>
    // ----------------------
    // This function will compute how much time is left until the next free coins, and once the time is up
    // it will re enable the button and change the colors back to keep the styling 
    // </FUNCTION DESCRIPTION>
    private void SubstractSeconds()
    {
        // Leaves startTime at the current clock, which OnEnable and StartFreeCoins then compare
        // against FinalTime.
        startTime = DateTime.Now;
        left = finalTime - startTime;

        // Example: 3 hours 4 minutes 50 seconds left gives "3h, 4m, 50s". Days are not included,
        // which a four-hour wait never needs.
        total = left.Hours + "h, " + left.Minutes + "m, " + left.Seconds + "s";

        // Equal to or past FinalTime counts as expired. Before that, the tick only shows the
        // recomputed text.
        if (finalTime == startTime || startTime > finalTime)
        {
            GetComponent<BoxCollider2D>().enabled = true;

            // Changes color to mark the difference
            transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
            transform.GetChild(2).GetComponent<EasyFontTextMesh>().FontColorTop = new Color32(255, 255, 255, 255);
        }
        else
        {
            transform.GetChild(2).GetComponent<EasyFontTextMesh>().Text = total;
        }
    }

    // <FUNCTION DESCRIPTION>
    // ----------------------
    // This function will do something depending of the pack id, but first will check for internet
    // </FUNCTION DESCRIPTION>
    private void CheckPack()
    {
        // Every pack, including the free reward, needs network reachability. Without it, only the
        // alert is shown.
        if (Application.internetReachability != NetworkReachability.NotReachable) // Checking for internet. If there is then logic can continue
        {

            switch (storePack)
            {
                case 1: // FREE COINS PACK

                    if (EncryptedPlayerPrefs.GetInt("NoMoreAds") == 1) // If the user bought remove ads then will try to do the prize and start the timer if necessary
                    {
                        StartFreeCoins();
                    }
                    else // If the user didnt bought remove ads then play a video and after that give the coins
                    {
                        ShowRewardedAd();
                    }

                    break;

                case 2: // 450 COINS PACK
                    // Purchase completion and coin granting are left to IAPManager, not this
                    // class.
                    IAPManager.Instance.BuyConsumable("coins_450_id");
                    break;

                case 3: // 800 COINS PACK
                    IAPManager.Instance.BuyConsumable("coins_800_id");
                    break;

                case 4: // 1500 COINS PACK
                    IAPManager.Instance.BuyConsumable("coins_1500_id");
                    break;
            }
        }
        else // If there is not internet then show an alert to the user
        {
            IOSMessage.Create("Fail", "You need to be connected to the internet.");
        }
    }

    // <FUNCTION DESCRIPTION>
    // ----------------------
    // Same functionality from the other rewarded ad buttons
    // </FUNCTION DESCRIPTION>
    public void ShowRewardedAd()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // If no rewarded video is ready, the tap does nothing and no message is shown.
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

    // Same functionality from the other rewarded ad buttons
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished video pays the 10 coins. Skipped and failed results grant nothing.
            case ShowResult.Finished:

                // It plays the coin sound a little bit after the video ended
                EncryptedPlayerPrefs.SetInt("coin_currency_ID", EncryptedPlayerPrefs.GetInt("coin_currency_ID") + 10);
                Debug.Log("dar las 10 monedas");
                StartCoroutine(PlayCoinSound());

                break;

            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    IEnumerator PlayCoinSound()
    {
        // A realtime wait, so the delay still elapses when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.1f);
        // Plays on the last AudioSource found on the main camera in Awake, so the camera needs at
        // least one.
        sounds[sounds.Length - 1].PlayOneShot(coinSound);
    }

    /////////////////////////////// BASIC UI RESPONSE /////////////////////////////// 
    private void OnMouseDown()
    {
        transform.localScale *= 0.9f;
    }

    private void OnMouseUp()
    {
        // Restores the scale captured in Start, undoing the 0.9 shrink from OnMouseDown.
        transform.localScale = originalSize;

        GetComponent<AudioFromAnim>().PlayOnTouch(1f); // Sound Cue

        // Unity calls OnMouseUp on release even if the pointer has left the collider, so the pack
        // action runs on any release after a press here.
        CheckPack();
    }
    ///////////////////////////////////////////////////////////////////////////////////////
}
