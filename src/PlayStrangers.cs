/*
 * Runs the play-with-strangers button. At start it enables its collider and fades itself and the
 * strangers mask in after short delays. Releasing it plays a sound, locks this button and child 0
 * of the grandparent, hides the friends option and runs a staged sequence that brings up the
 * character selection screen. That sequence deactivates both masks and two more children of the
 * grandparent, then unlocks the name field and the back and ready controls. Finally it deactivates
 * the grandparent that holds this button. selectCharacters children are addressed by index, so
 * that hierarchy order must stay fixed.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class PlayStrangers : MonoBehaviour
{
    /// <summary>
    /// Restored on release, so each tap returns the button to its starting size.
    /// </summary>
    private Vector3 originalSize;
    public GameObject internetBar;
    public GameObject backButton;
    public GameObject maskStrangers;
    public GameObject maskFriends;
    public GameObject playFriends;
    public GameObject selectCharacters;
    public InputField nameText;

    void Start()
    {
        originalSize = transform.localScale;
        StartCoroutine(ActivateAnimator());
    }

    IEnumerator ActivateAnimator()
    {
        // The collider is on before the 0.3 s and 0.05 s delays, so the button can be pressed
        // while it is still fading in.
        GetComponent<BoxCollider2D>().enabled = true;
        yield return new WaitForSeconds(0.3f);
        transform.GetComponent<Animator>().SetBool("Font Fade In", true);
        yield return new WaitForSeconds(0.05f);
        maskStrangers.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
    }

    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
    }

    void OnMouseUp()
    {
        transform.localScale = originalSize;
        GetComponent<AudioFromAnim>().PlayOnTouch(1);

        GetComponent<BoxCollider2D>().enabled = false;
        // Also locks child 0 of the grandparent, so it cannot be clicked while this sequence runs.
        transform.parent.parent.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<Animator>().SetBool("Font Fade In", false);
        playFriends.transform.GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);
        internetBar.transform.GetChild(0).GetComponent<Animator>().SetBool("Move", false);
        backButton.transform.GetComponent<Animator>().SetBool("Grow", false);
        playFriends.transform.gameObject.SetActive(false);

        StartCoroutine(EnterPlayStrangers());
    }

    IEnumerator EnterPlayStrangers()
    {
        // Sets the stranger flags on the ready and back controls. QueuePlayers reads a
        // ReadyButton's startStranger flag on enable to decide whether to run its simulated
        // search.
        selectCharacters.transform.GetChild(14).GetChild(0).GetComponent<ReadyButton>().startStranger = true;
        selectCharacters.transform.GetChild(2).GetComponent<BackSecondMultiplayer>().backStranger = true;

        // The waits add up to 2.1 s (0.1 + 0.1 + 0.3 + 0.1 + 0.6 + 0.2 + 0.4 + 0.3). That is 0.5 s
        // longer than the join sequence, because of the extra pauses before the ready group
        // appears and before input is unlocked.
        yield return new WaitForSeconds(0.1f);
        maskStrangers.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
        maskFriends.transform.GetChild(0).GetComponent<Animator>().SetBool("Grow", false);

        yield return new WaitForSeconds(0.1f);

        selectCharacters.gameObject.SetActive(true);
        selectCharacters.transform.GetChild(1).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);

        yield return new WaitForSeconds(0.3f);
        // The masks are switched off outright once their shrink has had 0.4 s, together with
        // children 2 and 6 of the grandparent.
        maskStrangers.SetActive(false);
        selectCharacters.SetActive(true);
        transform.parent.parent.GetChild(2).gameObject.SetActive(false);

        maskFriends.SetActive(false);
        transform.parent.parent.GetChild(6).gameObject.SetActive(false);

        selectCharacters.transform.GetChild(2).GetComponent<Animator>().SetBool("Grow", true);

        selectCharacters.transform.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Move", true);
        selectCharacters.transform.GetChild(6).GetComponent<Animator>().SetBool("Enter", true);

        yield return new WaitForSeconds(0.1f);
        selectCharacters.transform.GetChild(8).GetComponent<Animator>().SetBool("Enter", true);

        yield return new WaitForSeconds(0.6f);
        // As in the join sequence, child 8 must have at least seven children.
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

        yield return new WaitForSeconds(0.4f);
        selectCharacters.transform.GetChild(14).gameObject.SetActive(true);

        for (int i = 0; i < selectCharacters.transform.GetChild(14).childCount; i++)
        {
            selectCharacters.transform.GetChild(14).GetChild(i).GetComponent<Animator>().SetBool("Grow", true);
        }

        yield return new WaitForSeconds(0.3f);
        // Controls unlock only after the ready group's grow animations have had 0.3 s.
        nameText.interactable = true;
        selectCharacters.transform.GetChild(2).GetComponent<BoxCollider2D>().enabled = true;
        selectCharacters.transform.GetChild(14).GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
        // Kept last, because deactivating the grandparent deactivates this object and ends the
        // coroutine.
        transform.parent.parent.gameObject.SetActive(false);
    }
}
