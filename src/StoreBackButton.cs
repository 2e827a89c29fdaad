using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Closes the store overlay and hands input back to the menus of the scene it sits in. Build index
/// 1 is the main menu, 2 the store scene and 3 multiplayer.
/// </summary>
public class StoreBackButton : MonoBehaviour
{
    private Vector3 originalSize;                   // To control the original size of the button (back button)

    /// <summary>
    /// These variables are just to enable disable the objects in the main menu (booster and its sub menus), so the theme resumes and works fine after coming back
    /// </summary>
    public GameObject storeBanner;                  
    public GameObject storeBlackSquare;             

    public GameObject characterSelect;              
    public GameObject levelSelect;                  
                                                    
    public GameObject backCharacter;
    public GameObject backLevel;

    public GameObject gradStore;                    
    public GameObject coinBar;

    public GameObject loreComponents;               // To re-make the lore buttons
    public GameObject fadeOverBanner;
    ///////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// These variables are just to re-enable some buttons in the advertisements section
    /// </summary>
    [Header("Advertisements")]
    public GameObject advertisements;
    ///////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// These variable are just to enable the multiplayer buttons, so the user can interact again with the main menu
    /// </summary>
    [Header("Multiplayer")]
    public GameObject backButton;
    public GameObject shareButton;
    public GameObject readyButton;
    public InputField nameText;
    public InputField codeNumber;
    ///////////////////////////////////////////////////////////////////////////////

    // Use this for initialization
    void Start()
    {
        originalSize = transform.localScale;
    }

    ///////////////////////////////////////////////////////////////////////////////////////
    // <FUNCTION DESCRIPTION>
    //      This function is just for the back button on pc, only if the user press ESC it
    //      will act as if the user pressed the button
    // </FUNCTION DESCRIPTION>
    ///////////////////////////////////////////////////////////////////////////////////////
    void Update()
    {
        // If the user is in the store section this will continue
        if (transform.parent.gameObject.activeSelf == true && gameObject.GetComponent<CircleCollider2D>().enabled == true)
        {
            // This is for the pc mode, if the user press ESC in the keyboard the function will continue the execution just like a mouse up
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // THIS IS NORMAL WAY
                gameObject.GetComponent<CircleCollider2D>().enabled = false;
                // Escape repeats the OnMouseUp close path. The check above lets it fire only while
                // the overlay is open and the collider is enabled, and closing disables the
                // collider first, so it fires once per opening.
                gameObject.GetComponent<Animator>().enabled = true;
                gameObject.GetComponent<Animator>().SetBool("Grow", false);

                GetComponent<AudioFromAnim>().PlayOnTouch(1); // Sound
                ////////////////////////////////////////////////////

                // If the player just play and is in the MAIN scene, and activated it will enable some other buttons before desactivating everything
                if (SceneManager.GetActiveScene().buildIndex == 1)
                {
                    // Animates the banner's sibling at index 1 back. The banner itself shrinks
                    // later, in DisableParent.
                    storeBanner.transform.parent.GetChild(1).GetComponent<Animator>().SetBool("Grow", false);

                    // Lore sits inside the character screen, so it is tested first. When
                    // loreComponents is active, the lore buttons come back instead of the
                    // character ones.
                    if (characterSelect.activeSelf == true)
                    {
                        if (loreComponents.activeSelf == true)
                        {
                            EnableLoreButtons();
                        }
                        else
                        {
                            EnableCharacterButtons();
                        }
                    }
                    else if (levelSelect.activeSelf == true)
                    {
                        // Level select gets its animator back here, and its level buttons in
                        // DisableParent, while the character and lore paths re-enable their own
                        // colliders instead.
                        levelSelect.GetComponent<Animator>().enabled = true;
                        storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", false);
                        gradStore.GetComponent<Animator>().SetBool("Fade In", false);
                    }

                    // Starts after the fades are set, so the overlay is deactivated only once the
                    // closing animation has had time to play.
                    StartCoroutine(DisableParent());
                }
                else if (SceneManager.GetActiveScene().buildIndex == 2) // If we are in the store scene
                {
                    // The parent's own Animator fades out together with its first two children.
                    transform.parent.GetComponent<Animator>().SetBool("Fade In", false);
                    transform.parent.GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
                    transform.parent.GetChild(1).GetComponent<Animator>().SetBool("Grow", false);

                    // Checks the actual page it can reach (inventory or advertisements) and re-enables the boxcolliders
                    for (int i = 1; i < 4; i++)
                    {
                        // Only colliders on active pages are re-enabled, and children without a
                        // BoxCollider2D are skipped.
                        if (advertisements.transform.GetChild(i).gameObject.activeSelf)
                        {
                            for (int j = 0; j < advertisements.transform.GetChild(i).childCount; j++)
                            {
                                if (advertisements.transform.GetChild(i).GetChild(j).GetComponent<BoxCollider2D>() != null)
                                {
                                    advertisements.transform.GetChild(i).GetChild(j).GetComponent<BoxCollider2D>().enabled = true;
                                }
                            }
                        }
                    }

                    StartCoroutine(DeactivateStore());
                }
                else if (SceneManager.GetActiveScene().buildIndex == 3) // If we are in the scene multiplayer
                {
                    transform.parent.GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
                    transform.parent.GetChild(1).GetComponent<Animator>().SetBool("Grow", false);
                    storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", false);
                    gradStore.GetComponent<Animator>().SetBool("Fade In", false);

                    // Multiplayer input comes back after 0.5 s, in DisableStoreMultiplayer.
                    StartCoroutine(DisableStoreMultiplayer());
                }
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////////////////////
    // <FUNCTION DESCRIPTION>
    //      This function will re enable the buttons to control the characters in the
    //      scene main only if the user was on the sub menu characters
    // </FUNCTION DESCRIPTION>
    ///////////////////////////////////////////////////////////////////////////////////////
    private void EnableCharacterButtons()
    {
        // Turns the fade bool to false to disable the fade animation
        gradStore.GetComponent<Animator>().SetBool("Fade In", false);
        storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", false);
        fadeOverBanner.GetComponent<Animator>().SetBool("Fade In", false);

        // Then re enabling the back button, the character animator and the character buttons
        backCharacter.GetComponent<CircleCollider2D>().enabled = true;
        characterSelect.GetComponent<Animator>().enabled = true;
        // Child 6 of characterSelect must carry a CircleCollider2D.
        characterSelect.transform.GetChild(6).GetComponent<CircleCollider2D>().enabled = true;
    }

    ///////////////////////////////////////////////////////////////////////////////////////
    // <FUNCTION DESCRIPTION>
    //      This function will re enable the buttons to control the lore in the
    //      scene main only if the user was on the sub menu lore
    // </FUNCTION DESCRIPTION>
    ///////////////////////////////////////////////////////////////////////////////////////
    private void EnableLoreButtons()
    {
        // Turns the fade bool to false to disable the fade animation
        gradStore.GetComponent<Animator>().SetBool("Fade In", false);
        fadeOverBanner.GetComponent<Animator>().SetBool("Fade In", false);

        // Then re enabling some buttons
        loreComponents.transform.GetChild(0).GetChild(8).GetComponent<BoxCollider2D>().enabled = true;
        // Children 8 to 10 under loreComponents' first child each need a BoxCollider2D, and its
        // second child needs a CircleCollider2D.
        loreComponents.transform.GetChild(0).GetChild(9).GetComponent<BoxCollider2D>().enabled = true;
        loreComponents.transform.GetChild(0).GetChild(10).GetComponent<BoxCollider2D>().enabled = true;
        loreComponents.transform.GetChild(1).GetComponent<CircleCollider2D>().enabled = true;
    }

    ///////////////////////////////////////////////////////////////////////////////////////
    // <FUNCTION DESCRIPTION>
    //      This function will re enable the store button (main menu) after closing the
    //      store
    // </FUNCTION DESCRIPTION>
    ///////////////////////////////////////////////////////////////////////////////////////
    private IEnumerator DisableParent()
    {
        // Example: a 0.12 s wait, then 0.25 s more, so main menu input returns about 0.37 s after
        // the tap.
        yield return new WaitForSeconds(0.12f);
        storeBanner.GetComponent<Animator>().SetBool("Grow", false);
        yield return new WaitForSeconds(0.25f);

        coinBar.GetComponent<BoxCollider2D>().enabled = true;
        levelSelect.transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = true;
        for (int i = 0; i < levelSelect.transform.childCount; i++)
        {
            if (levelSelect.transform.GetChild(i).GetComponent<BoxCollider2D>() != null)
            {
                levelSelect.transform.GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
            }
        }

        gradStore.SetActive(false);
        // Must stay last. Deactivating the parent also deactivates this object, which stops its
        // running coroutines.
        transform.parent.gameObject.SetActive(false);
    }

    ///////////////////////////////////////////////////////////////////////////////////////
    // <FUNCTION DESCRIPTION>
    //      This function will re enable the multiplayer buttons
    // </FUNCTION DESCRIPTION>
    ///////////////////////////////////////////////////////////////////////////////////////
    IEnumerator DisableStoreMultiplayer()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < 7; i++)
        {
            // Needs characterSelect to have at least seven children, each with a BoxCollider2D.
            characterSelect.transform.GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
        }

        backButton.GetComponent<BoxCollider2D>().enabled = true;
        shareButton.GetComponent<BoxCollider2D>().enabled = true;
        readyButton.GetComponent<BoxCollider2D>().enabled = true;
        nameText.interactable = true;
        codeNumber.interactable = true;

        // Kept last for the same reason as in DisableParent: the deactivation also stops this
        // coroutine.
        transform.parent.gameObject.SetActive(false);
    }

    ///////////////////////////////////////////////////////////////////////////////////////
    // <FUNCTION DESCRIPTION>
    //      This function will just deactivate the store section after a short delay
    // </FUNCTION DESCRIPTION>
    ///////////////////////////////////////////////////////////////////////////////////////
    IEnumerator DeactivateStore()
    {
        yield return new WaitForSeconds(1f);
        transform.parent.gameObject.SetActive(false);
    }

    ///////////////////////////////////////////////////////////////////////////////////////
    // <FUNCTION DESCRIPTION>
    //      This function will try to switch off its animator and scale, so the player can interact with the button for the first time, only the
    //      first time (because the others will be disable either way) the player
    //      opens the store, to have the back button active
    // </FUNCTION DESCRIPTION>
    ///////////////////////////////////////////////////////////////////////////////////////
    private void OnMouseDown()
    {
        // The animator stays off while the button is pressed and is switched back on in OnMouseUp,
        // which also resets the scale to originalSize.
        GetComponent<Animator>().enabled = false;
        transform.localScale *= 0.9f;
    }

    ///////////////////////////////////////////////////////////////////////////////////////
    // <FUNCTION DESCRIPTION>
    //      This function will try to do all the animation we need to act as we want
    //      to close a section and keep having a good theme, and different actions
    //      depending on the scene the player is in, main, store or multiplayer.
    // </FUNCTION DESCRIPTION>
    ///////////////////////////////////////////////////////////////////////////////////////
    private void OnMouseUp()
    {
        transform.localScale = originalSize;

        // Disabling the collider first blocks a second click and the Escape path in Update. This
        // class never re-enables it.
        gameObject.GetComponent<CircleCollider2D>().enabled = false;
        gameObject.GetComponent<Animator>().enabled = true;
        gameObject.GetComponent<Animator>().SetBool("Grow", false);

        GetComponent<AudioFromAnim>().PlayOnTouch(1); // Sound Cue

        // Same scene branches as the Escape path in Update, so a change to one should be mirrored
        // in the other.
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            storeBanner.transform.parent.GetChild(1).GetComponent<Animator>().SetBool("Grow", false);

            if (characterSelect.activeSelf == true)
            {
                if (loreComponents.activeSelf == true)
                {
                    EnableLoreButtons();
                }
                else
                {
                    EnableCharacterButtons();
                }
            }
            else if (levelSelect.activeSelf == true)
            {
                levelSelect.GetComponent<Animator>().enabled = true;
                storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", false);
                gradStore.GetComponent<Animator>().SetBool("Fade In", false);
            }

            StartCoroutine(DisableParent());
        }
        else if (SceneManager.GetActiveScene().buildIndex == 2) // If we are in the store scene
        {
            transform.parent.GetComponent<Animator>().SetBool("Fade In", false);
            transform.parent.GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
            transform.parent.GetChild(1).GetComponent<Animator>().SetBool("Grow", false);

            // Visits children 1 to 4 of advertisements, so it needs at least five children. Only
            // active pages get their colliders back.
            for (int i = 1; i <= 4; i++)
            {
                if (advertisements.transform.GetChild(i).gameObject.activeSelf)
                {
                    for (int j = 0; j < advertisements.transform.GetChild(i).childCount; j++)
                    {
                        if (advertisements.transform.GetChild(i).GetChild(j).GetComponent<BoxCollider2D>() != null)
                        {
                            advertisements.transform.GetChild(i).GetChild(j).GetComponent<BoxCollider2D>().enabled = true;
                        }
                    }
                }
            }

            // In the store scene, the overlay is hidden 1 s after the tap.
            StartCoroutine(DeactivateStore());
        }
        else if (SceneManager.GetActiveScene().buildIndex == 3) // If we are in the scene multiplayer
        {
            transform.parent.GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
            transform.parent.GetChild(1).GetComponent<Animator>().SetBool("Grow", false);
            storeBlackSquare.GetComponent<Animator>().SetBool("Fade In", false);
            gradStore.GetComponent<Animator>().SetBool("Fade In", false);

            StartCoroutine(DisableStoreMultiplayer());
        }
    }
}
