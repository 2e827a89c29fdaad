/*
 * Opens the about-us panel from the settings menu. On click release it restores the button's scale
 * and Animator, activates the panel and starts DeactivateButton. DeactivateButton shrinks the
 * settings children in staggered batches and then chains into EnableCredits. EnableCredits shows
 * the panel's first child, grows the other children one by one, and finally hides the settings
 * menu's first child.
 */
using System.Collections;
using UnityEngine;

public class AboutUsButton : MonoBehaviour
{
    private Vector3 originalSize;
    public GameObject settingsMenu;
    public GameObject aboutUs;

    private void Start()
    {
        originalSize = transform.localScale;
    }

    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
        // The Animator stays off while the button is held and is turned back on in OnMouseUp,
        // after the original scale has been restored.
        GetComponent<Animator>().enabled = false;
    }

    void OnMouseUp()
    {
        GetComponent<AudioFromAnim>().PlayOnTouch(1f);
        transform.localScale = originalSize;
        GetComponent<Animator>().enabled = true;
        aboutUs.SetActive(true);
        StartCoroutine(DeactivateButton());
        // The first child of the settings menu has its Animator stopped here. EnableCredits
        // deactivates that child later, once every credit child has grown.
        settingsMenu.transform.GetChild(0).GetComponent<Animator>().enabled = false;
    }

    IEnumerator EnableCredits()
    {
        aboutUs.transform.GetChild(0).gameObject.SetActive(true);
        // The loop starts at 1 because child 0 was activated directly above instead of animated.
        // AboutUsBackbutton shrinks these same children in reverse order.
        for (int i = 1; i < aboutUs.transform.childCount; i++)
        {
            aboutUs.transform.GetChild(i).GetComponent<Animator>().SetBool("Grow", true);
            yield return new WaitForSeconds(0.05f);
        }
        settingsMenu.transform.GetChild(0).gameObject.SetActive(false);
    }

    IEnumerator DeactivateButton()
    {
        // Children 11 down to 8 shrink one by one, then 7–5 and 4–2 in groups of three, then 1
        // together with 12. That is six waits of 0.05 s plus 0.125 s, about 0.425 s, before the
        // credits start.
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
        yield return new WaitForSeconds(0.125f);
        StartCoroutine(EnableCredits());
    }
}
