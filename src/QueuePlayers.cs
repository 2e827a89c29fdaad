/*
 * Simulates finding a game on the strangers path. When enabled with either ReadyButton's
 * startStranger flag set, it waits, fades out a waiting element and reveals the lobby children of
 * its parent. The running coroutine is kept in a field so that StopSimulateFindGame can cancel
 * that exact instance.
 */
using UnityEngine;
using System.Collections;

public class QueuePlayers : MonoBehaviour
{
    public ReadyButton readyButton;
    public ReadyButton readyButton2;
    /// <summary>
    /// Holds the started instance, because StopCoroutine must be given this same object; a fresh
    /// SimulateFindGame() call would not match it.
    /// </summary>
    public IEnumerator simulateFindGame;

    void OnEnable()
    {
        if (readyButton.startStranger || readyButton2.startStranger)
        {
            simulateFindGame = SimulateFindGame();
            StartCoroutine(simulateFindGame);
        }
    }

    public void StopSimulateFindGame()
    {
        StopCoroutine(simulateFindGame);
    }

    IEnumerator SimulateFindGame()
    {
        // 4 s in total: 3 s of simulated search, then 1 s for the fade-out.
        yield return new WaitForSeconds(3);

        // Child 0 of the parent is locked during the swap and turned back on as the last step.
        transform.parent.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
        transform.parent.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
        transform.parent.GetChild(8).GetComponent<Animator>().SetBool("Font Fade In", false);

        yield return new WaitForSeconds(1);

        transform.parent.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Grow", true);
        // Child 8 is hidden once its fade has had 1 s. The lobby children are then shown and
        // grown.
        transform.parent.GetChild(8).gameObject.SetActive(false);

        transform.parent.GetChild(1).gameObject.SetActive(true);
        transform.parent.GetChild(1).GetComponent<Animator>().SetBool("Grow", true);
        transform.parent.GetChild(2).gameObject.SetActive(true);
        transform.parent.GetChild(2).GetComponent<Animator>().SetBool("Grow", true);
        transform.parent.GetChild(3).gameObject.SetActive(true);
        transform.parent.GetChild(3).GetComponent<Animator>().SetBool("Grow", true);
        transform.parent.GetChild(6).gameObject.SetActive(true);
        transform.parent.GetChild(7).gameObject.SetActive(true);
        transform.parent.GetChild(7).GetComponent<Animator>().SetBool("Font Fade In", true);
        transform.parent.GetChild(9).gameObject.SetActive(true);
        transform.parent.GetChild(9).GetComponent<Animator>().SetBool("Grow", true);
        transform.parent.GetChild(10).gameObject.SetActive(true);
        transform.parent.GetChild(10).GetComponent<Animator>().SetBool("Grow", true);

        transform.parent.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
    }
}
