/*
 * Closes an about-us panel. A click release, or Escape, plays a sound and starts a coroutine that
 * shrinks the panel's children one at a time, then shows the settings menu's first child again.
 * Escape only counts while the parent panel is active and the panel's eighth child has its Grow
 * flag set.
 */
using System.Collections;
using UnityEngine;

public class AboutUsBackbutton : MonoBehaviour
{
    private Vector3 originalSize;
    public GameObject settingsMenu;
    private GameObject aboutUs;

    private void Start()
    {
        originalSize = transform.localScale;
        aboutUs = transform.parent.gameObject;
    }

    void Update()
    {
        if (transform.parent.gameObject.activeSelf && aboutUs.transform.GetChild(7).GetComponent<Animator>().GetBool("Grow") && Input.GetKeyUp(KeyCode.Escape))
        {
            GetComponent<AudioFromAnim>().PlayOnTouch(1f);
            StartCoroutine(DisableCredits());
        }
    }

    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
    }

    void OnMouseUp()
    {
        transform.localScale = originalSize;
        GetComponent<AudioFromAnim>().PlayOnTouch(1f);
        StartCoroutine(DisableCredits());
    }

    IEnumerator DisableCredits()
    {
        // The loop runs from the last child down to index 1, so child 0 is never shrunk here. With
        // 8 children this is seven steps of 0.05 s, about 0.35 s in all, before this button
        // deactivates itself.
        for (int i = aboutUs.transform.childCount - 1; i > 0; i--)
        {
            aboutUs.transform.GetChild(i).GetComponent<Animator>().SetBool("Grow", false);
            yield return new WaitForSeconds(0.05f);
        }
        settingsMenu.transform.GetChild(0).gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
