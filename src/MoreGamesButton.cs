/*
 * On release, the button plays the touch sound, restores its pressed scale and opens a store
 * search through a market: URI, which Android hands to the store app.
 */
using UnityEngine;

public class MoreGamesButton : MonoBehaviour {

    private Vector3 originalSize;
    
    void Start ()
    {
        originalSize = transform.localScale;
    }

    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
        transform.GetComponent<Animator>().enabled = false;
    }

    void OnMouseUp()
    {
        GetComponent<AudioFromAnim>().PlayOnTouch(1);
        transform.localScale = originalSize;
        transform.GetComponent<Animator>().enabled = true;

        Application.OpenURL("market://search?q=PritaVex");
    }
}
