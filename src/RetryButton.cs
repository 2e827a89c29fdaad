/*
 * Restarts the game. On release the button restores its scale and Animator, marks the black-square
 * object's GoToMenuOrGame as going into the game, sets that object's Fade flag and plays a sound.
 */
using Beebyte.Obfuscator;
using UnityEngine;

public class RetryButton : MonoBehaviour {
    private Vector3 originalSize;

    [Header("Game Objects")]
    public GameObject blackSquare;

    void Start()
    {
        originalSize = transform.localScale;
    }

    void OnMouseDown()
    {
        // The Animator stays off while the button is held and is turned back on in OnMouseUp,
        // after the scale has been restored.
        GetComponent<Animator>().enabled = false;
        transform.localScale *= 0.9f;
    }
    [Skip]
    void OnMouseUp()
    {
        GetComponent<Animator>().enabled = true;
        transform.localScale = originalSize;
        blackSquare.GetComponent<GoToMenuOrGame>().inGame = true;
        blackSquare.GetComponent<Animator>().SetBool("Fade", true);
        GetComponent<AudioFromAnim>().PlayOnTouch(1f);

    }
}
