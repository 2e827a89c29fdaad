/*
 * Dismisses a banner on the game-over screen. On release it plays a sound, shrinks the banner's
 * parent and fades the backdrop. After 0.5 s of real time it re-enables the colliders of the first
 * four game-over buttons, resets the coin bar, hides the in-game and pause objects, and
 * deactivates the banner's grandparent.
 */
using System.Collections;
using UnityEngine;

public class NoFinalBanner : MonoBehaviour
{
    private Vector3 originalSize;
    public GameObject gameOverComponents;
    public GameObject inGame;
    public GameObject inPause;
    public Animator fadeFinalBanner;
    public Animator coinBar;

    private void Start()
    {
        originalSize = transform.localScale;
    }
    IEnumerator DeactivateComponents()
    {
        transform.parent.GetComponent<Animator>().SetBool("Grow", false);
        fadeFinalBanner.SetBool("Fade In", false);
        // This wait uses real time, so it still elapses while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.5f);
        for (int i = 0; i < 3; i++)
        {
            // Children 0–2 carry circle colliders and child 3 a capsule collider, so these indices
            // must match the gameOverComponents hierarchy.
            gameOverComponents.transform.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
        }
        gameOverComponents.transform.GetChild(3).GetComponent<CapsuleCollider2D>().enabled = true;
        coinBar.SetBool("Enter2", false);
        inGame.gameObject.SetActive(false);
        inPause.gameObject.SetActive(false);
        transform.parent.parent.gameObject.SetActive(false);
    }
    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
    }

    void OnMouseUp()
    {
        transform.localScale = originalSize;
        GetComponent<AudioFromAnim>().PlayOnTouch(1f);
        StartCoroutine(DeactivateComponents());
    }
}
