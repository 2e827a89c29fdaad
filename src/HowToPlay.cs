/*
 * Starts the tutorial on release: restores the pressed button, selects character 1 and level 1,
 * stores "Tutorial" as 0 and sets the fade Animator's "Fade" flag.
 */
using UnityEngine;
using SA.Common.Pattern;

public class HowToPlay : MonoBehaviour {

    private Vector3 originalSize;

    public Animator fade;

    private void OnMouseDown()
    {
        GetComponent<Animator>().enabled = false;
        transform.localScale *= 0.9f;
    }

    private void OnMouseUp()
    {
        transform.localScale = originalSize;
        GetComponent<Animator>().enabled = true;
        Singleton<CharacterSingleton>.Instance.character.selected = 1;
        Singleton<LevelSingleton>.Instance.level.selected = 1;

        PlayerPrefs.SetInt("Tutorial", 0);

        fade.SetBool("Fade", true);
    }

    void Start ()
    {
        originalSize = transform.localScale;	
	}
	
}
