/*
 * Begins resuming from the pause menu, on click release or on Escape. Escape only counts while the
 * resume control, child 6's first child, has Grow set. Either way it disables this button's
 * collider, fades this button and every pause object out, disables their circle colliders, fades
 * out the grandparent's child 4 and the child 7 text, and clears the Grow flag. It then activates
 * ResumeGameCounter, which runs the countdown and actually restores play. The two paths differ
 * only in how they restart the counter's animation.
 */
using UnityEngine;

public class ResumeButton : MonoBehaviour {

    [Header("Compoments")]
    private Vector3 originalSize;

    [Header("Other Game Objects")]
    public GameObject resumeGameCounter;
    public GameObject[] pauseGameObjects;

    void Start()
    {
        originalSize = transform.localScale;
    }

    void Update()
    {
        // PauseButton sets this Grow flag and the code below clears it, so Escape triggers a
        // resume only once per pause.
        if (transform.parent.GetChild(6).GetChild(0).GetComponent<Animator>().GetBool("Grow") && Input.GetKeyUp(KeyCode.Escape))
        {
            GetComponent<AudioFromAnim>().PlayOnTouch(1f);
            GetComponent<CircleCollider2D>().enabled = false;
            GetComponent<Animator>().SetBool("Fade In", false);
            for (int i = 0; i < pauseGameObjects.Length; i++)
            {
                // Unlike the collider, an Animator is fetched from every pause object without a
                // null check.
                pauseGameObjects[i].GetComponent<Animator>().SetBool("Fade In", false);
                if (pauseGameObjects[i].GetComponent<CircleCollider2D>() != null)
                {
                    pauseGameObjects[i].GetComponent<CircleCollider2D>().enabled = false;
                }
            }
            transform.parent.parent.GetChild(4).GetComponent<Animator>().SetBool("Fade In", false);
            transform.parent.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
            transform.parent.GetChild(7).GetComponent<Animator>().SetBool("Font Fade In", false);
            resumeGameCounter.SetActive(true);
            // Rebind resets the counter's Animator, so its animation starts over from its default
            // state.
            resumeGameCounter.GetComponent<Animator>().Rebind();
        }
    }

    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
    }

    void OnMouseUp()
    {
        transform.localScale = originalSize;
        GetComponent<CircleCollider2D>().enabled = false;
        GetComponent<Animator>().SetBool("Fade In", false);
        for (int i = 0; i < pauseGameObjects.Length; i++)
        {
            pauseGameObjects[i].GetComponent<Animator>().SetBool("Fade In", false);
            if (pauseGameObjects[i].GetComponent<CircleCollider2D>() != null)
            {
                pauseGameObjects[i].GetComponent<CircleCollider2D>().enabled = false;
            }
        }
        transform.parent.parent.GetChild(4).GetComponent<Animator>().SetBool("Fade In", false);
        transform.parent.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
        transform.parent.GetChild(7).GetComponent<Animator>().SetBool("Font Fade In", false);
        resumeGameCounter.SetActive(true);
        // The mouse path instead replays the current state on layer 0 from normalized time 0.
        resumeGameCounter.GetComponent<Animator>().Play(resumeGameCounter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 0f);
    }
}
