/*
 * Runs the join-game button of a menu. Pressing it shrinks the button, and releasing it restores
 * the size, plays a sound and starts a timed sequence that fades the menu out and animates the
 * character selection screen in. The public fields point at the scene objects this sequence
 * drives. selectCharacters is addressed by child index throughout, so its child order must stay as
 * the code expects. The sequence ends by deactivating this object's grandparent, which hides the
 * menu that holds the button.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class PlayJoin : MonoBehaviour
{
    /// <summary>
    /// Captured in Start. OnMouseUp sets the scale back to this absolute value, so the 10% press
    /// shrink does not build up over repeated taps.
    /// </summary>
    private Vector3 originalSize;
    public GameObject maskStrangers;
    public GameObject maskFriends;
    public GameObject playHost;
    public GameObject backButton;
    public GameObject blackBar;
    public GameObject selectCharacters;
    public GameObject backButtonPlayerSelect;
    public GameObject readyButton;
    public InputField nameText;
    public InputField codeNumber;

    void Start()
    {
        originalSize = transform.localScale;
    }

    void OnEnable()
    {
        // Turned back on each time the menu is shown, because OnMouseUp switches it off while the
        // join sequence runs.
        GetComponent<BoxCollider2D>().enabled = true;
        transform.GetComponent<Animator>().SetBool("Font Fade In", true);
        maskFriends.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
    }

    void OnMouseDown()
    {
        // Press feedback: 90% of the current scale, e.g. 1.0 becomes 0.9.
        transform.localScale *= 0.9f;
    }

    void OnMouseUp()
    {
        transform.localScale = originalSize;

        GetComponent<AudioFromAnim>().PlayOnTouch(1);

        // Turning the collider off first stops further clicks from starting a second
        // EnterJoinGame.
        GetComponent<BoxCollider2D>().enabled = false;
        transform.GetComponent<Animator>().SetBool("Font Fade In", true);
        playHost.transform.GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);
        transform.GetComponent<Animator>().SetBool("Font Fade In", false);
        backButton.GetComponent<Animator>().SetBool("Grow", false);
        blackBar.transform.GetChild(0).GetComponent<Animator>().SetBool("Move", false);

        StartCoroutine(EnterJoinGame());
    }

    IEnumerator EnterJoinGame()
    {
        // These join flags are set before the first wait, so they are already on the back and
        // ready controls when selectCharacters is activated.
        selectCharacters.transform.GetChild(2).GetComponent<BackSecondMultiplayer>().backJoin = true;
        selectCharacters.transform.GetChild(14).GetChild(0).GetComponent<ReadyButton>().startJoin = true;

        // The waits add up to 1.6 s (0.1 + 0.3 + 0.3 + 0.1 + 0.6 + 0.2). Each step starts only
        // after the previous animations have had that long to play.
        yield return new WaitForSeconds(0.1f);
        maskStrangers.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
        maskFriends.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", false);

        yield return new WaitForSeconds(0.3f);
        selectCharacters.gameObject.SetActive(true);
        selectCharacters.transform.GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

        yield return new WaitForSeconds(0.3f);
        selectCharacters.transform.GetChild(2).GetComponent<Animator>().SetBool("Grow", true);
        selectCharacters.transform.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Move", true);
        selectCharacters.transform.GetChild(6).GetComponent<Animator>().SetBool("Enter", true);

        yield return new WaitForSeconds(0.1f);
        selectCharacters.transform.GetChild(8).GetComponent<Animator>().SetBool("Enter", true);

        yield return new WaitForSeconds(0.6f);
        // Needs at least seven children under child 8. With fewer, GetChild throws and the
        // coroutine stops before any controls are unlocked.
        for (int i = 0; i < 7; i++)
        {
            selectCharacters.transform.GetChild(8).GetChild(i).GetComponent<Animator>().enabled = true;
            selectCharacters.transform.GetChild(8).GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
        }
        selectCharacters.transform.GetChild(11).gameObject.SetActive(true);
        selectCharacters.transform.GetChild(12).gameObject.SetActive(true);
        selectCharacters.transform.GetChild(9).GetComponent<Animator>().SetBool("Grow", true);
        selectCharacters.transform.GetChild(10).GetComponent<Animator>().SetBool("Grow", true);

        yield return new WaitForSeconds(0.2f);
        selectCharacters.transform.GetChild(12).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
        selectCharacters.transform.GetChild(14).gameObject.SetActive(true);
        for (int i = 0; i < selectCharacters.transform.GetChild(14).childCount; i++)
        {
            selectCharacters.transform.GetChild(14).GetChild(i).GetComponent<Animator>().SetBool("Grow", true);
        }
        // Input is unlocked only here, so back, ready and both text fields cannot be used while
        // the screen is still animating in.
        backButtonPlayerSelect.GetComponent<BoxCollider2D>().enabled = true;
        readyButton.GetComponent<BoxCollider2D>().enabled = true;
        nameText.interactable = true;
        codeNumber.interactable = true;
        
        selectCharacters.transform.GetChild(13).gameObject.SetActive(true);
        selectCharacters.transform.GetChild(13).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
        selectCharacters.transform.GetChild(13).GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

        // Must stay last. Deactivating the grandparent also deactivates this object, which stops
        // its coroutines, so any step placed after it would not run.
        transform.parent.parent.gameObject.SetActive(false);
    }
}
