/*
 * Animates the settings menu in and out and returns to the main menu. Each time the object is
 * enabled, ActivateButton grows the settings children in timed waves. DeactivateButton shrinks
 * them in reverse and then swaps the active menus. A tap or the Escape key starts the exit. Every
 * target is found by its child index, so reordering children in either menu's hierarchy changes
 * what animates.
 */
using UnityEngine;
using System.Collections;

public class SettingsBackButton : MonoBehaviour {

    private Vector3 originalSize;

    public GameObject mainMenu;
    public GameObject settingsMenu;

	void Start ()
    {
        originalSize = transform.localScale;
    }

    private void OnEnable()
    {
        // Runs on every enable, so the intro replays each time the settings menu is opened.
        StartCoroutine(ActivateButton());
    }

    private void Update()
    {
        // Escape is accepted only once child 11 has "Grow" set, which ActivateButton does in its
        // last step. Escape is therefore ignored during the intro and again once the exit clears
        // that flag.
        if (transform.parent.gameObject.activeSelf == true && settingsMenu.transform.GetChild(11).GetComponent<Animator>().GetBool("Grow") == true)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                GetComponent<AudioFromAnim>().PlayOnTouch(1);
                StartCoroutine(DeactivateButton());
            }
        }
    }

    private void OnMouseDown()
    {
        transform.localScale *= 0.9f;
        transform.GetComponent<Animator>().enabled = false;
    }

    private void OnMouseUp()
    {
        transform.localScale = originalSize;
        GetComponent<Animator>().enabled = true;

        GetComponent<AudioFromAnim>().PlayOnTouch(1);
        GetComponent<Animator>().enabled = true;

        StartCoroutine(DeactivateButton());
    }

    private IEnumerator ActivateButton()
    {
        // Waits 0.125 s, then makes six steps of 0.05 s, so the last wave and this button grow at
        // 0.425 s.
        yield return new WaitForSeconds(0.125f);
        // Children 1 and 12 grow first, then 2 to 4 together, then 5 to 7, and then 8, 9, 10 and
        // 11 one at a time.
        settingsMenu.transform.GetChild(1).GetComponent<Animator>().SetBool("Grow", true);
        settingsMenu.transform.GetChild(12).GetComponent<Animator>().SetBool("Grow", true);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(2).GetComponent<Animator>().SetBool("Grow", true);
        settingsMenu.transform.GetChild(3).GetComponent<Animator>().SetBool("Grow", true);
        settingsMenu.transform.GetChild(4).GetComponent<Animator>().SetBool("Grow", true);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(5).GetComponent<Animator>().SetBool("Grow", true);
        settingsMenu.transform.GetChild(6).GetComponent<Animator>().SetBool("Grow", true);
        settingsMenu.transform.GetChild(7).GetComponent<Animator>().SetBool("Grow", true);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(8).GetComponent<Animator>().SetBool("Grow", true);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(9).GetComponent<Animator>().SetBool("Grow", true);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(10).GetComponent<Animator>().SetBool("Grow", true);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(11).GetComponent<Animator>().SetBool("Grow", true);
        // This button grows last, at the same moment Escape becomes accepted.
        GetComponent<Animator>().SetBool("Grow", true);
    }

    private IEnumerator DeactivateButton()
    {
        // This button shrinks first, reversing the intro order.
        transform.GetComponent<Animator>().SetBool("Grow", false);

        yield return new WaitForSeconds(0.05f);
        // Seven 0.05 s steps shrink children 11 back down to 1 and 12, mirroring the intro waves.
        settingsMenu.transform.GetChild(11).GetComponent<Animator>().SetBool("Grow", false);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(10).GetComponent<Animator>().SetBool("Grow", false);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(9).GetComponent<Animator>().SetBool("Grow", false);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(8).GetComponent<Animator>().SetBool("Grow", false);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(7).GetComponent<Animator>().SetBool("Grow", false);
        settingsMenu.transform.GetChild(6).GetComponent<Animator>().SetBool("Grow", false);
        settingsMenu.transform.GetChild(5).GetComponent<Animator>().SetBool("Grow", false);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(4).GetComponent<Animator>().SetBool("Grow", false);
        settingsMenu.transform.GetChild(3).GetComponent<Animator>().SetBool("Grow", false);
        settingsMenu.transform.GetChild(2).GetComponent<Animator>().SetBool("Grow", false);

        yield return new WaitForSeconds(0.05f);
        settingsMenu.transform.GetChild(1).GetComponent<Animator>().SetBool("Grow", false);
        settingsMenu.transform.GetChild(12).GetComponent<Animator>().SetBool("Grow", false);

        // The extra 0.3 s gives the last shrink animation time to play before the main menu starts
        // to grow.
        yield return new WaitForSeconds(0.3f);
        settingsMenu.transform.GetChild(14).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
        // Main-menu children 10 and 11 are told to grow before the main menu is activated, 0.125 s
        // later.
        mainMenu.transform.GetChild(10).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
        mainMenu.transform.GetChild(11).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
        yield return new WaitForSeconds(0.125f);
        // The settings menu goes inactive at about 0.775 s in total; the main menu is activated
        // right after.
        settingsMenu.SetActive(false);
        mainMenu.SetActive(true);
    }
}
