/*
 * A home button that returns to the main menu on tap or on Escape. Both paths clear inGame on the
 * black square's GoToMenuOrGame, set its Fade and play a sound.
 */
using UnityEngine;

public class HomeButton : MonoBehaviour
{
	private Vector3 originalSize;

    [Header("Game Objects")]
    public GameObject blackSquare;

    private int nameHash;
	void Start ()
	{
        originalSize = transform.localScale;
        // Hashed once so Update can read the Grow parameter each frame without a string lookup.
        nameHash = Animator.StringToHash("Grow");
	}


	void Update ()
	{
        // Escape acts only while this button's own Grow parameter is true.
        if (gameObject.activeSelf && GetComponent<Animator>().GetBool(nameHash) && Input.GetKeyUp(KeyCode.Escape)) {
            //fade to main menu
            blackSquare.GetComponent<GoToMenuOrGame>().inGame = false;
            blackSquare.GetComponent<Animator>().SetBool("Fade", true);
            GetComponent <AudioFromAnim> ().PlayOnTouch (1);
        }
	}

	void OnMouseDown ()
	{
		GetComponent<Animator>().enabled = false;
		transform.localScale *= 0.9f;
	}

	void OnMouseUp ()
	{
		GetComponent<Animator>().enabled = true;
		transform.localScale = originalSize;
		blackSquare.GetComponent<GoToMenuOrGame>().inGame = false;
		blackSquare.GetComponent<Animator>().SetBool("Fade", true);
		GetComponent <AudioFromAnim> ().PlayOnTouch (1);

	}
}
