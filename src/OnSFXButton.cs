/*
 * Turns sound effects on and keeps it paired with the "off" sibling at child index 7, so exactly
 * one of the two is blue and unclickable. OnEnable rebuilds the pair from the stored "Sfx" flag.
 * The flag and mixer snapshot are already written on press, so the release only restores the scale
 * and swaps the highlight.
 */
using UnityEngine;
using UnityEngine.Audio;

public class OnSFXButton : MonoBehaviour
{
    private Vector3 originalSize;
    public AudioMixer audioMixer;

    private Color blue = new Color(0.0039f, 0.7686f, 0.9215f, 1);

    private void Start ()
    {
        originalSize = transform.localScale;
    }

    private void OnEnable()
    {
        // Only a stored 1 counts as on; a missing key reads as 0 and shows the "off" sibling as
        // selected.
        if (PlayerPrefs.GetInt("Sfx") == 1)
        {
            gameObject.GetComponent<EasyFontTextMesh>().FontColorTop = blue;
            gameObject.GetComponent<BoxCollider2D>().enabled = false;

            transform.parent.GetChild(7).GetComponent<EasyFontTextMesh>().FontColorTop = Color.grey;
            transform.parent.GetChild(7).GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<EasyFontTextMesh>().FontColorTop = Color.grey;
            gameObject.GetComponent<BoxCollider2D>().enabled = true;

            transform.parent.GetChild(7).GetComponent<EasyFontTextMesh>().FontColorTop = blue;
            transform.parent.GetChild(7).GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    private void OnMouseDown()
    {
        GetComponent<AudioFromAnim>().PlayOnTouch(1);
        transform.localScale *= 0.9f;
        transform.GetComponent<Animator>().enabled = false;

        // Storing the flag here, on press, lets the mixer change start before the finger lifts.
        PlayerPrefs.SetInt("Sfx", 1);

        // With "Music" at 0, "MusicOff" keeps music silent while effects return; otherwise
        // "BothOn".
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            audioMixer.FindSnapshot("MusicOff").TransitionTo(1);
        }
        else
        {
            audioMixer.FindSnapshot("BothOn").TransitionTo(1);
        }
    }

    private void OnMouseUp()
    {
        transform.localScale = originalSize;
        transform.GetComponent<Animator>().enabled = true;

        gameObject.GetComponent<EasyFontTextMesh>().FontColorTop = blue;
        gameObject.GetComponent<BoxCollider2D>().enabled = false;

        PlayerPrefs.SetInt("Sfx", 1);

        // Sibling 7 becomes the clickable way back to effects off.
        transform.parent.GetChild(7).GetComponent<EasyFontTextMesh>().FontColorTop = Color.grey;
        transform.parent.GetChild(7).GetComponent<BoxCollider2D>().enabled = true;
    }
}
