/*
 * Turns music on and keeps it paired with the "off" sibling at child index 4. Of the two, one is
 * always blue and unclickable as the current choice, and the other is grey and clickable. OnEnable
 * rebuilds this pair from the stored "Music" flag each time the menu appears. A release stores
 * "Music" as 1 and picks a mixer snapshot from both flags.
 */
using UnityEngine;
using UnityEngine.Audio;

public class OnMusicButton : MonoBehaviour {

    private Vector3 originalSize;
    public AudioMixer audioMixer;

    private Color blue = new Color(0.0039f, 0.7686f, 0.9215f, 1);

    private void Start ()
    {
        originalSize = transform.localScale;
    }

    private void OnEnable()
    {
        // Only a stored 1 counts as on; a missing key reads as 0, so on a first run the "off"
        // choice is shown as selected.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            gameObject.GetComponent<EasyFontTextMesh>().FontColorTop = blue;
            gameObject.GetComponent<BoxCollider2D>().enabled = false;

            transform.parent.GetChild(4).GetComponent<EasyFontTextMesh>().FontColorTop = Color.grey;
            transform.parent.GetChild(4).GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<EasyFontTextMesh>().FontColorTop = Color.grey;
            gameObject.GetComponent<BoxCollider2D>().enabled = true;

            transform.parent.GetChild(4).GetComponent<EasyFontTextMesh>().FontColorTop = blue;
            transform.parent.GetChild(4).GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    private void OnMouseDown()
    {
        // This button plays its touch sound on press rather than on release.
        GetComponent<AudioFromAnim>().PlayOnTouch(1);
        transform.localScale *= 0.9f;
        transform.GetComponent<Animator>().enabled = false;
    }

    private void OnMouseUp()
    {
        transform.localScale = originalSize;
        transform.GetComponent<Animator>().enabled = true;

        gameObject.GetComponent<EasyFontTextMesh>().FontColorTop = blue;
        gameObject.GetComponent<BoxCollider2D>().enabled = false;

        PlayerPrefs.SetInt("Music", 1);

        // With "Sfx" at 0, the "SfxOff" snapshot keeps effects silent while music returns;
        // otherwise "BothOn" restores both.
        if (PlayerPrefs.GetInt("Sfx") == 0)
        {
            audioMixer.FindSnapshot("SfxOff").TransitionTo(1);
        }
        else
        {
            audioMixer.FindSnapshot("BothOn").TransitionTo(1);
        }

        // Sibling 4 becomes the clickable way back to music off.
        transform.parent.GetChild(4).GetComponent<EasyFontTextMesh>().FontColorTop = Color.grey;
        transform.parent.GetChild(4).GetComponent<BoxCollider2D>().enabled = true;
    }
}
