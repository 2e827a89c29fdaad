/*
 * Returns from the mode-selection screen to the main menu, on click release or on Escape. Escape
 * only counts while the parent screen is active and its child 3 has an enabled BoxCollider2D.
 * BacktoMainMenu first disables that collider, which also stops Escape from firing again, and
 * fades the texts of children 3 and 6. After 0.1 s it shrinks children 2 and 5, and after a
 * further 0.3 s it activates the main menu and deactivates the parent screen.
 */
using Beebyte.Obfuscator;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectModeBack : MonoBehaviour
{
    private Vector3 originalSize;

    public GameObject mainMenu;

    private void Start()
    {
        originalSize = transform.localScale;
    }

    [Skip]
    void Update()
    {
        if (transform.parent.gameObject.activeSelf && transform.parent.GetChild(3).GetComponent<BoxCollider2D>().enabled && Input.GetKeyUp(KeyCode.Escape))
        {
            GetComponent<AudioFromAnim>().PlayOnTouch(1f);
            StartCoroutine(BacktoMainMenu());
        }
    }

    IEnumerator BacktoMainMenu()
    {
        transform.parent.GetChild(3).GetComponent<BoxCollider2D>().enabled = false;
        transform.parent.GetChild(3).GetComponent<Animator>().SetBool("Font Fade In", false);
        transform.parent.GetChild(6).GetComponent<Animator>().SetBool("Font Fade In", false);
        transform.parent.GetChild(6).GetChild(0).GetComponent<Animator>().SetBool("Font Fade In", false);
        // These waits are scaled, so the transition would stall if Time.timeScale were 0.
        yield return new WaitForSeconds(0.1f);
        transform.parent.GetChild(2).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
        transform.parent.GetChild(5).GetChild(0).GetComponent<Animator>().SetBool("Grow", false);
        yield return new WaitForSeconds(0.3f);
        
        mainMenu.SetActive(true);
        transform.parent.gameObject.SetActive(false);
    }
    [Skip]
    void OnMouseDown()
    {
        transform.localScale *= 0.9f;
        GetComponent<Animator>().enabled = false;
    }
    [Skip]
    private void OnMouseUp()
    {
        transform.localScale = originalSize;
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().SetBool("Grow", true);
        GetComponent<Animator>().SetBool("Grow", false);
        GetComponent<AudioFromAnim>().PlayOnTouch(1f);
        // The button's own circle collider is turned off so it cannot be clicked again while the
        // transition runs; the Escape path leaves this collider as it is.
        GetComponent<CircleCollider2D>().enabled = false;
        StartCoroutine(BacktoMainMenu());

    }
}
