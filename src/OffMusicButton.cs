/*
 * Turns music off on release. The button turns blue and disables its own collider, so the current
 * choice cannot be pressed again. It stores "Music" as 0 and re-enables the grey "on" sibling at
 * child index 3.
 */
using UnityEngine;
using UnityEngine.Audio;

public class OffMusicButton : MonoBehaviour {

    private Vector3 originalSize;
    public AudioMixer audioMixer;

    private Color blue = new Color(0.0039f, 0.7686f, 0.9215f, 1);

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

        gameObject.GetComponent<EasyFontTextMesh>().FontColorTop = blue;
        gameObject.GetComponent<BoxCollider2D>().enabled = false;

        PlayerPrefs.SetInt("Music", 0);

        // The snapshot depends on both flags: with "Sfx" already 0 everything goes silent,
        // otherwise only music does; TransitionTo(1) fades over one second.
        if(PlayerPrefs.GetInt("Sfx") == 0)
        {
            audioMixer.FindSnapshot("BothOff").TransitionTo(1);
        }
        else
        {
            audioMixer.FindSnapshot("MusicOff").TransitionTo(1);
        }

        transform.parent.GetChild(3).GetComponent<EasyFontTextMesh>().FontColorTop = Color.grey;
        transform.parent.GetChild(3).GetComponent<BoxCollider2D>().enabled = true;
    }
}
